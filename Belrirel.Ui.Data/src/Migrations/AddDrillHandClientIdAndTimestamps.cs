/*
 * Applies one schema step to the local SQLite database: Up adds three nullable columns to
 * DrillHandHistories and creates a key/value SyncState table, and Down removes the same four
 * objects. BuildTargetModel describes the whole entity model as it stands once Up has run. EF Core
 * uses that model as this migration's target when it compares models. The DbContext attribute ties
 * the migration to LocalDbContext, and the Migration attribute's identifier fixes its place in the
 * applied-migrations order.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(LocalDbContext))]
[Migration("20260902161913_AddDrillHandClientIdAndTimestamps")]
public class AddDrillHandClientIdAndTimestamps : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Every new column is nullable, so rows already in DrillHandHistories get NULL and no
        // default value is needed. SQLite has no Guid type, so the value is stored as TEXT.
        migrationBuilder.AddColumn<Guid>(
            name: "ClientHandId",
            table: "DrillHandHistories",
            type: "TEXT",
            nullable: true);

        // Existing hand rows have no recorded creation time, so CreatedOn stays NULL for them.
        // Only rows written after this migration can carry a value. DateTime is stored as TEXT
        // because SQLite has no date type.
        migrationBuilder.AddColumn<DateTime>(
            name: "CreatedOn",
            table: "DrillHandHistories",
            type: "TEXT",
            nullable: true);

        // UpdatedOn follows the same rule as CreatedOn: it is NULL for old rows and stored as
        // TEXT.
        migrationBuilder.AddColumn<DateTime>(
            name: "UpdatedOn",
            table: "DrillHandHistories",
            type: "TEXT",
            nullable: true);

        // SyncState is a plain string key/value store. The Sqlite annotations declare the primary
        // key inline on the Key column, which is why the constraints lambda is empty. Value may be
        // NULL, so a key can exist without a value.
        migrationBuilder.CreateTable(
            name: "SyncState",
            columns: table => new
            {
                Key = table.Column<string>(type: "TEXT", nullable: false)
                    .Annotation("Sqlite:InlinePrimaryKey", true)
                    .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SyncState"),
                Value = table.Column<string>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
            });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down undoes Up in reverse order. The standalone table goes first, then the columns it
        // did not depend on.
        migrationBuilder.DropTable(
            name: "SyncState");

        // Dropping a column discards its data, so a downgrade loses every stored ClientHandId,
        // CreatedOn and UpdatedOn value. For SQLite, EF Core may carry out a column drop by
        // rebuilding the table.
        migrationBuilder.DropColumn(
            name: "ClientHandId",
            table: "DrillHandHistories");

        migrationBuilder.DropColumn(
            name: "CreatedOn",
            table: "DrillHandHistories");

        migrationBuilder.DropColumn(
            name: "UpdatedOn",
            table: "DrillHandHistories");
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        #pragma warning disable 612, 618
        // The annotations and entities below must match the model the context builds after this
        // migration. If they drift, the next model comparison can produce spurious changes.
        modelBuilder
            .HasAnnotation("ProductVersion", "10.0.9");

        // DrillHandDecision stores decimals as TEXT, because SQLite has no decimal type and text
        // keeps the exact value. Float properties map to REAL, and int and bool properties map to
        // INTEGER.
        modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
            {
                // ValueGeneratedOnAdd on a Guid key means EF Core creates the Id when the entity
                // is added, if none is set.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("TEXT");

                b.Property<decimal>("Accuracy")
                    .HasColumnType("TEXT");

                b.Property<int>("ActionRating")
                    .HasColumnType("INTEGER");

                b.Property<string>("BoardSnapshot")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<int>("DecisionOrder")
                    .HasColumnType("INTEGER");

                b.Property<Guid>("DrillHandHistoryId")
                    .HasColumnType("TEXT");

                b.Property<decimal>("EvDiffBb")
                    .HasColumnType("TEXT");

                b.Property<string>("HeroAction")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<bool>("IsFirstAttempt")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsIncorrect")
                    .HasColumnType("INTEGER");

                b.Property<string>("NodeId")
                    .IsRequired()
                    .HasColumnType("TEXT");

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

                // The index on the foreign key serves lookups of all decisions that belong to one
                // hand history.
                b.HasIndex("DrillHandHistoryId");

                // The schema argument is null because SQLite has no schemas.
                b.ToTable("DrillHandDecisions", (string)null);
            });

        // DrillHandHistory now includes the three nullable properties that Up adds as columns.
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

                // Guid? matches the nullable ClientHandId column added in Up. Without the question
                // mark, the model and the table would disagree about NULL.
                b.Property<Guid?>("ClientHandId")
                    .HasColumnType("TEXT");

                b.Property<DateTime?>("CreatedOn")
                    .HasColumnType("TEXT");

                b.Property<int>("DrillType")
                    .HasColumnType("INTEGER");

                b.Property<string>("EndingNodeId")
                    .IsRequired()
                    .HasColumnType("TEXT");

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

                b.Property<Guid>("PokerSimId")
                    .HasColumnType("TEXT");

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

                b.Property<DateTime?>("UpdatedOn")
                    .HasColumnType("TEXT");

                // VillainCards has no IsRequired, so it may be NULL, whereas HeroCards must always
                // hold a value.
                b.Property<string>("VillainCards")
                    .HasColumnType("TEXT");

                b.HasKey("Id");

                // The indexes on IsSynced and PlayedAt support filtering by sync status and
                // ordering or ranging by play time.
                b.HasIndex("IsSynced");

                b.HasIndex("PlayedAt");

                b.ToTable("DrillHandHistories", (string)null);
            });

        // DrillUserStats has no index beyond its primary key.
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

        // Unlike DrillHandHistory, DrillConfiguration has non-nullable CreatedOn and UpdatedOn, so
        // every configuration row must carry both timestamps.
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

                b.Property<bool>("IsSynced")
                    .HasColumnType("INTEGER");

                b.Property<DateTime?>("LastPlayedOn")
                    .HasColumnType("TEXT");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // A primitive collection is kept in a single TEXT column that EF Core fills with a
                // JSON array, so individual ids cannot be indexed or joined on. IsRequired means
                // the column may not be NULL; an empty list is still allowed.
                b.PrimitiveCollection<string>("PokerSimIds")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.PrimitiveCollection<string>("PreflopHands")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<int>("PreflopOrPostflop")
                    .HasColumnType("INTEGER");

                b.Property<Guid?>("RecalcConfigurationId")
                    .HasColumnType("TEXT");

                b.Property<Guid?>("ServerConfigId")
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

                // IsSynced is indexed here as well, so unsynced configurations can be found
                // without a full scan.
                b.HasIndex("IsSynced");

                b.ToTable("DrillConfigs", (string)null);
            });

        // LocalSyncState is the entity for the SyncState table created in Up. Its string Key has
        // no value generation, so the caller must supply every key.
        modelBuilder.Entity("Belrirel.Ui.Data.Models.LocalSyncState", b =>
            {
                b.Property<string>("Key")
                    .HasColumnType("TEXT");

                b.Property<string>("Value")
                    .HasColumnType("TEXT");

                b.HasKey("Key");

                b.ToTable("SyncState", (string)null);
            });

        // Each decision must belong to a hand history, because the foreign key is required.
        // Deleting a history cascades to its decisions. The null navigation argument means a
        // decision has no reference back to its history.
        modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandDecision", b =>
            {
                b.HasOne("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", null)
                    .WithMany("Decisions")
                    .HasForeignKey("DrillHandHistoryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

        modelBuilder.Entity("Belrirel.Ui.Data.Models.Drills.DrillConfiguration", b =>
            {
                // FlopFilter is an owned type written as a JSON document into one FlopFilter TEXT
                // column of DrillConfigs, not into a separate table. Its properties are therefore
                // not queryable as ordinary columns.
                b.OwnsOne("Belrirel.Core.Drills.FlopFilterOptions", "FlopFilter", b1 =>
                    {
                        // DrillConfigurationId is the owner's key and links the JSON value to its
                        // configuration row; it is not a field the filter sets itself.
                        b1.Property<Guid>("DrillConfigurationId");

                        b1.Property<bool>("IncludeMonotone");

                        b1.Property<bool>("IncludePaired");

                        b1.Property<bool>("IncludeRainbow");

                        b1.Property<bool>("IncludeTrips");

                        b1.Property<bool>("IncludeTwoTone");

                        b1.Property<bool>("IncludeUnpaired");

                        // LowCard, MidCard, TopCard and Name are required inside the JSON
                        // document, so a filter with any of them null cannot be saved.
                        b1.Property<string>("LowCard")
                            .IsRequired();

                        b1.Property<int>("MaxMidLowDistance");

                        b1.Property<int>("MaxTopMidDistance");

                        b1.Property<string>("MidCard")
                            .IsRequired();

                        b1.Property<string>("Name")
                            .IsRequired();

                        b1.Property<string>("TopCard")
                            .IsRequired();

                        // The owned type's key is the owner's key, so each configuration holds
                        // exactly one filter.
                        b1.HasKey("DrillConfigurationId");

                        b1.ToTable("DrillConfigs");

                        b1.ToJson("FlopFilter")
                            .HasColumnType("TEXT");

                        b1.WithOwner()
                            .HasForeignKey("DrillConfigurationId");
                    });

                // A required navigation means a configuration must have a FlopFilter when it is
                // saved.
                b.Navigation("FlopFilter")
                    .IsRequired();
            });

        modelBuilder.Entity("Belrirel.Api.Contracts.Drills.Models.DrillHandHistory", b =>
            {
                // Decisions is the collection side of the cascade relationship declared above.
                b.Navigation("Decisions");
            });
        #pragma warning restore 612, 618
    }
}
