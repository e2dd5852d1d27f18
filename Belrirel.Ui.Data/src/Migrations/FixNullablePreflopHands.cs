/*
 * Schema migration for the local database: Up adds a nullable LastPlayedOn timestamp to
 * DrillConfigs and turns PreflopHands into a required column that defaults to an empty JSON array.
 * Down removes the timestamp and makes PreflopHands nullable again. BuildTargetModel describes the
 * whole entity model as it stands once Up has run. It names entity types by string, so the
 * migration does not depend on the current CLR classes. Migrations tooling reads that model as the
 * known state at this point, for instance when diffing against later model changes.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(LocalDbContext))]
[Migration("20250926015622_FixNullablePreflopHands")]
public class FixNullablePreflopHands : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The column is nullable, so existing drill configurations need no backfill and read back
        // with no last-played time until one is written.
        migrationBuilder.AddColumn<DateTime>(
            name: "LastPlayedOn",
            table: "DrillConfigs",
            type: "TEXT",
            nullable: true);

        // PreflopHands is mapped below as a primitive collection stored as TEXT, so the default
        // "[]" is an empty JSON array and a row inserted without a value reads back as an empty
        // list. oldNullable true together with nullable false is what makes this a change from
        // nullable to required.
        migrationBuilder.AlterColumn<string>(
            name: "PreflopHands",
            table: "DrillConfigs",
            type: "TEXT",
            nullable: false,
            defaultValue: "[]",
            oldClrType: typeof(string),
            oldType: "TEXT",
            oldNullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards every stored last-played time; running Up again brings the
        // column back empty.
        migrationBuilder.DropColumn(
            name: "LastPlayedOn",
            table: "DrillConfigs");

        // Makes PreflopHands nullable again while keeping its TEXT type, so values already stored,
        // including "[]", stay readable as JSON arrays.
        migrationBuilder.AlterColumn<string>(
            name: "PreflopHands",
            table: "DrillConfigs",
            type: "TEXT",
            nullable: true,
            oldClrType: typeof(string),
            oldType: "TEXT");
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // Product version metadata for the snapshot; it creates no schema.
        modelBuilder
            .HasAnnotation("ProductVersion", "9.0.5");

        // Drill configurations table. Guids and DateTimes are kept as TEXT, and bools as INTEGER,
        // throughout this model.
        modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
        {
            // ValueGeneratedOnAdd lets EF Core assign a new Guid when an entity is added with an
            // empty Id, so callers need not set keys themselves.
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<DateTime>("CreatedOn")
                .HasColumnType("TEXT");

            b.Property<int>("EndPoint")
                .HasColumnType("INTEGER");

            // IsRequired on a string makes the column NOT NULL. Under #nullable disable, string
            // properties without it, such as ImageUrl further down, map to nullable columns.
            b.Property<string>("ForcedNodeId")
                .IsRequired()
                .HasColumnType("TEXT");

            // int? maps to a nullable INTEGER, so a drill can leave the hero position unset;
            // VillainPosition below works the same way.
            b.Property<int?>("HeroPosition")
                .HasColumnType("INTEGER");

            b.Property<bool>("IsForcingRecalcRivers")
                .HasColumnType("INTEGER");

            b.Property<bool>("IsForcingRecalcTurns")
                .HasColumnType("INTEGER");

            // Matches the column added in Up. The model and the migration must agree, or the next
            // migration diff would try to add the column again.
            b.Property<DateTime?>("LastPlayedOn")
                .HasColumnType("TEXT");

            b.Property<string>("Name")
                .IsRequired()
                .HasColumnType("TEXT");

            // PokerSimId, SimLibraryId and RecalcConfigurationId are stored as plain Guid columns.
            // No relationship is mapped for DrillConfiguration in this model, so deleting a sim,
            // library or recalc configuration does not cascade to drill configurations.
            b.Property<Guid>("PokerSimId")
                .HasColumnType("TEXT");

            // PreflopHands keeps a collection of primitives in one TEXT column as a JSON array. It
            // is marked required here to match the AlterColumn in Up.
            b.PrimitiveCollection<string>("PreflopHands")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int>("PreflopOrPostflop")
                .HasColumnType("INTEGER");

            b.Property<Guid?>("RecalcConfigurationId")
                .HasColumnType("TEXT");

            b.Property<Guid>("SimLibraryId")
                .HasColumnType("TEXT");

            b.Property<int>("SimStorageLocation")
                .HasColumnType("INTEGER");

            b.Property<DateTime>("UpdatedOn")
                .HasColumnType("TEXT");

            b.Property<int?>("VillainPosition")
                .HasColumnType("INTEGER");

            b.HasKey("Id");

            // The cast on null selects the ToTable overload that takes a schema name, leaving the
            // table in the default schema.
            b.ToTable("DrillConfigs", (string)null);
        });

        // Poker sims, each optionally linked to one preflop sim info and to a sim library. The
        // relationships themselves are configured in later blocks for this entity.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
        {
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<float>("AntePercent")
                .HasColumnType("REAL");

            b.Property<Guid?>("PreflopSimInfoId")
                .HasColumnType("TEXT");

            b.Property<float>("Rake")
                .HasColumnType("REAL");

            b.Property<float>("RakeCap")
                .HasColumnType("REAL");

            b.Property<string>("RakeName")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<Guid?>("SimLibraryId")
                .HasColumnType("TEXT");

            // Starting stacks are a primitive collection serialized as JSON text, the same shape
            // as PreflopHands.
            b.PrimitiveCollection<string>("StartingStacksInBb")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int>("StorageLocation")
                .HasColumnType("INTEGER");

            b.Property<int>("StraddleType")
                .HasColumnType("INTEGER");

            b.Property<int>("TableSize")
                .HasColumnType("INTEGER");

            b.HasKey("Id");

            // The unique index on PreflopSimInfoId backs the one-to-one link configured below, so
            // no two sims can point at the same preflop sim info.
            b.HasIndex("PreflopSimInfoId")
                .IsUnique();

            // Non-unique index on the SimLibrary foreign key, serving lookups of a library's sims.
            b.HasIndex("SimLibraryId");

            b.ToTable("PokerSims", (string)null);
        });

        // Postflop sim infos hang off a poker sim through the nullable PokerSimId; the stake, rake
        // and position fields are plain columns.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
        {
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<float>("Ante")
                .HasColumnType("REAL");

            b.Property<float>("BigBlind")
                .HasColumnType("REAL");

            b.Property<int>("FileType")
                .HasColumnType("INTEGER");

            b.Property<string>("Path")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<Guid?>("PokerSimId")
                .HasColumnType("TEXT");

            b.Property<int>("Position1")
                .HasColumnType("INTEGER");

            b.Property<int>("Position2")
                .HasColumnType("INTEGER");

            b.Property<string>("PreflopLine")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<float>("RakeCap")
                .HasColumnType("REAL");

            b.Property<float>("RakePercent")
                .HasColumnType("REAL");

            b.Property<int>("SaveType")
                .HasColumnType("INTEGER");

            b.Property<float>("SmallBlind")
                .HasColumnType("REAL");

            b.PrimitiveCollection<string>("StartingStacksInBb")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int>("StorageLocation")
                .HasColumnType("INTEGER");

            b.Property<int>("StraddleType")
                .HasColumnType("INTEGER");

            b.Property<int>("TableSize")
                .HasColumnType("INTEGER");

            b.HasKey("Id");

            b.HasIndex("PokerSimId");

            b.ToTable("PostflopSimInfos", (string)null);
        });

        // Preflop sim infos carry no foreign key of their own, because the PokerSim row points at
        // them instead.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PreflopSimInfo", b =>
        {
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<float>("Ante")
                .HasColumnType("REAL");

            b.Property<float>("BigBlind")
                .HasColumnType("REAL");

            b.Property<int>("FileType")
                .HasColumnType("INTEGER");

            b.Property<string>("Path")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<float>("RakeCap")
                .HasColumnType("REAL");

            b.Property<float>("RakePercent")
                .HasColumnType("REAL");

            b.Property<int>("SaveType")
                .HasColumnType("INTEGER");

            b.Property<float>("SmallBlind")
                .HasColumnType("REAL");

            b.PrimitiveCollection<string>("StartingStacksInBb")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int>("StorageLocation")
                .HasColumnType("INTEGER");

            b.Property<int>("StraddleType")
                .HasColumnType("INTEGER");

            b.Property<int>("TableSize")
                .HasColumnType("INTEGER");

            b.HasKey("Id");

            b.ToTable("PreflopSimInfos", (string)null);
        });

        // Sim libraries. ImageUrl is the only string here without IsRequired, so it is the only
        // nullable text column in this table.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
        {
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<float>("AntePercent")
                .HasColumnType("REAL");

            b.Property<string>("Description")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<string>("GameFormatName")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int?>("HeroPosition")
                .HasColumnType("INTEGER");

            b.Property<string>("ImageUrl")
                .HasColumnType("TEXT");

            b.Property<string>("Name")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<string>("PostflopSizeConfigName")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<string>("PreflopSizeConfigName")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<float>("Rake")
                .HasColumnType("REAL");

            b.Property<float>("RakeCap")
                .HasColumnType("REAL");

            b.Property<string>("RakeName")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<int>("StorageLocation")
                .HasColumnType("INTEGER");

            b.Property<int>("StraddleType")
                .HasColumnType("INTEGER");

            b.Property<int>("TableSize")
                .HasColumnType("INTEGER");

            b.HasKey("Id");

            b.ToTable("SimLibraries", (string)null);
        });

        // Recalc configurations hold a name and a merging threshold. Their betting configurations
        // are kept as JSON through the owned collection configured below.
        modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
        {
            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("TEXT");

            b.Property<string>("Name")
                .IsRequired()
                .HasColumnType("TEXT");

            b.Property<float>("SizeMergingThreshold")
                .HasColumnType("REAL");

            b.HasKey("Id");

            b.ToTable("RecalcConfigurations", (string)null);
        });

        // A second Entity block for the same type adds owned types and navigations; EF Core merges
        // blocks that share an entity name.
        modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
        {
            // FlopFilter is an owned type kept inside DrillConfigs rather than in a table of its
            // own. Its key DrillConfigurationId is the owner's Id, so each drill configuration has
            // one filter.
            b.OwnsOne("Belrirel.Core.Shared.Models.FlopFilter", "FlopFilter", b1 =>
            {
                b1.Property<Guid>("DrillConfigurationId")
                    .HasColumnType("TEXT");

                b1.Property<bool>("IncludeMonotone")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IncludePaired")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IncludeRainbow")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IncludeTrips")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IncludeTwoTone")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IncludeUnpaired")
                    .HasColumnType("INTEGER");

                b1.Property<string>("LowCard")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.Property<int>("MaxMidLowDistance")
                    .HasColumnType("INTEGER");

                b1.Property<int>("MaxTopMidDistance")
                    .HasColumnType("INTEGER");

                b1.Property<string>("MidCard")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.Property<string>("Name")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.Property<string>("TopCard")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.HasKey("DrillConfigurationId");

                b1.ToTable("DrillConfigs");

                // ToJson keeps all the owned properties in a single FlopFilter column holding one
                // JSON document, instead of spreading them over separate columns of the owner
                // table.
                b1.ToJson("FlopFilter");

                b1.WithOwner()
                    .HasForeignKey("DrillConfigurationId");
            });

            // SolverOptions is stored the same way, in its own JSON column. Its two exe paths and
            // RecalcConfigurationId are nullable inside that document.
            b.OwnsOne("Belrirel.Core.Solving.BelrirelSolverOptions", "SolverOptions", b1 =>
            {
                b1.Property<Guid>("DrillConfigurationId")
                    .HasColumnType("TEXT");

                b1.Property<float>("AccuracyRiver")
                    .HasColumnType("REAL");

                b1.Property<float>("AccuracyTurn")
                    .HasColumnType("REAL");

                b1.Property<int>("GoSecondsRiver")
                    .HasColumnType("INTEGER");

                b1.Property<int>("GoSecondsTurn")
                    .HasColumnType("INTEGER");

                b1.Property<string>("JesolverExePath")
                    .HasColumnType("TEXT");

                b1.Property<string>("PioSolverExePath")
                    .HasColumnType("TEXT");

                b1.Property<Guid?>("RecalcConfigurationId")
                    .HasColumnType("TEXT");

                b1.Property<int>("Threads")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("UseRecalcOnRiver")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("UseRecalcOnTurn")
                    .HasColumnType("INTEGER");

                b1.HasKey("DrillConfigurationId");

                b1.ToTable("DrillConfigs");

                b1.ToJson("SolverOptions");

                b1.WithOwner()
                    .HasForeignKey("DrillConfigurationId");
            });

            // Both owned navigations are marked required, so the model treats a drill
            // configuration as always carrying a FlopFilter and SolverOptions.
            b.Navigation("FlopFilter")
                .IsRequired();

            b.Navigation("SolverOptions")
                .IsRequired();
        });

        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
        {
            // One-to-one link in which PokerSim holds PreflopSimInfoId. With Cascade, deleting a
            // PreflopSimInfo also deletes the PokerSim that references it.
            b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                .WithOne()
                .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                .OnDelete(DeleteBehavior.Cascade);

            // The null navigation name means PokerSim has no property leading back to its library;
            // only SimLibrary.PokerSims exposes the link. Cascade removes a library's sims when
            // the library is deleted.
            b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                .WithMany("PokerSims")
                .HasForeignKey("SimLibraryId")
                .OnDelete(DeleteBehavior.Cascade);

            b.Navigation("PreflopSimInfo");
        });

        modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
        {
            // Deleting a PokerSim cascades to its PostflopSimInfos. Together with the library rule
            // above, removing a SimLibrary clears its sims and then their postflop infos in one
            // chain.
            b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                .WithMany("PostflopSimInfos")
                .HasForeignKey("PokerSimId")
                .OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
        {
            // Betting configurations are an owned collection, kept as a JSON array in the
            // BettingConfigurations column of RecalcConfigurations.
            b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
            {
                b1.Property<Guid>("RecalcConfigurationId")
                    .HasColumnType("TEXT");

                // __synthesizedOrdinal is a key EF Core derives from each element's position in
                // the JSON array. It is regenerated on update because removing an element shifts
                // the later ones. For example, with three elements, deleting the second moves the
                // third into position two.
                b1.Property<int>("__synthesizedOrdinal")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("INTEGER");

                b1.Property<float>("AddAllinIfLessThanPercentOfPot")
                    .HasColumnType("REAL");

                b1.Property<float>("AllinThresholdCurrentStack")
                    .HasColumnType("REAL");

                b1.Property<float>("AllinThresholdStartingStack")
                    .HasColumnType("REAL");

                b1.Property<int>("BettingCapFlop")
                    .HasColumnType("INTEGER");

                b1.Property<int>("BettingCapRiver")
                    .HasColumnType("INTEGER");

                b1.Property<int>("BettingCapTurn")
                    .HasColumnType("INTEGER");

                b1.Property<DateTime>("CreatedOn")
                    .HasColumnType("TEXT");

                // The element's Id is an ordinary property here. Identity within the collection
                // comes from the owner key plus the ordinal, not from this value.
                b1.Property<Guid>("Id")
                    .HasColumnType("TEXT");

                b1.Property<bool>("IpAddAllinFlop")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IpAddAllinRiver")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("IpAddAllinTurn")
                    .HasColumnType("INTEGER");

                b1.PrimitiveCollection<string>("IpFlopBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("IpFlopRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("IpRiverBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("IpRiverRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("IpTurnBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("IpTurnRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.Property<bool>("IsTemplate")
                    .HasColumnType("INTEGER");

                b1.Property<int>("MaxSpr")
                    .HasColumnType("INTEGER");

                b1.Property<int>("MinSpr")
                    .HasColumnType("INTEGER");

                // Unlike the other strings in this element, Name has no IsRequired, so it may be
                // null in the JSON.
                b1.Property<string>("Name")
                    .HasColumnType("TEXT");

                b1.Property<bool>("OopAddAllinFlop")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("OopAddAllinRiver")
                    .HasColumnType("INTEGER");

                b1.Property<bool>("OopAddAllinTurn")
                    .HasColumnType("INTEGER");

                b1.PrimitiveCollection<string>("OopFlopBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopFlopRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopRiverBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopRiverDonkSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopRiverRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopTurnBetSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopTurnDonkSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.PrimitiveCollection<string>("OopTurnRaiseSizes")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b1.Property<DateTime>("UpdatedOn")
                    .HasColumnType("TEXT");

                // Composite key of owner id and ordinal: each element is identified by the recalc
                // configuration that owns it and the place it holds in the array.
                b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                b1.ToTable("RecalcConfigurations");

                b1.ToJson("BettingConfigurations");

                b1.WithOwner()
                    .HasForeignKey("RecalcConfigurationId");
            });

            b.Navigation("BettingConfigurations");
        });

        // Collection navigations are registered in trailing blocks, after every relationship they
        // depend on has been declared.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
        {
            b.Navigation("PostflopSimInfos");
        });

        // SimLibrary.PokerSims is the collection side of the cascade relationship configured on
        // PokerSim.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
        {
            b.Navigation("PokerSims");
        });
#pragma warning restore 612, 618
    }
}
