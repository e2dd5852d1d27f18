/*
 * Creates the first database schema for LocalDbContext: six tables, their primary and foreign
 * keys, and indexes on the foreign key columns. Up adds tables so that each table it references
 * already exists: DrillConfigs, PreflopSimInfos, RecalcConfigurations and SimLibraries declare no
 * foreign keys, PokerSims references PreflopSimInfos and SimLibraries, and PostflopSimInfos
 * references PokerSims. Guids, dates and strings are stored as TEXT, ints and bools as INTEGER,
 * and floats as REAL. The Migration attribute gives the id under which Entity Framework Core
 * records this migration as applied.
 */
#nullable disable

namespace Belrirel.Ui.Data.Migrations;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

[DbContext(typeof(LocalDbContext))]
[Migration("20250706205901_InitialMigration")]
public partial class InitialMigration : Migration
{
    /// <summary>
    /// Up changes no database itself; each call queues an operation on migrationBuilder, and Entity
    /// Framework Core turns the queue into SQL and runs it in the order added. The return values
    /// are discarded because only the queued operation matters. The indexes come last because each
    /// needs its table to exist already.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // DrillConfigs declares no foreign keys. SimLibraryId, PokerSimId and RecalcConfigurationId
        // are stored as plain values, so deleting a library or configuration leaves drill settings
        // unchanged and still holding the old id. FlopFilter and SolverOptions are JSON columns.
        _ = migrationBuilder.CreateTable(name: "DrillConfigs", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), CreatedOn = table.Column<DateTime>(type: "TEXT", nullable: false),
            EndPoint = table.Column<int>(type: "INTEGER", nullable: false),
            ForcedNodeId = table.Column<string>(type: "TEXT", nullable: false),
            HeroPosition = table.Column<int>(type: "INTEGER", nullable: true),
            IsForcingRecalcRivers = table.Column<bool>(type: "INTEGER", nullable: false),
            IsForcingRecalcTurns = table.Column<bool>(type: "INTEGER", nullable: false),
            Name = table.Column<string>(type: "TEXT", nullable: false),
            PokerSimId = table.Column<Guid>(type: "TEXT", nullable: false),
            PreflopHands = table.Column<string>(type: "TEXT", nullable: true),
            PreflopOrPostflop = table.Column<int>(type: "INTEGER", nullable: false),
            RecalcConfigurationId = table.Column<Guid>(type: "TEXT", nullable: true),
            SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: false),
            SimStorageLocation = table.Column<int>(type: "INTEGER", nullable: false),
            UpdatedOn = table.Column<DateTime>(type: "TEXT", nullable: false),
            VillainPosition = table.Column<int>(type: "INTEGER", nullable: true),
            FlopFilter = table.Column<string>(type: "TEXT", nullable: false),
            SolverOptions = table.Column<string>(type: "TEXT", nullable: false)
        }, constraints: table => { _ = table.PrimaryKey("PK_DrillConfigs", x => x.Id); });
        // PreflopSimInfos rows are principals for two PokerSims columns, PreflopSimInfoId and
        // PreflopSimInfoId1. Every column here is required, and StartingStacksInBb is text rather
        // than a number, so stack sizes are kept in whatever string form the model writes.
        _ = migrationBuilder.CreateTable(name: "PreflopSimInfos", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), Ante = table.Column<float>(type: "REAL", nullable: false),
            BigBlind = table.Column<float>(type: "REAL", nullable: false), FileType = table.Column<int>(type: "INTEGER", nullable: false),
            Path = table.Column<string>(type: "TEXT", nullable: false),
            RakeCap = table.Column<float>(type: "REAL", nullable: false), RakePercent = table.Column<float>(type: "REAL", nullable: false),
            SaveType = table.Column<int>(type: "INTEGER", nullable: false), SmallBlind = table.Column<float>(type: "REAL", nullable: false),
            StartingStacksInBb = table.Column<string>(type: "TEXT", nullable: false),
            StorageLocation = table.Column<int>(type: "INTEGER", nullable: false), StraddleType = table.Column<int>(type: "INTEGER", nullable: false),
            TableSize = table.Column<int>(type: "INTEGER", nullable: false)
        }, constraints: table => { _ = table.PrimaryKey("PK_PreflopSimInfos", x => x.Id); });
        // Betting configurations are kept as one JSON column on the row, so they have no table of
        // their own.
        _ = migrationBuilder.CreateTable(name: "RecalcConfigurations", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), Name = table.Column<string>(type: "TEXT", nullable: false),
            SizeMergingThreshold = table.Column<float>(type: "REAL", nullable: false),
            BettingConfigurations = table.Column<string>(type: "TEXT", nullable: true)
        }, constraints: table => { _ = table.PrimaryKey("PK_RecalcConfigurations", x => x.Id); });
        // SimLibraries keep ante, rake and rake cap as REAL, with only HeroPosition and ImageUrl
        // nullable. Its rows are principals for PokerSims through two columns, SimLibraryId and
        // SimLibraryId1, each with its own delete rule.
        _ = migrationBuilder.CreateTable(name: "SimLibraries", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), AntePercent = table.Column<float>(type: "REAL", nullable: false),
            Description = table.Column<string>(type: "TEXT", nullable: false),
            GameFormatName = table.Column<string>(type: "TEXT", nullable: false),
            HasLeaderboard = table.Column<bool>(type: "INTEGER", nullable: false),
            HeroPosition = table.Column<int>(type: "INTEGER", nullable: true),
            ImageUrl = table.Column<string>(type: "TEXT", nullable: true), Name = table.Column<string>(type: "TEXT", nullable: false),
            PostflopSizeConfigName = table.Column<string>(type: "TEXT", nullable: false),
            PreflopSizeConfigName = table.Column<string>(type: "TEXT", nullable: false),
            Rake = table.Column<float>(type: "REAL", nullable: false), RakeCap = table.Column<float>(type: "REAL", nullable: false),
            RakeName = table.Column<string>(type: "TEXT", nullable: false),
            StorageLocation = table.Column<int>(type: "INTEGER", nullable: false), StraddleType = table.Column<int>(type: "INTEGER", nullable: false),
            TableSize = table.Column<int>(type: "INTEGER", nullable: false)
        }, constraints: table => { _ = table.PrimaryKey("PK_SimLibraries", x => x.Id); });
        // Each link to PreflopSimInfos and to SimLibraries is a pair of nullable columns, one
        // plain and one with a 1 suffix, so a PokerSims row can be inserted with none of them set.
        // The two members of a pair are separate foreign keys with separate indexes, and nothing
        // in the schema makes them hold the same value.
        _ = migrationBuilder.CreateTable(name: "PokerSims", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), PreflopSimInfoId1 = table.Column<Guid>(type: "TEXT", nullable: true),
            AntePercent = table.Column<float>(type: "REAL", nullable: false),
            PreflopSimInfoId = table.Column<Guid>(type: "TEXT", nullable: true),
            Rake = table.Column<float>(type: "REAL", nullable: false), RakeCap = table.Column<float>(type: "REAL", nullable: false),
            RakeName = table.Column<string>(type: "TEXT", nullable: false),
            SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: true),
            SimLibraryId1 = table.Column<Guid>(type: "TEXT", nullable: true),
            StartingStacksInBb = table.Column<string>(type: "TEXT", nullable: false),
            StorageLocation = table.Column<int>(type: "INTEGER", nullable: false), StraddleType = table.Column<int>(type: "INTEGER", nullable: false),
            TableSize = table.Column<int>(type: "INTEGER", nullable: false)
        }, constraints: table =>
        {
            _ = table.PrimaryKey("PK_PokerSims", x => x.Id);
            // Only the links through PreflopSimInfoId and SimLibraryId1 cascade; the other two
            // refuse to delete a principal that a PokerSims row still points at.
            _ = table.ForeignKey(name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId", column: x => x.PreflopSimInfoId, principalTable: "PreflopSimInfos", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
            _ = table.ForeignKey(name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId1", column: x => x.PreflopSimInfoId1, principalTable: "PreflopSimInfos", principalColumn: "Id");
            _ = table.ForeignKey(name: "FK_PokerSims_SimLibraries_SimLibraryId", column: x => x.SimLibraryId, principalTable: "SimLibraries", principalColumn: "Id");
            // Worked case: deleting SimLibraries row X removes every PokerSims row whose
            // SimLibraryId1 is X, and each of those removals cascades on to PostflopSimInfos rows
            // whose PokerSimId1 points at it. The whole delete fails if any PokerSims row still
            // has SimLibraryId equal to X, or if a removed PokerSims row is still referenced
            // through PostflopSimInfos.PokerSimId.
            _ = table.ForeignKey(name: "FK_PokerSims_SimLibraries_SimLibraryId1", column: x => x.SimLibraryId1, principalTable: "SimLibraries", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
        });
        // PostflopSimInfos is created last because it depends on PokerSims. Only the PokerSimId1
        // link cascades.
        _ = migrationBuilder.CreateTable(name: "PostflopSimInfos", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), Ante = table.Column<float>(type: "REAL", nullable: false),
            BigBlind = table.Column<float>(type: "REAL", nullable: false), FileType = table.Column<int>(type: "INTEGER", nullable: false),
            Path = table.Column<string>(type: "TEXT", nullable: false),
            PokerSimId = table.Column<Guid>(type: "TEXT", nullable: true), PokerSimId1 = table.Column<Guid>(type: "TEXT", nullable: true),
            Position1 = table.Column<int>(type: "INTEGER", nullable: false), Position2 = table.Column<int>(type: "INTEGER", nullable: false),
            PreflopLine = table.Column<string>(type: "TEXT", nullable: false),
            RakeCap = table.Column<float>(type: "REAL", nullable: false), RakePercent = table.Column<float>(type: "REAL", nullable: false),
            SaveType = table.Column<int>(type: "INTEGER", nullable: false), SmallBlind = table.Column<float>(type: "REAL", nullable: false),
            StartingStacksInBb = table.Column<string>(type: "TEXT", nullable: false),
            StorageLocation = table.Column<int>(type: "INTEGER", nullable: false), StraddleType = table.Column<int>(type: "INTEGER", nullable: false),
            TableSize = table.Column<int>(type: "INTEGER", nullable: false)
        }, constraints: table =>
        {
            // PostflopSimInfos repeats the blind, rake and stack columns of PreflopSimInfos and
            // adds Position1, Position2 and PreflopLine, all required; the two PokerSims links are
            // its only nullable columns.
            _ = table.PrimaryKey("PK_PostflopSimInfos", x => x.Id);
            // With no onDelete given, this key blocks deleting a PokerSims row that a
            // PostflopSimInfos row still names in PokerSimId, even when its other children would
            // be removed through PokerSimId1.
            _ = table.ForeignKey(name: "FK_PostflopSimInfos_PokerSims_PokerSimId", column: x => x.PokerSimId, principalTable: "PokerSims", principalColumn: "Id");
            _ = table.ForeignKey(name: "FK_PostflopSimInfos_PokerSims_PokerSimId1", column: x => x.PokerSimId1, principalTable: "PokerSims", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
        });
        // Being unique, this index lets a PreflopSimInfos row be named by at most one PokerSims
        // row through PreflopSimInfoId; inserting a second row with the same non-null value fails.
        // The same PreflopSimInfos row can still be named by many PokerSims rows through
        // PreflopSimInfoId1, whose index below is not unique.
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_PreflopSimInfoId", table: "PokerSims", column: "PreflopSimInfoId", unique: true);
        // This and the indexes after it are non-unique, one per remaining foreign key column, so
        // lookups by those ids and the reference checks run when a principal row is deleted can
        // use an index instead of reading the whole child table.
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_PreflopSimInfoId1", table: "PokerSims", column: "PreflopSimInfoId1");
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_SimLibraryId", table: "PokerSims", column: "SimLibraryId");
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_SimLibraryId1", table: "PokerSims", column: "SimLibraryId1");
        // Many PostflopSimInfos rows may share one PokerSims id in either column, so a sim's
        // postflop rows can be found through both links.
        _ = migrationBuilder.CreateIndex(name: "IX_PostflopSimInfos_PokerSimId", table: "PostflopSimInfos", column: "PokerSimId");
        _ = migrationBuilder.CreateIndex(name: "IX_PostflopSimInfos_PokerSimId1", table: "PostflopSimInfos", column: "PokerSimId1");
    }
}
