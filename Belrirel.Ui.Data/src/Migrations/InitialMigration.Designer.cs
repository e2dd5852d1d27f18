using System;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Shared.Models;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // This records the EF Core tooling version that produced this model. It has no effect
            // on the schema itself.
            modelBuilder.HasAnnotation("ProductVersion", "9.0.5");

            // This method describes the full model as it stands after this migration. Changing it
            // by hand without matching the migration's Up and Down leaves the schema and the model
            // out of step.
            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
                    // Sqlite has no native Guid type, so keys are kept as TEXT. With
                    // ValueGeneratedOnAdd, EF assigns a new Guid on insert when the key is still
                    // the default value.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // DateTime is stored as TEXT. Ordering and comparisons in SQL work on the text
                    // form, so values should be written in one consistent kind.
                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    // Enum-typed members are stored as their integer values. Renumbering or
                    // reordering an enum silently changes the meaning of rows already stored.
                    b.Property<int>("EndPoint")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ForcedNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    // Booleans are stored as INTEGER, with 0 for false and 1 for true.
                    b.Property<bool>("IsForcingRecalcRivers")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcTurns")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // This column is also a plain Guid with no foreign key in the model. A
                    // DrillConfiguration can outlive the PokerSim it names.
                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // A primitive collection is stored as a JSON array in one TEXT column. This
                    // one is optional, so a null list is written as NULL, while an empty list is
                    // written as an empty array.
                    b.PrimitiveCollection<string>("PreflopHands")
                        .HasColumnType("TEXT");

                    b.Property<int>("PreflopOrPostflop")
                        .HasColumnType("INTEGER");

                    // No relationship is configured for this column in the model. It is a plain
                    // nullable Guid, and the database does not check that the RecalcConfiguration
                    // exists.
                    b.Property<Guid?>("RecalcConfigurationId")
                        .HasColumnType("TEXT");

                    // There is no relationship here either. Deleting the SimLibrary leaves this id
                    // in place.
                    b.Property<Guid>("SimLibraryId")
                        .HasColumnType("TEXT");

                    b.Property<int>("SimStorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("UpdatedOn")
                        .HasColumnType("TEXT");

                    b.Property<int?>("VillainPosition")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Sqlite has no schemas, so the schema argument is null.
                    b.ToTable("DrillConfigs", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // Sqlite REAL holds a double. A float is widened on write and narrowed on
                    // read, so round-tripped values can differ in the last digits from a double
                    // computed in memory.
                    b.Property<float>("AntePercent")
                        .HasColumnType("REAL");

                    b.Property<Guid?>("PreflopSimInfoId")
                        .HasColumnType("TEXT");

                    // This is a shadow foreign key added by EF. It has no property on the class
                    // and is reachable only through the PreflopSimInfo navigation or EF.Property.
                    b.Property<Guid?>("PreflopSimInfoId1")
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

                    // This shadow key belongs to the cascading SimLibrary relationship, not to the
                    // PokerSims collection.
                    b.Property<Guid?>("SimLibraryId1")
                        .HasColumnType("TEXT");

                    // This list is required. Saving a null list fails, but an empty list is stored
                    // as an empty JSON array.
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

                    // This unique index is what enforces the one-to-one rule for the relationship
                    // with no navigation. Two PokerSims sharing a non-null PreflopSimInfoId
                    // violate the constraint on insert.
                    b.HasIndex("PreflopSimInfoId")
                        .IsUnique();

                    b.HasIndex("PreflopSimInfoId1");

                    b.HasIndex("SimLibraryId");

                    b.HasIndex("SimLibraryId1");

                    b.ToTable("PokerSims", (string)null);
                });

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

                    // This shadow key belongs to the cascading PokerSim relationship, not to the
                    // PostflopSimInfos collection.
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

                    b.HasIndex("PokerSimId");

                    b.HasIndex("PokerSimId1");

                    b.ToTable("PostflopSimInfos", (string)null);
                });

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

                    b.Property<bool>("HasLeaderboard")
                        .HasColumnType("INTEGER");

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

            // This second Entity call for the same type adds to the configuration above rather
            // than replacing it. Owned types are declared after all entities so that the owner
            // already exists.
            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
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

                            // The owner's key doubles as the owned type's key, which makes the
                            // relationship exactly one-to-one with DrillConfiguration.
                            b1.HasKey("DrillConfigurationId");

                            b1.ToTable("DrillConfigs");

                            // FlopFilter is stored as a JSON document in one DrillConfigs column,
                            // not as separate columns. Filtering on its fields therefore runs
                            // against the JSON, not against indexed columns.
                            b1.ToJson("FlopFilter");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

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

                            // SolverOptions is serialized into a single DrillConfigs column in the
                            // same way as FlopFilter. Its RecalcConfigurationId lives inside that
                            // JSON and has no foreign key constraint.
                            b1.ToJson("SolverOptions");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    // Both owned documents are required. Saving a DrillConfiguration with
                    // FlopFilter or SolverOptions set to null fails validation instead of writing
                    // a null column.
                    b.Navigation("FlopFilter")
                        .IsRequired();

                    b.Navigation("SolverOptions")
                        .IsRequired();
                });

            // Relationships are declared only after every entity type is defined, because each end
            // must already be known to the builder.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    // This relationship carries no navigation, but it does carry the unique index
                    // on PreflopSimInfoId. Each PreflopSimInfo can therefore be referenced by at
                    // most one PokerSim through this column. Deleting that PreflopSimInfo deletes
                    // the PokerSim.
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", null)
                        .WithOne()
                        .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The PreflopSimInfo navigation is bound to the separate shadow column
                    // PreflopSimInfoId1, not to PreflopSimInfoId. That column is not unique and
                    // sets no delete behaviour, so EF's default for an optional relationship
                    // applies.
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                        .WithMany()
                        .HasForeignKey("PreflopSimInfoId1");

                    // The PokerSims collection on SimLibrary maps through SimLibraryId. No delete
                    // behaviour is set here, so the EF default for an optional relationship
                    // applies: EF nulls the key on tracked rows instead of the database cascading.
                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany("PokerSims")
                        .HasForeignKey("SimLibraryId");

                    // This second, navigation-less link through SimLibraryId1 is the one that
                    // cascades. Deleting a SimLibrary removes the PokerSims that point to it
                    // through this column only.
                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany()
                        .HasForeignKey("SimLibraryId1")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The only navigation on PokerSim that is bound to a key is the one on the
                    // non-unique PreflopSimInfoId1 relationship.
                    b.Navigation("PreflopSimInfo");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    // PostflopSimInfos on PokerSim maps through PokerSimId with the default
                    // optional-relationship delete behaviour. The cascading link is the separate
                    // PokerSimId1 column below.
                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany("PostflopSimInfos")
                        .HasForeignKey("PokerSimId");

                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany()
                        .HasForeignKey("PokerSimId1")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                        {
                            b1.Property<Guid>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            // EF Core adds this shadow key because owned collections stored as
                            // JSON have no key of their own. It holds the element's position in
                            // the JSON array and is reassigned when the collection is loaded or
                            // saved. It is not a column, so nothing outside the change tracker can
                            // depend on it.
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

                            // This Id sits inside the JSON only. It is not part of the key and is
                            // not generated, so it stays at whatever value the code assigns,
                            // including an all-empty Guid.
                            b1.Property<Guid>("Id")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IpAddAllinFlop")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinTurn")
                                .HasColumnType("INTEGER");

                            // All the size lists here are required JSON arrays inside the
                            // element's JSON. Any of them may be empty, but none may be null when
                            // saving.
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

                            // Name is the only text member of the owned element that may be null.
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

                            // The key is the owner's id plus the array position, so two elements
                            // with the same Id value do not collide. Reordering the list changes
                            // which element has which key.
                            b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                            // An owned type mapped with ToJson must name the owner's table,
                            // because it adds no table of its own.
                            b1.ToTable("RecalcConfigurations");

                            // The whole BettingConfigurations list is serialized into one TEXT
                            // column named BettingConfigurations on RecalcConfigurations. Renaming
                            // a member of the owned type changes the JSON property name, and rows
                            // written before the rename will not bind to it.
                            b1.ToJson("BettingConfigurations");

                            b1.WithOwner()
                                .HasForeignKey("RecalcConfigurationId");
                        });

                    b.Navigation("BettingConfigurations");
                });

            // Collection navigations are bound last, once the relationships that back them exist.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Navigation("PostflopSimInfos");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
                {
                    b.Navigation("PokerSims");
                });
#pragma warning restore 612, 618
        }
    }
}
