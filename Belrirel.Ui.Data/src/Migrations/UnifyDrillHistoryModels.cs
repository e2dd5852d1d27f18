/*
 * Adds a non-null integer column Rng to the DrillHandDecisions table of the LocalDbContext SQLite
 * store, and removes it again on rollback. EF Core's migrator calls Up when it applies the
 * migration and Down when it reverts past it. It records the migration ID in its history table, so
 * each step runs at most once per database. BuildTargetModel describes the whole model as it
 * stands after Up: every entity, column type, key, index, owned JSON column and relationship. The
 * tooling compares the next model change against this description, so it has to match the entity
 * classes at this point. Up and Down touch only the Rng column.
 */
using Belrirel.Core.Solving;
using Belrirel.Ui.Data.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(LocalDbContext))]
    [Migration("20260217095616_UnifyDrillHistoryModels")]
    public class UnifyDrillHistoryModels : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so rows already stored need a value. The default of 0 fills
            // every existing decision row, so older decisions read back with Rng 0. New rows get
            // whatever the entity holds, because the target model declares no default for Rng.
            migrationBuilder.AddColumn<int>(
                name: "Rng",
                table: "DrillHandDecisions",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored Rng value. Applying Up again brings the column
            // back with 0 in each row, not the earlier values. On SQLite, EF Core may rebuild the
            // table to drop a column, copying the remaining columns across.
            migrationBuilder.DropColumn(
                name: "Rng",
                table: "DrillHandDecisions");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version this model description was built with. It is metadata
            // for the tooling and has no effect on the database schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.5");

            // Entities are named by string rather than by CLR type, so this description stays
            // usable even if the classes change later. Each entity's properties are listed first,
            // and its relationships are added in a later pass further down.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
                {
                    // ValueGeneratedOnAdd on a Guid key means EF assigns a fresh Guid on the
                    // client when an entity is added with Id still Guid.Empty. The SQLite provider
                    // stores Guids as TEXT.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // The SQLite provider stores decimal as TEXT. Accuracy and EvDiffBb therefore
                    // keep their exact decimal digits instead of passing through a floating-point
                    // REAL column.
                    b.Property<decimal>("Accuracy")
                        .HasColumnType("TEXT");

                    // Integer-backed values, including any enum property, are stored as their
                    // numeric value in an INTEGER column. Renumbering enum members would change
                    // the meaning of rows already stored.
                    b.Property<int>("ActionRating")
                        .HasColumnType("INTEGER");

                    // IsRequired makes the column NOT NULL. BoardSnapshot, HeroAction, NodeId and
                    // SolverAction all carry this rule, so saving a decision with any of them null
                    // fails.
                    b.Property<string>("BoardSnapshot")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // DecisionOrder has no index or uniqueness constraint. Nothing in the schema
                    // stops two decisions of one hand from sharing an order value.
                    b.Property<int>("DecisionOrder")
                        .HasColumnType("INTEGER");

                    // Foreign key column to DrillHandHistories.Id. It is non-nullable and is
                    // indexed further down, so fetching one hand's decisions does not scan the
                    // whole table.
                    b.Property<Guid>("DrillHandHistoryId")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("EvDiffBb")
                        .HasColumnType("TEXT");

                    b.Property<string>("HeroAction")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // bool maps to an INTEGER column holding 0 or 1.
                    b.Property<bool>("IsFirstAttempt")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsIncorrect")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // float maps to REAL. Unlike the decimal columns, PotSizeBb and
                    // SolverFrequency are binary floating-point values.
                    b.Property<float>("PotSizeBb")
                        .HasColumnType("REAL");

                    // Rng is the column that Up adds. Because the property is a non-nullable int,
                    // inserts always write a value, which is 0 if the entity never set it.
                    b.Property<int>("Rng")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SolverAction")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("SolverFrequency")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    // Index on the foreign key of the required relationship declared below. It
                    // also speeds up the cascade delete from a history to its decisions.
                    b.HasIndex("DrillHandHistoryId");

                    // The null second argument is the schema name, which leaves the table in the
                    // provider's default schema.
                    b.ToTable("DrillHandDecisions", (string)null);
                });

            // Maps DrillHandHistories, the parent of DrillHandDecisions. PokerSimId, SimLibraryId,
            // SessionId and ServerHandId are bare columns: no relationship is declared for them.
            // The database therefore enforces no foreign key and no cascade on those columns.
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

                    // HandScore is nullable, unlike AvgAccuracy and AvgEvDiff, so a history row
                    // can be stored without a score.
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

                    // The SQLite provider writes DateTime as TEXT in a fixed-width, year-first
                    // form. Text order therefore matches time order, which lets the PlayedAt index
                    // below serve range and ordering queries.
                    b.Property<DateTime>("PlayedAt")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // ServerHandId and SessionId are nullable Guids, so a history can be stored
                    // before either value is known.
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

                    // VillainCards has no IsRequired, which makes it the only nullable string
                    // column in this entity.
                    b.Property<string>("VillainCards")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // Separate single-column indexes on IsSynced and PlayedAt let queries filter
                    // by sync state or order by play time without a full table scan.
                    b.HasIndex("IsSynced");

                    b.HasIndex("PlayedAt");

                    b.ToTable("DrillHandHistories", (string)null);
                });

            // Standalone table with no relationships. It has no user or owner column, so nothing
            // in the schema ties a row to anyone or limits the table to a single row.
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

            // Maps PokerSims. A sim points to at most one PreflopSimInfo and optionally to one
            // SimLibrary. Both foreign keys are nullable, so a sim can exist with neither.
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

                    // A primitive collection is stored in one TEXT column as a JSON array.
                    // IsRequired forbids NULL in the column, but an empty array is still allowed.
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

                    // The unique index enforces the one-to-one link: no two sims can point at the
                    // same PreflopSimInfo. SQLite treats NULLs as distinct in unique indexes, so
                    // any number of sims may have no preflop info.
                    b.HasIndex("PreflopSimInfoId")
                        .IsUnique();

                    // Non-unique index backing the one-to-many link from SimLibrary, so many sims
                    // can share one library.
                    b.HasIndex("SimLibraryId");

                    b.ToTable("PokerSims", (string)null);
                });

            // Maps PostflopSimInfos, which hang off a PokerSim through the nullable PokerSimId.
            // Its columns largely repeat those of PreflopSimInfo, but the two are stored in
            // separate tables.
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

                    // Nullable, so a postflop info row may belong to no sim. Such a row is
                    // untouched by any sim's cascade delete.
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

            // This table has no foreign key column. The link is held by PokerSim.PreflopSimInfoId,
            // which makes PreflopSimInfo the principal of that one-to-one relationship.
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

            // Top of the sim hierarchy. Deleting a library cascades to its PokerSims and, through
            // them, to their PostflopSimInfos.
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

                    // HeroPosition is a nullable int, and ImageUrl is the one string here without
                    // IsRequired. Both may be NULL.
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

            // Its betting configurations have no table of their own. Further down they are mapped
            // as an owned collection, stored as JSON inside this table's BettingConfigurations
            // column.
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

            // Maps DrillConfigs. PokerSimId, SimLibraryId and RecalcConfigurationId are plain
            // columns with no relationship declared. The database neither checks that the
            // referenced rows exist nor removes drill configurations when those rows are deleted.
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

                    // LastPlayedOn is nullable, unlike CreatedOn and UpdatedOn, which are always
                    // written.
                    b.Property<DateTime?>("LastPlayedOn")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    // PreflopHands is a JSON array in a single required TEXT column. It cannot be
                    // NULL, but it may be an empty array.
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

            // Calling Entity again with the same name adds to the existing configuration rather
            // than replacing it. This second pass declares the relationships and owned types.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
                {
                    // A required one-to-many link: every decision must belong to a history, and
                    // deleting a history deletes its decisions in the database. The null
                    // navigation name means a decision has no reference back to its history; only
                    // the history's Decisions collection exists.
                    b.HasOne("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", null)
                        .WithMany("Decisions")
                        .HasForeignKey("DrillHandHistoryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    // One-to-one with PreflopSimInfo as the principal and the foreign key on
                    // PokerSim. Deleting a PreflopSimInfo deletes the sim pointing at it, and that
                    // delete cascades on to the sim's PostflopSimInfos.
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                        .WithOne()
                        .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The relationship is optional because SimLibraryId is nullable. Cascade still
                    // deletes a library's sims when the library itself is deleted.
                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany("PokerSims")
                        .HasForeignKey("SimLibraryId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("PreflopSimInfo");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    // Deleting a sim deletes the PostflopSimInfos that reference it. Rows whose
                    // PokerSimId is NULL are not affected.
                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany("PostflopSimInfos")
                        .HasForeignKey("PokerSimId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    // OwnsMany with ToJson stores the whole list as one JSON array in
                    // RecalcConfigurations.BettingConfigurations. The items have no table of their
                    // own and are loaded and saved only together with their owner.
                    b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                        {
                            b1.Property<Guid>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            // Items in an owned JSON collection have no key of their own. EF
                            // synthesizes an ordinal, the item's position in the array, and
                            // combines it with the owner id to form the key declared below. The
                            // ordinal is not a property of the item class.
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

                            // Id and CreatedOn are ordinary JSON fields of each item, not its key.
                            // Nothing in the schema makes them unique across items.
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

                            // Name is the only string property of the item without IsRequired, so
                            // it may be null in the JSON. Every size list must be present, even if
                            // empty.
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

                            // The composite key is the owner id plus the array position.
                            // Reordering the list therefore changes which key each item has.
                            b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                            b1.ToTable("RecalcConfigurations");

                            // Maps the owned collection to a single JSON column named
                            // BettingConfigurations in the owner's table.
                            b1.ToJson("BettingConfigurations");

                            b1.WithOwner()
                                .HasForeignKey("RecalcConfigurationId");
                        });

                    b.Navigation("BettingConfigurations");
                });

            modelBuilder.Entity("Belrirel.Ui.Data.Models.Drills.DrillConfiguration", b =>
                {
                    // OwnsOne with ToJson stores the solver options as one JSON object in
                    // DrillConfigs.SolverOptions, keyed by the owning drill configuration's Id.
                    // The RecalcConfigurationId inside it is only a JSON value, not a foreign key.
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

                            // Both executable paths are optional strings and may be null in the
                            // stored JSON.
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

                    // FlopFilter is stored the same way as SolverOptions: one JSON object in a
                    // DrillConfigs column of the same name, keyed by the owner's Id.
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

                            // LowCard, MidCard, TopCard and Name are required inside the JSON
                            // object, so each must be a non-null string when saved.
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

                            b1.ToJson("FlopFilter");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    // Both JSON navigations are marked required. EF treats a drill configuration
                    // that lacks FlopFilter or SolverOptions as an error instead of storing a NULL
                    // column.
                    b.Navigation("FlopFilter")
                        .IsRequired();

                    b.Navigation("SolverOptions")
                        .IsRequired();
                });

            // These closing passes register the collection navigations Decisions, PostflopSimInfos
            // and PokerSims on the principal side of the relationships declared above.
            modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", b =>
                {
                    b.Navigation("Decisions");
                });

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
