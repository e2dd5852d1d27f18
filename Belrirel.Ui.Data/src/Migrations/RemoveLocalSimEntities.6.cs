using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class RemoveLocalSimEntities : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back recreates the table that Up drops. Decimal columns are
            // stored as TEXT because SQLite has no exact decimal type, so sorting or comparing
            // them in SQL is textual rather than numeric.
            migrationBuilder.CreateTable(
                name: "PostflopSimInfos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    AggressorPlayerId = table.Column<int>(type: "INTEGER", nullable: false),
                    CallerPlayerId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlayerFtr = table.Column<decimal>(type: "TEXT", nullable: false),
                    PlayerBetPot = table.Column<decimal>(type: "TEXT", nullable: true),
                    AggressorWinnings = table.Column<decimal>(type: "TEXT", nullable: false),
                    PokerSimId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PostflopSimInfos", x => x.Id);
                    // Cascade delete removes every PostflopSimInfos row when its PokerSims parent
                    // is deleted, so no row can outlive its simulation.
                    table.ForeignKey(
                        name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                        column: x => x.PokerSimId,
                        principalTable: "PokerSims",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
