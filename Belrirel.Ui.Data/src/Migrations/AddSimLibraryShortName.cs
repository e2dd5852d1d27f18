/*
 * An Entity Framework Core migration that adds a required text column ShortName to the
 * SimLibraries table and can remove it again. Up adds the column with an empty-string default, and
 * Down drops it. BuildTargetModel describes the full entity model as it stands once this migration
 * is applied, including every table, column type, key, index, owned JSON document and cascade
 * rule. The DbContext attribute ties the migration to LocalDbContext, and the Migration attribute
 * supplies the identifier EF uses to order migrations and record which ones have run.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using System;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(LocalDbContext))]
    [Migration("20251117175653_AddSimLibraryShortName")]
    public partial class AddSimLibraryShortName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so the default of an empty string is what lets rows already
            // in SimLibraries satisfy the constraint when the column is added. Without it, adding
            // the column to a table that already holds rows would have no value to place in them.
            migrationBuilder.AddColumn<string>(
                name: "ShortName",
                table: "SimLibraries",
                type: "TEXT",
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column outright, so every ShortName value stored since Up ran
            // is discarded and cannot come back if Up is applied again.
            migrationBuilder.DropColumn(
                name: "ShortName",
                table: "SimLibraries");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            #pragma warning disable 612, 618
            // The property definitions in this model follow a consistent storage mapping: Guid and
            // DateTime values go to TEXT columns, bool and int values to INTEGER, and float values
            // to REAL.
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.5");

            // DrillConfiguration maps to the DrillConfigs table. This first block lists only its
            // scalar columns, and its owned JSON documents are added by the second block for the
            // same entity further down.
            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
                    // ValueGeneratedOnAdd on a Guid key lets EF create the key value when a new
                    // entity is added with the key still unset, instead of relying on the database
                    // to produce it.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<int>("EndPoint")
                        .HasColumnType("INTEGER");

                    // IsRequired makes this string column NOT NULL. String properties without it,
                    // such as ImageUrl on SimLibrary, become nullable columns.
                    b.Property<string>("ForcedNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // The nullable int? maps to a nullable INTEGER column, so a drill can leave
                    // the position unset, while the int EndPoint above always holds a value.
                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcRivers")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcTurns")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("LastPlayedOn")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // No relationship is configured for DrillConfiguration anywhere in this model,
                    // so PokerSimId, SimLibraryId and RecalcConfigurationId are plain columns with
                    // no foreign key constraint and no cascade behaviour.
                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // A primitive collection is stored in one TEXT column as a JSON array instead
                    // of in a separate table, so the whole list is read and written together with
                    // its row.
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

                    b.ToTable("DrillConfigs", (string)null);
                });

            // PokerSim maps to PokerSims. Its two nullable Guid columns are the foreign keys for
            // the relationships configured in the later block for this entity.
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

                    // The unique index backs the one-to-one link to PreflopSimInfo, so a given
                    // PreflopSimInfo row can be referenced by at most one PokerSim.
                    b.HasIndex("PreflopSimInfoId")
                        .IsUnique();

                    // This index is non-unique because many PokerSims can belong to the same
                    // SimLibrary.
                    b.HasIndex("SimLibraryId");

                    b.ToTable("PokerSims", (string)null);
                });

            // PostflopSimInfo carries its own blinds, rake, stacks and table settings, and
            // PokerSimId links it to the PokerSim that lists it in PostflopSimInfos.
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

                    // The foreign key is nullable, so a PostflopSimInfo row can exist without a
                    // PokerSim.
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

            // PreflopSimInfo holds no foreign key of its own. Its link to PokerSim is defined only
            // from the PokerSim side through PreflopSimInfoId.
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

            // SimLibrary maps to SimLibraries, the table that Up and Down change in this
            // migration.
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

                    // This required ShortName matches the NOT NULL column that Up adds. The model
                    // records no default value for it, and the empty-string default exists only in
                    // the column definition created by Up.
                    b.Property<string>("ShortName")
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

            // RecalcConfiguration has a single scalar setting here. Its betting configurations are
            // stored as an owned JSON collection, configured in a later block.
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

            // A second Entity call for the same type adds to the configuration given above rather
            // than replacing it. Here it attaches the owned types that are stored inside
            // DrillConfigs rows.
            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
                    // FlopFilter is owned by its DrillConfiguration and has no table of its own.
                    // ToJson serialises it into a single column of DrillConfigs, and
                    // DrillConfigurationId is a key that exists only to tie the owned object to
                    // its owner row.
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

                            // The three card fields and Name are required, so they must be set in
                            // the FlopFilter that is written to the JSON column. The two distance
                            // limits are stored as plain integers.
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

                            // Keying the owned type by its owner's id gives each
                            // DrillConfiguration exactly one FlopFilter.
                            b1.HasKey("DrillConfigurationId");

                            // Because the table named here is the owner's own table, the filter
                            // stays in the same row instead of going to a separate one.
                            b1.ToTable("DrillConfigs");

                            // The argument to ToJson names the DrillConfigs column that holds the
                            // serialised filter.
                            b1.ToJson("FlopFilter");

                            // The owner's Id serves as the foreign key, so the filter cannot be
                            // loaded or saved apart from its DrillConfiguration.
                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    // SolverOptions follows the same pattern as FlopFilter and is stored as JSON
                    // in a SolverOptions column of DrillConfigs. The RecalcConfigurationId inside
                    // it is a value within that document, separate from the top-level DrillConfigs
                    // column of the same name, and neither one is configured as a relationship.
                    b.OwnsOne("Belrirel.Core.Solving.BelrirelSolverOptions", "SolverOptions", b1 =>
                        {
                            b1.Property<Guid>("DrillConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<float>("AccuracyRiver")
                                .HasColumnType("REAL");

                            b1.Property<float>("AccuracyTurn")
                                .HasColumnType("REAL");

                            b1.Property<int>("FeatureContext")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("GoSecondsRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("GoSecondsTurn")
                                .HasColumnType("INTEGER");

                            // The two executable paths are the only optional strings in
                            // SolverOptions, so either can be absent from the stored JSON.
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

                    // Both owned navigations are marked required, which makes FlopFilter and
                    // SolverOptions mandatory parts of every DrillConfiguration instead of
                    // optional dependents.
                    b.Navigation("FlopFilter")
                        .IsRequired();

                    b.Navigation("SolverOptions")
                        .IsRequired();
                });

            // The relationship block for PokerSim is kept separate from its columns above, in the
            // same way as the DrillConfiguration blocks.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    // The foreign key sits on PokerSim, so PreflopSimInfo is the principal in this
                    // relationship. With cascade set, deleting a PreflopSimInfo also deletes the
                    // PokerSim that points to it, while deleting a PokerSim leaves its
                    // PreflopSimInfo row in place.
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                        .WithOne()
                        .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No navigation is declared on the PokerSim side of this relationship, and
                    // SimLibrary reaches its sims through PokerSims. Deleting a library cascades
                    // to its PokerSims and then through the next relationship to their
                    // PostflopSimInfos, so one library delete removes all three levels of rows,
                    // but not the PreflopSimInfos.
                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany("PokerSims")
                        .HasForeignKey("SimLibraryId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("PreflopSimInfo");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    // Deleting a PokerSim cascades to every PostflopSimInfo whose PokerSimId
                    // matches it. The inverse collection is PokerSim.PostflopSimInfos.
                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany("PostflopSimInfos")
                        .HasForeignKey("PokerSimId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    // OwnsMany with ToJson stores all of a RecalcConfiguration's betting
                    // configurations as one JSON array in a single column of RecalcConfigurations,
                    // so adding or removing an entry rewrites that column for the owning row.
                    b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                        {
                            b1.Property<Guid>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            // This ordinal is a key that EF creates for elements of a JSON
                            // collection and takes from each element's position in the array.
                            // ValueGeneratedOnAddOrUpdate means EF sets it itself, so code should
                            // never assign it.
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

                            // This Id is an ordinary Guid value inside each JSON element and plays
                            // no part in the key. Elements are identified by the owner's id
                            // combined with the ordinal.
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

                            // Name is the only string in a betting configuration that can be null.
                            // Every size list below it is required.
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

                            // Donk size lists are defined only for the out-of-position player, and
                            // only on turn and river. The in-position lists have bet and raise
                            // sizes only.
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

                            // A composite key of owner id and ordinal keeps element identity
                            // unique within one configuration's array, even if two elements share
                            // the same Id value.
                            b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                            b1.ToTable("RecalcConfigurations");

                            b1.ToJson("BettingConfigurations");

                            // The owner's Id acts as the foreign key, so betting configurations
                            // are loaded and saved only as part of their RecalcConfiguration.
                            b1.WithOwner()
                                .HasForeignKey("RecalcConfigurationId");
                        });

                    // The BettingConfigurations collection is not marked required, unlike the
                    // single owned objects on DrillConfiguration.
                    b.Navigation("BettingConfigurations");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    // This navigation is the collection side of the WithMany("PostflopSimInfos")
                    // relationship configured from PostflopSimInfo above.
                    b.Navigation("PostflopSimInfos");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
                {
                    // PokerSims is the collection side of the cascading SimLibrary-to-PokerSim
                    // relationship configured in the PokerSim block.
                    b.Navigation("PokerSims");
                });
            #pragma warning restore 612, 618
        }
    }
}
