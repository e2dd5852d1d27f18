/*
 * Creates the PokerSims table in the SQLite schema for LocalDbContext, with an autoincrement key
 * and four non-nullable integer columns. Two of those columns reference PreflopSimInfos and two
 * reference SimLibraries. Each pair has one cascading key and one key that uses the default delete
 * rule.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(LocalDbContext))]
    [Migration("20250706205901_InitialMigration")]
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every reference column is NOT NULL, so each inserted row must supply all four Ids.
            migrationBuilder.CreateTable(
                name: "PokerSims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PreflopSimInfoId = table.Column<int>(type: "INTEGER", nullable: false),
                    SimLibraryId = table.Column<int>(type: "INTEGER", nullable: false),
                    PreflopSimInfoId1 = table.Column<int>(type: "INTEGER", nullable: false),
                    SimLibraryId1 = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Id comes from SQLite autoincrement, so inserts leave it unset.
                    table.PrimaryKey("PK_PokerSims", x => x.Id);
                    // With cascade, deleting a PreflopSimInfos row also deletes the PokerSims rows
                    // that reference it through PreflopSimInfoId.
                    table.ForeignKey(
                        name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId",
                        column: x => x.PreflopSimInfoId,
                        principalTable: "PreflopSimInfos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so the builder's default NoAction applies: deleting a
                    // PreflopSimInfos row that is still referenced here is rejected.
                    table.ForeignKey(
                        name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId1",
                        column: x => x.PreflopSimInfoId1,
                        principalTable: "PreflopSimInfos",
                        principalColumn: "Id");
                    // This key also uses the NoAction default, unlike SimLibraryId1 below.
                    table.ForeignKey(
                        name: "FK_PokerSims_SimLibraries_SimLibraryId",
                        column: x => x.SimLibraryId,
                        principalTable: "SimLibraries",
                        principalColumn: "Id");
                    // Deleting a SimLibraries row cascades to the PokerSims rows that reference it
                    // through SimLibraryId1.
                    table.ForeignKey(
                        name: "FK_PokerSims_SimLibraries_SimLibraryId1",
                        column: x => x.SimLibraryId1,
                        principalTable: "SimLibraries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
