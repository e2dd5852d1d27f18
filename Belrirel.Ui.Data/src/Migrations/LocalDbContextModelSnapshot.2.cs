/*
 * Describes the full shape of the local SQLite database behind LocalDbContext as Entity Framework
 * Core sees it. The migrations tooling compares the current model against this description and
 * emits only the differences when a new migration is added. BuildModel first declares each
 * entity's columns, key, indexes and table. Later blocks for the same entity names then add
 * relationships and owned JSON documents. It ends by naming the principal-side collection
 * navigations. Entities are named by full type-name strings, so the snapshot does not depend on
 * the CLR classes keeping their current shape.
 */
using System;
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    [DbContext(typeof(LocalDbContext))]
    partial class LocalDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records which EF Core version described this model; the tooling reads the annotation
            // back when it diffs a newer model against this one.
            modelBuilder.HasAnnotation("ProductVersion", "9.0.5");

            // One row per decision inside a drilled hand. Each row belongs to a DrillHandHistory
            // through DrillHandHistoryId, and the relationship block further down makes that link
            // required with cascade delete.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
                {
                    // Guid keys are stored as TEXT. ValueGeneratedOnAdd lets EF assign a new Guid
                    // when an entity is added with an empty Id, so callers need not set it before
                    // saving.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // A decimal is kept in a TEXT column because SQLite has no decimal storage
                    // class; text keeps the exact digits a REAL column could round.
                    b.Property<decimal>("Accuracy")
                        .HasColumnType("TEXT");

                    b.Property<int>("ActionRating")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BoardSnapshot")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // DecisionOrder is a plain integer with no index or uniqueness rule, so any
                    // ordering of a hand's decisions comes from the queries that read them.
                    b.Property<int>("DecisionOrder")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("DrillHandHistoryId")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("EvDiffBb")
                        .HasColumnType("TEXT");

                    b.Property<string>("HeroAction")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // Booleans are stored as INTEGER holding 0 or 1, as are the other bool
                    // properties below.
                    b.Property<bool>("IsFirstAttempt")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsIncorrect")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // PotSizeBb and SolverFrequency are float properties stored in REAL columns.
                    b.Property<float>("PotSizeBb")
                        .HasColumnType("REAL");

                    b.Property<int>("Rng")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SolverAction")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("SolverFrequency")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    // This index backs the foreign key to DrillHandHistory, so loading a hand's
                    // Decisions or cascading a delete finds rows by index instead of scanning the
                    // table.
                    b.HasIndex("DrillHandHistoryId");

                    // The null schema keeps the table in SQLite's default schema; the cast only
                    // selects the ToTable overload that takes a schema argument.
                    b.ToTable("DrillHandDecisions", (string)null);
                });

            // Header row for one drilled hand. Its DrillHandDecision rows hang off it through the
            // Decisions collection named in the last blocks of BuildModel.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<decimal>("AvgAccuracy")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("AvgEvDiff")
                        .HasColumnType("TEXT");

                    b.Property<string>("Board")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("DrillType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("EndingNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // HandScore is the one nullable decimal here, so a row can be stored with NULL
                    // in place of a score.
                    b.Property<decimal?>("HandScore")
                        .HasColumnType("TEXT");

                    b.Property<string>("HeroCards")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsIncorrect")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSynced")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("PlayedAt")
                        .HasColumnType("TEXT");

                    // PokerSimId and SimLibraryId are required Guid columns, but no relationship
                    // for them is declared in this model. The database therefore does not check
                    // them against PokerSims or SimLibraries rows, and deleting those rows leaves
                    // hand histories untouched.
                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // ServerHandId and SessionId are nullable, so a hand with no such id stores
                    // NULL.
                    b.Property<Guid?>("ServerHandId")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("SessionId")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("SimLibraryId")
                        .HasColumnType("TEXT");

                    b.Property<string>("StartingNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("Street")
                        .HasColumnType("INTEGER");

                    // VillainCards is the only string on this entity without IsRequired, so it is
                    // the only one whose column accepts NULL.
                    b.Property<string>("VillainCards")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // IsSynced and PlayedAt each get their own single-column index, so filtering
                    // on sync state, or ordering and ranging on play time, can use an index.
                    b.HasIndex("IsSynced");

                    b.HasIndex("PlayedAt");

                    b.ToTable("DrillHandHistories", (string)null);
                });

            // Standalone table of aggregate drill figures with no relationships. Nothing in the
            // model limits how many rows it holds.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillUserStats", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<decimal>("AvgAccuracy")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("AvgEvDiff")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("TEXT");

                    b.Property<int>("TotalCorrectHands")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TotalHands")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DrillUserStats", (string)null);
                });

            // A simulation set. It optionally belongs to a SimLibrary, optionally points at one
            // PreflopSimInfo, and owns PostflopSimInfos through the PokerSimId column on that
            // table.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<float>("AntePercent")
                        .HasColumnType("REAL");

                    b.Property<bool>("IsRetired")
                        .HasColumnType("INTEGER");

                    // PreflopSimInfoId is nullable and carries a unique index (below), which makes
                    // the link one-to-one. A given PreflopSimInfo id can sit on at most one
                    // PokerSim, while SQLite's unique indexes still allow any number of rows with
                    // NULL.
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

                    // PrimitiveCollection stores the whole list as a JSON array in one TEXT
                    // column. IsRequired forbids NULL in that column, so an empty list is written
                    // as an empty array.
                    b.PrimitiveCollection<string>("StartingStacksInBb")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // StorageLocation, StraddleType and TableSize are plain int columns, so what
                    // each stored number means is fixed only by the code that reads it.
                    b.Property<int>("StorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StraddleType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TableSize")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("PreflopSimInfoId")
                        .IsUnique();

                    // Backs the optional many-to-one link to SimLibrary configured in the
                    // relationship block for PokerSim.
                    b.HasIndex("SimLibraryId");

                    b.ToTable("PokerSims", (string)null);
                });

            // Postflop sim metadata. A row optionally belongs to one PokerSim through PokerSimId,
            // with cascade delete configured further down.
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

                    // Nullable, so a PostflopSimInfo can exist with no PokerSim, and such rows are
                    // outside every cascade.
                    b.Property<Guid?>("PokerSimId")
                        .HasColumnType("TEXT");

                    // Position1 and Position2 are plain integers with no constraint linking them,
                    // so the model accepts equal values.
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

                    // Same JSON-array storage as PokerSim.StartingStacksInBb; each table keeps its
                    // own copy.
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

                    // Backs the PokerSim foreign key, so loading PostflopSimInfos for a sim or
                    // cascading its delete uses this index.
                    b.HasIndex("PokerSimId");

                    b.ToTable("PostflopSimInfos", (string)null);
                });

            // Has no foreign key of its own. The one-to-one link is held by
            // PokerSim.PreflopSimInfoId, so a PreflopSimInfo can exist with no PokerSim pointing
            // at it.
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

            // Top of the sim hierarchy. PokerSims refer to it through SimLibraryId, and its
            // PokerSims collection navigation is declared in the final block.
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

                    // HeroPosition is nullable, and ImageUrl below is the only string here without
                    // IsRequired.
                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ImageUrl")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsRetired")
                        .HasColumnType("INTEGER");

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

            // Only Name and SizeMergingThreshold are ordinary columns. Its list of betting
            // configurations lives as a JSON document in this same table, configured in a later
            // block.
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

            // Mapped to the DrillConfigs table. PokerSimId, SimLibraryId and RecalcConfigurationId
            // are plain columns with no relationship declared, so the database does not require
            // them to match existing rows.
            modelBuilder.Entity("Belrirel.Ui.Data.Models.Drills.DrillConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<int>("EndPoint")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ForcedNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcRivers")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcTurns")
                        .HasColumnType("INTEGER");

                    // LastPlayedOn is nullable, so a configuration that was never played stores
                    // NULL while CreatedOn and UpdatedOn always hold a value.
                    b.Property<DateTime?>("LastPlayedOn")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // The preflop hand list is one JSON array in a single TEXT column; IsRequired
                    // rules out NULL, not an empty array.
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

                    // HeroPosition and VillainPosition are both nullable ints, so either side may
                    // be left unset.
                    b.Property<int?>("VillainPosition")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DrillConfigs", (string)null);
                });

            // The null second argument means DrillHandDecision has no navigation back to its hand.
            // IsRequired keeps DrillHandHistoryId non-nullable, and Cascade removes all of a
            // hand's decisions when the hand is deleted.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
                {
                    b.HasOne("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", null)
                        .WithMany("Decisions")
                        .HasForeignKey("DrillHandHistoryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // The foreign keys sit on PokerSim, so it is the dependent in both links. Deleting a
            // PreflopSimInfo deletes the PokerSim that references it, and that delete carries on
            // to the sim's PostflopSimInfos. Deleting a PokerSim leaves its PreflopSimInfo row in
            // place.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                        .WithOne()
                        .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The link is optional, so SimLibraryId may be NULL. When it holds an id,
                    // deleting that SimLibrary deletes this PokerSim and, through the next block,
                    // its PostflopSimInfos.
                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany("PokerSims")
                        .HasForeignKey("SimLibraryId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // PreflopSimInfo is the reference navigation configured on PokerSim; queries
                    // can load it with Include instead of a separate lookup.
                    b.Navigation("PreflopSimInfo");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    // Optional many-to-one onto PokerSim with cascade delete, matched by the
                    // PostflopSimInfos collection declared at the end of BuildModel.
                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany("PostflopSimInfos")
                        .HasForeignKey("PokerSimId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    // OwnsMany combined with ToJson packs every UpiBettingConfiguration of one
                    // RecalcConfiguration into a JSON array in that row's BettingConfigurations
                    // column. There is no separate table or join, and the elements are always
                    // loaded and saved together with their owner.
                    b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                        {
                            b1.Property<Guid>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            // The synthesized ordinal is each element's position in the JSON
                            // array, recomputed by EF on add and update. Together with
                            // RecalcConfigurationId it forms the element key, so removing or
                            // reordering an element changes the keys of the elements after it.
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

                            // This Id is only a stored value inside each element, not part of the
                            // key and not indexed, so the model does not stop two elements from
                            // sharing one Id.
                            b1.Property<Guid>("Id")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IpAddAllinFlop")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinTurn")
                                .HasColumnType("INTEGER");

                            // Each size list is a JSON array nested inside its element. IsRequired
                            // demands that the list be present rather than null.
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

                            // Name is the only string in the element with no IsRequired, so an
                            // element may omit it.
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

                            // Only the OOP side has donk-size lists, for turn and river, so the IP
                            // and OOP parts of an element do not mirror each other exactly.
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

                            // The key pairs the owner's id with the array position, because
                            // elements have no table row identity of their own.
                            b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                            b1.ToTable("RecalcConfigurations");

                            // ToTable names the owner's table, and ToJson names the column inside
                            // it that holds the array. A rename here without a matching migration
                            // would point EF at a column the database lacks.
                            b1.ToJson("BettingConfigurations");

                            b1.WithOwner()
                                .HasForeignKey("RecalcConfigurationId");
                        });

                    b.Navigation("BettingConfigurations");
                });

            // OwnsOne with ToJson stores the solver options object as a single JSON document in
            // the SolverOptions column of DrillConfigs, tied to its owner by the owner's Id.
            modelBuilder.Entity("Belrirel.Ui.Data.Models.Drills.DrillConfiguration", b =>
                {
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

                            // Both executable paths are optional strings, so either or both may be
                            // absent from the stored document.
                            b1.Property<string>("JesolverExePath")
                                .HasColumnType("TEXT");

                            b1.Property<string>("PioSolverExePath")
                                .HasColumnType("TEXT");

                            // This RecalcConfigurationId inside the JSON is a plain nullable Guid
                            // with no relationship. It is separate from the DrillConfiguration
                            // column of the same name, and nothing in the model keeps the two
                            // equal.
                            b1.Property<Guid?>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("Threads")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("UseOnDemandRecalc")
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

                    // Second owned document on the same row, stored as JSON in the FlopFilter
                    // column of DrillConfigs.
                    b.OwnsOne("Belrirel.Ui.Data.Models.FlopFilter", "FlopFilter", b1 =>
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

                            // LowCard, MidCard and TopCard are required strings, so each stored
                            // filter carries all three.
                            b1.Property<string>("LowCard")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            // The two distance limits are plain integers with no range rule in the
                            // model; any bounds are enforced by the code that builds the filter.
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

                            b1.ToJson("FlopFilter");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    // IsRequired on both owned navigations tells EF that every DrillConfiguration
                    // has both a FlopFilter and a SolverOptions document, so code reading a loaded
                    // configuration can expect both.
                    b.Navigation("FlopFilter")
                        .IsRequired();

                    b.Navigation("SolverOptions")
                        .IsRequired();
                });

            // The closing blocks declare the principal-side collections that match the WithMany
            // names used above. Without them, those relationships would have no navigation from
            // the principal.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", b =>
                {
                    b.Navigation("Decisions");
                });

            // Matches WithMany("PostflopSimInfos") in the PostflopSimInfo relationship block.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Navigation("PostflopSimInfos");
                });

            // Matches WithMany("PokerSims") in the PokerSim relationship block.
            modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
                {
                    b.Navigation("PokerSims");
                });
#pragma warning restore 612, 618
        }
    }
}
