/*
 * Defines an Entity Framework Core migration that removes the HasLeaderboard column from the
 * SimLibraries table and can put it back. Up drops the column. Down adds it again as a non-null
 * boolean stored as INTEGER with a default of false, so a rollback cannot recover the dropped
 * values and every existing row reads false. BuildTargetModel records the whole model as it stands
 * after this migration, and EF Core compares against that model when working out later schema
 * changes. The DbContext attribute ties the migration to LocalDbContext, and the Migration
 * attribute gives the identifier that orders it among the others and is written to the migrations
 * history table once it is applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Belrirel.Ui.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(LocalDbContext))]
[Migration("20250708173801_RemoveHasLeaderboardFromSimLibrary")]
public class RemoveHasLeaderboardFromSimLibrary : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Up runs when the migration is applied. Dropping the column discards every stored
        // HasLeaderboard value. The SimLibrary entity in the target model below no longer has this
        // property, so the table and the model agree afterwards.
        migrationBuilder.DropColumn(
            name: "HasLeaderboard",
            table: "SimLibraries");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down reverses Up. A bool property maps to a non-null column, so rows that already exist
        // need a default. Because that default is false, every library restored by a rollback
        // reads false, whatever it held before Up ran. INTEGER is the storage type used for every
        // bool in this model.
        migrationBuilder.AddColumn<bool>(
            name: "HasLeaderboard",
            table: "SimLibraries",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // The annotation records the EF Core version that produced this model and has no effect on
        // the schema.
        modelBuilder
            .HasAnnotation("ProductVersion", "9.0.5");

        // Holds the scalar columns of the DrillConfigs table. Its owned FlopFilter and
        // SolverOptions parts are configured in a second block for this entity further down, where
        // they map into JSON columns of the same table.
        modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
            {
                // Guid keys are stored as TEXT. ValueGeneratedOnAdd means EF Core supplies a key
                // value when a new row is inserted without one.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("TEXT");

                // DateTime values such as CreatedOn and UpdatedOn are stored as TEXT rather than
                // as a numeric timestamp.
                b.Property<DateTime>("CreatedOn")
                    .HasColumnType("TEXT");

                b.Property<int>("EndPoint")
                    .HasColumnType("INTEGER");

                b.Property<string>("ForcedNodeId")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // HeroPosition and VillainPosition are declared int?, so their columns accept NULL
                // and a row may leave them empty.
                b.Property<int?>("HeroPosition")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsForcingRecalcRivers")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsForcingRecalcTurns")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // PokerSimId and SimLibraryId are plain Guid columns here. This model configures
                // no relationship for them, so the database holds no foreign key constraint on
                // them.
                b.Property<Guid>("PokerSimId")
                    .HasColumnType("TEXT");

                // PrimitiveCollection maps a collection of primitive values to a single TEXT
                // column that holds the elements as a JSON array. PreflopHands lacks IsRequired,
                // so the column may be NULL.
                b.PrimitiveCollection<string>("PreflopHands")
                    .HasColumnType("TEXT");

                b.Property<int>("PreflopOrPostflop")
                    .HasColumnType("INTEGER");

                // RecalcConfigurationId is a nullable Guid with no configured relationship to
                // RecalcConfigurations.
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

                // Passing a null schema leaves the table in the database's default schema.
                b.ToTable("DrillConfigs", (string?)null);
            });

        // Holds the PokerSims columns. Four nullable Guid columns serve as foreign keys for
        // relationships configured later in this method: two point at PreflopSimInfos and two at
        // SimLibraries.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("TEXT");

                b.Property<float>("AntePercent")
                    .HasColumnType("REAL");

                // PreflopSimInfoId backs a one-to-one link that has a unique index.
                // PreflopSimInfoId1 backs a separate many-to-one link that carries the
                // PreflopSimInfo navigation.
                b.Property<Guid?>("PreflopSimInfoId")
                    .HasColumnType("TEXT");

                b.Property<Guid?>("PreflopSimInfoId1")
                    .HasColumnType("TEXT");

                b.Property<float>("Rake")
                    .HasColumnType("REAL");

                b.Property<float>("RakeCap")
                    .HasColumnType("REAL");

                b.Property<string>("RakeName")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // SimLibraryId backs the SimLibrary.PokerSims collection. SimLibraryId1 is a
                // second link to the same table, and that link has cascade delete.
                b.Property<Guid?>("SimLibraryId")
                    .HasColumnType("TEXT");

                b.Property<Guid?>("SimLibraryId1")
                    .HasColumnType("TEXT");

                // IsRequired forbids NULL in this JSON text column, but an empty array is still a
                // valid value.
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

                // The unique index lets at most one PokerSim refer to a given PreflopSimInfo
                // through this column. In SQLite, several rows holding NULL here do not conflict
                // with each other.
                b.HasIndex("PreflopSimInfoId")
                    .IsUnique();

                // Plain indexes on the remaining foreign key columns speed up lookups by
                // principal. EF Core adds one for each foreign key by convention.
                b.HasIndex("PreflopSimInfoId1");

                b.HasIndex("SimLibraryId");

                b.HasIndex("SimLibraryId1");

                b.ToTable("PokerSims", (string?)null);
            });

        // PostflopSimInfos stores per-file solver settings plus two nullable links to PokerSims,
        // PokerSimId and PokerSimId1, whose relationships are set further down.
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

                // Path and PreflopLine are required, so inserting a row with either one null
                // fails.
                b.Property<string>("Path")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<Guid?>("PokerSimId")
                    .HasColumnType("TEXT");

                b.Property<Guid?>("PokerSimId1")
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

                // Both PokerSim foreign key columns get a non-unique index, so one PokerSim can
                // own many rows through either column.
                b.HasIndex("PokerSimId");

                b.HasIndex("PokerSimId1");

                b.ToTable("PostflopSimInfos", (string?)null);
            });

        // PreflopSimInfos has the same settings columns as PostflopSimInfos, without the
        // positions, preflop line and PokerSim links. It is only the principal side of the
        // PokerSims relationships, so it carries no foreign key of its own.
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

                b.ToTable("PreflopSimInfos", (string?)null);
            });

        // SimLibraries as it stands after Up. HasLeaderboard is absent here. Among the string
        // columns, ImageUrl is the only one that may be NULL.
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

                // HeroPosition is int? and may be NULL, unlike the other integer columns of this
                // table.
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

                b.ToTable("SimLibraries", (string?)null);
            });

        // RecalcConfigurations holds Name and SizeMergingThreshold as columns. Its list of betting
        // configurations is stored in a JSON column configured further down.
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

                b.ToTable("RecalcConfigurations", (string?)null);
            });

        // This second block for DrillConfiguration adds its owned types after every entity's
        // columns have been declared above.
        modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
            {
                // OwnsOne with ToJson serializes FlopFilter into a FlopFilter column of
                // DrillConfigs rather than into its own table. Its key and foreign key,
                // DrillConfigurationId, is the owning row's Id, which ties the JSON to that row.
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

                        // LowCard, MidCard, Name and TopCard are required inside the JSON object.
                        // The Include flags and distances are non-nullable values.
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

                        // Using the owner's key as the owned type's key allows only one FlopFilter
                        // per drill configuration.
                        b1.HasKey("DrillConfigurationId");

                        b1.ToTable("DrillConfigs");

                        b1.ToJson("FlopFilter");

                        b1.WithOwner()
                            .HasForeignKey("DrillConfigurationId");
                    });

                // SolverOptions is serialized the same way into a SolverOptions JSON column. Its
                // two exe paths and its RecalcConfigurationId may be null. A Guid held inside JSON
                // cannot be covered by a database foreign key.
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

                        // The string names the JSON column in DrillConfigs that holds this owned
                        // object.
                        b1.ToJson("SolverOptions");

                        b1.WithOwner()
                            .HasForeignKey("DrillConfigurationId");
                    });

                // Marking both navigations as required means each DrillConfiguration must have a
                // FlopFilter and a SolverOptions when it is saved, and their JSON columns are
                // non-null.
                b.Navigation("FlopFilter")
                    .IsRequired();

                b.Navigation("SolverOptions")
                    .IsRequired();
            });

        // Sets the PokerSim relationships for the foreign key columns declared in its column
        // block.
        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
            {
                // A one-to-one link with no navigation on either side. Deleting a PreflopSimInfo
                // cascades to delete the PokerSim that references it through PreflopSimInfoId.
                b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", null)
                    .WithOne()
                    .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                    .OnDelete(DeleteBehavior.Cascade);

                // A separate many-to-one link that exposes the PreflopSimInfo navigation. It sets
                // no OnDelete, so EF Core's default for an optional relationship applies instead
                // of a cascade.
                b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                    .WithMany()
                    .HasForeignKey("PreflopSimInfoId1");

                // Fills the SimLibrary.PokerSims collection through SimLibraryId and sets no
                // cascade.
                b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                    .WithMany("PokerSims")
                    .HasForeignKey("SimLibraryId");

                // Deleting a SimLibrary deletes the PokerSims linked through SimLibraryId1. Rows
                // linked only through SimLibraryId fall outside this rule.
                b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                    .WithMany()
                    .HasForeignKey("SimLibraryId1")
                    .OnDelete(DeleteBehavior.Cascade);

                // Registers PreflopSimInfo as the reference navigation loaded through
                // PreflopSimInfoId1.
                b.Navigation("PreflopSimInfo");
            });

        modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
            {
                // PokerSimId fills the PokerSim.PostflopSimInfos collection, with no cascade
                // configured.
                b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                    .WithMany("PostflopSimInfos")
                    .HasForeignKey("PokerSimId");

                // Deleting a PokerSim cascades only to the PostflopSimInfos that point at it
                // through PokerSimId1.
                b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                    .WithMany()
                    .HasForeignKey("PokerSimId1")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
            {
                // OwnsMany with ToJson stores the whole BettingConfigurations list as one JSON
                // array in a column of RecalcConfigurations. Its elements get no rows of their
                // own.
                b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                    {
                        b1.Property<Guid>("RecalcConfigurationId")
                            .HasColumnType("TEXT");

                        // JSON array elements have no stored key, so EF Core synthesizes an
                        // ordinal from each element's position. The ordinal is regenerated on add
                        // or update because an element's index can shift when the list changes.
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

                        // Id here is an ordinary value inside each JSON element, not part of the
                        // key.
                        b1.Property<Guid>("Id")
                            .HasColumnType("TEXT");

                        b1.Property<bool>("IpAddAllinFlop")
                            .HasColumnType("INTEGER");

                        b1.Property<bool>("IpAddAllinRiver")
                            .HasColumnType("INTEGER");

                        b1.Property<bool>("IpAddAllinTurn")
                            .HasColumnType("INTEGER");

                        // Each size list is a nested JSON array inside the element. IsRequired
                        // means it may be empty but not null.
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

                        // Name is the only string in the element that may be null.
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

                        // The Oop side carries turn and river donk size lists that have no
                        // counterpart on the Ip side.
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

                        // Each element's key pairs the owning RecalcConfiguration's Id with its
                        // ordinal. For example, the third element of a list gets ordinal 3
                        // together with that owner's Id.
                        b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                        b1.ToTable("RecalcConfigurations");

                        b1.ToJson("BettingConfigurations");

                        b1.WithOwner()
                            .HasForeignKey("RecalcConfigurationId");
                    });

                // Registers the collection navigation that loads the JSON list onto its
                // RecalcConfiguration.
                b.Navigation("BettingConfigurations");
            });

        modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
            {
                // Registers PokerSim.PostflopSimInfos as the navigation backed by the PokerSimId
                // relationship above.
                b.Navigation("PostflopSimInfos");
            });

        modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
            {
                // Registers SimLibrary.PokerSims as the navigation backed by the SimLibraryId
                // relationship above.
                b.Navigation("PokerSims");
            });
#pragma warning restore 612, 618
    }
}
