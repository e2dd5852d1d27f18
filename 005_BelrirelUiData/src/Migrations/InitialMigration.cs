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
    /// Creates all tables and then their indexes. Tables appear in dependency order so each foreign
    /// key refers to a table that already exists.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // DrillConfigs declares no foreign keys. SimLibraryId and RecalcConfigId are stored as
        // plain values, so deleting a library or configuration leaves drill settings unchanged and
        // still holding the old id.
        _ = migrationBuilder.CreateTable(name: "DrillConfigs", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), CreatedAtUTC = table.Column<DateTime>(type: "TEXT", nullable: false),
            UpdatedAtUTC = table.Column<DateTime>(type: "TEXT", nullable: false),
            HeroPosition = table.Column<string>(type: "TEXT", nullable: false),
            MinEv = table.Column<int>(type: "INTEGER", nullable: false),
            MaxEv = table.Column<int>(type: "INTEGER", nullable: false),
            SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: false),
            RecalcConfigId = table.Column<Guid>(type: "TEXT", nullable: false),
            DrillLineStrategy = table.Column<string>(type: "TEXT", nullable: false), OpponentOpenType = table.Column<int>(type: "INTEGER", nullable: true),
            DecisionDifficulty = table.Column<int>(type: "INTEGER", nullable: true),
            ThreeBetSizingParty = table.Column<int>(type: "INTEGER", nullable: false),
            FourBetPlusSizingParty = table.Column<Guid>(type: "TEXT", nullable: true),
            ShowVillainAh = table.Column<bool>(type: "INTEGER", nullable: false),
            UsePersistence = table.Column<bool>(type: "INTEGER", nullable: false),
            UserNotes = table.Column<string>(type: "TEXT", nullable: true),
            JsonSerializedData = table.Column<string>(type: "TEXT", nullable: false),
            UserHandBreakdowns = table.Column<string>(type: "TEXT", nullable: false)
        }, constraints: table => { });
        // PreflopSimInfos has no foreign keys, so it can be created before the tables that
        // reference it.
        _ = migrationBuilder.CreateTable(name: "PreflopSimInfos", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), SimNum = table.Column<int>(type: "INTEGER", nullable: false),
            Street = table.Column<string>(type: "TEXT", nullable: false), HeroPosition = table.Column<int>(type: "INTEGER", nullable: false),
            VillainPosition = table.Column<int>(type: "INTEGER", nullable: false), HeroHand = table.Column<int>(type: "INTEGER", nullable: false),
            HeroHandRank = table.Column<string>(type: "TEXT", nullable: false),
            HeroStack = table.Column<float>(type: "REAL", nullable: false), VillainStack = table.Column<float>(type: "REAL", nullable: false),
            HeroHandEv = table.Column<float>(type: "REAL", nullable: false), VillainHandAh = table.Column<float>(type: "REAL", nullable: false),
            VillainHandEv = table.Column<float>(type: "REAL", nullable: false), Ante = table.Column<int>(type: "INTEGER", nullable: false)
        }, constraints: table => { });
        // SimLibraries references this table, so it must come first. Its old and new library ids
        // are plain text with no enforced link.
        _ = migrationBuilder.CreateTable(name: "RecalcConfigurations", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), OldSimLibraryId = table.Column<string>(type: "TEXT", nullable: false),
            RecalcThreshold = table.Column<float>(type: "REAL", nullable: false),
            NewSimLibraryId = table.Column<string>(type: "TEXT", nullable: true)
        }, constraints: table => { });
        // SimLibraries follows RecalcConfigurations because its foreign key points there. Deleting
        // a recalculation configuration cascades to the libraries that use it, and from them to
        // their PokerSims.
        _ = migrationBuilder.CreateTable(name: "SimLibraries", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), Name = table.Column<string>(type: "TEXT", nullable: false),
            ThreeBetSizingPartyId = table.Column<string>(type: "TEXT", nullable: false),
            FourBetPlusSizingPartyId = table.Column<string>(type: "TEXT", nullable: false), Ante = table.Column<int>(type: "INTEGER", nullable: false),
            RecalcConfigId = table.Column<int>(type: "INTEGER", nullable: true),
            HeroPosition = table.Column<int>(type: "INTEGER", nullable: false),
            HeroFourBetAllInAh = table.Column<float>(type: "REAL", nullable: false), VillainFourBetAllInAh = table.Column<float>(type: "REAL", nullable: false),
            VillainRange = table.Column<string>(type: "TEXT", nullable: false),
            EffStack = table.Column<float>(type: "REAL", nullable: false), SimCount = table.Column<int>(type: "INTEGER", nullable: false),
            CompressedAnalysisResults = table.Column<string>(type: "TEXT", nullable: false),
            HeroRange = table.Column<string>(type: "TEXT", nullable: false),
            Notes = table.Column<string>(type: "TEXT", nullable: true),
            IsDefault = table.Column<bool>(type: "INTEGER", nullable: false)
        }, constraints: table => { _ = table.ForeignKey(name: "FK_SimLibraries_RecalcConfigurations_RecalcConfigId", column: x => x.RecalcConfigId, principalTable: "RecalcConfigurations", principalColumn: "Id", onDelete: ReferentialAction.Cascade); });
        // PokerSims must be created after both PreflopSimInfos and SimLibraries, because its
        // foreign keys name those tables as principals. Every link column is nullable, so a row
        // can exist with no library or preflop record attached.
        _ = migrationBuilder.CreateTable(name: "PokerSims", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), HeroPosition = table.Column<int>(type: "INTEGER", nullable: false),
            VillainPosition = table.Column<int>(type: "INTEGER", nullable: false), HeroHandRank = table.Column<string>(type: "TEXT", nullable: false),
            HeroEv = table.Column<float>(type: "REAL", nullable: false),
            VillainEv = table.Column<float>(type: "REAL", nullable: false),
            CompressedAnalysisResults = table.Column<string>(type: "TEXT", nullable: false),
            VillainFourBetFolds = table.Column<float>(type: "REAL", nullable: false), VariantHash = table.Column<int>(type: "INTEGER", nullable: false),
            PreflopSimInfoId = table.Column<Guid>(type: "TEXT", nullable: true),
            SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: true),
            SimLibraryId1 = table.Column<Guid>(type: "TEXT", nullable: true),
            PreflopSimInfoId1 = table.Column<Guid>(type: "TEXT", nullable: true)
        }, constraints: table =>
        {
            // Cascade deletes chain through three tables: deleting a preflop record deletes the
            // PokerSims rows pointing at it, and that in turn deletes their PostflopSimInfos rows.
            _ = table.ForeignKey(name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId", column: x => x.PreflopSimInfoId, principalTable: "PreflopSimInfos", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
            _ = table.ForeignKey(name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId1", column: x => x.PreflopSimInfoId1, principalTable: "PreflopSimInfos", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
            // Deleting a library removes every PokerSims row that references it through either
            // SimLibraryId or SimLibraryId1, and with them their postflop records.
            _ = table.ForeignKey(name: "FK_PokerSims_SimLibraries_SimLibraryId", column: x => x.SimLibraryId, principalTable: "SimLibraries", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
            _ = table.ForeignKey(name: "FK_PokerSims_SimLibraries_SimLibraryId1", column: x => x.SimLibraryId1, principalTable: "SimLibraries", principalColumn: "Id", onDelete: ReferentialAction.Cascade);
        });
        // PostflopSimInfos is created last because it depends on PokerSims. Each of its two link
        // columns cascades separately, so a postflop row is deleted when the row named by either
        // column goes.
        _ = migrationBuilder.CreateTable(name: "PostflopSimInfos", columns: table => new
        {
            Id = table.Column<Guid>(type: "TEXT", nullable: false), SimNum = table.Column<int>(type: "INTEGER", nullable: false),
            Street = table.Column<string>(type: "TEXT", nullable: false),
            HeroHand = table.Column<int>(type: "INTEGER", nullable: false), VillainHand = table.Column<int>(type: "INTEGER", nullable: false),
            StraightFlushCount = table.Column<int>(type: "INTEGER", nullable: false),
            HeroHandRank = table.Column<string>(type: "TEXT", nullable: false),
            EffStack = table.Column<float>(type: "REAL", nullable: false),
            HeroAah = table.Column<float>(type: "REAL", nullable: false), VillainAah = table.Column<float>(type: "REAL", nullable: false),
            HeroEv = table.Column<float>(type: "REAL", nullable: false),
            VillainEv = table.Column<float>(type: "REAL", nullable: false), Ante = table.Column<int>(type: "INTEGER", nullable: false),
            HeroPosition = table.Column<int>(type: "INTEGER", nullable: false), VillainPosition = table.Column<int>(type: "INTEGER", nullable: false),
            Board = table.Column<string>(type: "TEXT", nullable: false), PokerSimId = table.Column<Guid>(type: "TEXT", nullable: true),
            PokerSimId1 = table.Column<Guid>(type: "TEXT", nullable: true)
        }, constraints: table => { _ = table.ForeignKey(name: "FK_PostflopSimInfos_PokerSims_PokerSimId", column: x => x.PokerSimId, principalTable: "PokerSims", principalColumn: "Id", onDelete: ReferentialAction.Cascade); _ = table.ForeignKey(name: "FK_PostflopSimInfos_PokerSims_PokerSimId1", column: x => x.PokerSimId1, principalTable: "PokerSims", principalColumn: "Id", onDelete: ReferentialAction.Cascade); });
        // The unique index allows at most one PokerSims row per preflop record. SQLite treats
        // NULLs as distinct in a unique index, so any number of rows can leave PreflopSimInfoId
        // empty.
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_PreflopSimInfoId", table: "PokerSims", column: "PreflopSimInfoId", unique: true);
        // Unlike the index on PreflopSimInfoId, this one is not unique, so many PokerSims rows may
        // share the same PreflopSimInfoId1.
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_PreflopSimInfoId1", table: "PokerSims", column: "PreflopSimInfoId1");
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_SimLibraryId", table: "PokerSims", column: "SimLibraryId");
        _ = migrationBuilder.CreateIndex(name: "IX_PokerSims_SimLibraryId1", table: "PokerSims", column: "SimLibraryId1");
        // These indexes serve lookups of postflop records by their simulation and speed up the
        // cascade deletes coming from PokerSims.
        _ = migrationBuilder.CreateIndex(name: "IX_PostflopSimInfos_PokerSimId", table: "PostflopSimInfos", column: "PokerSimId");
        _ = migrationBuilder.CreateIndex(name: "IX_PostflopSimInfos_PokerSimId1", table: "PostflopSimInfos", column: "PokerSimId1");
    }
}
