/*
 * Adds local storage for drill results: a table of played hands, a table of decision rows that
 * each belong to one hand, and a stats table with no link to the other two. Up creates the hands
 * table before the decisions table because the decisions foreign key refers to it, and adds the
 * indexes last. Down drops the tables in the reverse order of that dependency. Column types follow
 * SQLite storage classes: Guid, DateTime and decimal values are kept as TEXT, bool as INTEGER and
 * float as REAL.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddDrillHandHistories : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SimLibraryId, PokerSimId and SessionId are plain columns with no foreign key
            // constraint, so rows here are not removed or checked when those records change.
            // Nullable columns (ServerHandId, SessionId, VillainCards, HandScore) may stay empty;
            // every other column must be supplied on insert.
            migrationBuilder.CreateTable(
                name: "DrillHandHistories",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: false),
                    ServerHandId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SessionId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PokerSimId = table.Column<Guid>(type: "TEXT", nullable: false),
                    HeroPosition = table.Column<int>(type: "INTEGER", nullable: false),
                    HeroCards = table.Column<string>(type: "TEXT", nullable: false),
                    VillainCards = table.Column<string>(type: "TEXT", nullable: true),
                    Board = table.Column<string>(type: "TEXT", nullable: false),
                    Street = table.Column<int>(type: "INTEGER", nullable: false),
                    StartingNodeId = table.Column<string>(type: "TEXT", nullable: false),
                    EndingNodeId = table.Column<string>(type: "TEXT", nullable: false),
                    DrillType = table.Column<int>(type: "INTEGER", nullable: false),
                    AvgEvDiff = table.Column<decimal>(type: "TEXT", nullable: false),
                    AvgAccuracy = table.Column<decimal>(type: "TEXT", nullable: false),
                    HandScore = table.Column<decimal>(type: "TEXT", nullable: true),
                    IsIncorrect = table.Column<bool>(type: "INTEGER", nullable: false),
                    PlayedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsSynced = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Id has no database default, so each insert must supply the Guid itself.
                    table.PrimaryKey("PK_DrillHandHistories", x => x.Id);
                });

            // Holds aggregate counters and averages; nothing in this migration ties its rows to
            // hands or decisions, so any update to these totals happens outside the schema.
            migrationBuilder.CreateTable(
                name: "DrillUserStats",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    TotalHands = table.Column<int>(type: "INTEGER", nullable: false),
                    TotalCorrectHands = table.Column<int>(type: "INTEGER", nullable: false),
                    AvgEvDiff = table.Column<decimal>(type: "TEXT", nullable: false),
                    AvgAccuracy = table.Column<decimal>(type: "TEXT", nullable: false),
                    LastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Like the hands table, the key is a caller-supplied Guid; the schema does not
                    // limit how many rows this table holds.
                    table.PrimaryKey("PK_DrillUserStats", x => x.Id);
                });

            // Created third because its foreign key needs DrillHandHistories to exist already.
            // DecisionOrder is a plain integer with no uniqueness constraint, so two decisions in
            // one hand can share an order value.
            migrationBuilder.CreateTable(
                name: "DrillHandDecisions",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    DrillHandHistoryId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DecisionOrder = table.Column<int>(type: "INTEGER", nullable: false),
                    NodeId = table.Column<string>(type: "TEXT", nullable: false),
                    BoardSnapshot = table.Column<string>(type: "TEXT", nullable: false),
                    PotSizeBb = table.Column<float>(type: "REAL", nullable: false),
                    HeroAction = table.Column<string>(type: "TEXT", nullable: false),
                    SolverAction = table.Column<string>(type: "TEXT", nullable: false),
                    SolverFrequency = table.Column<float>(type: "REAL", nullable: false),
                    EvDiffBb = table.Column<decimal>(type: "TEXT", nullable: false),
                    Accuracy = table.Column<decimal>(type: "TEXT", nullable: false),
                    ActionRating = table.Column<int>(type: "INTEGER", nullable: false),
                    IsIncorrect = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsFirstAttempt = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DrillHandDecisions", x => x.Id);
                    // Cascade means deleting a hand row deletes all of its decision rows, and a
                    // decision can't be inserted unless its DrillHandHistoryId matches an existing
                    // hand.
                    table.ForeignKey(
                        name: "FK_DrillHandDecisions_DrillHandHistories_DrillHandHistoryId",
                        column: x => x.DrillHandHistoryId,
                        principalTable: "DrillHandHistories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes the foreign key column so fetching or cascading the decisions of one hand
            // does not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_DrillHandDecisions_DrillHandHistoryId",
                table: "DrillHandDecisions",
                column: "DrillHandHistoryId");

            // A two-valued column, so this index mainly helps filtering to the unsynced or synced
            // rows.
            migrationBuilder.CreateIndex(
                name: "IX_DrillHandHistories_IsSynced",
                table: "DrillHandHistories",
                column: "IsSynced");

            // PlayedAt is stored as TEXT, so the index orders by the stored string form of the
            // DateTime.
            migrationBuilder.CreateIndex(
                name: "IX_DrillHandHistories_PlayedAt",
                table: "DrillHandHistories",
                column: "PlayedAt");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first because it holds the foreign key into DrillHandHistories; dropping the
            // parent first could fail while foreign keys are enforced.
            migrationBuilder.DropTable(
                name: "DrillHandDecisions");

            migrationBuilder.DropTable(
                name: "DrillUserStats");

            // Dropped last, after nothing references it any longer.
            migrationBuilder.DropTable(
                name: "DrillHandHistories");
        }
    }
}
