/*
 * Defines the EF Core context for the local database. It holds four drill tables, whose mappings
 * come from separate type-configuration classes, and a key/value SyncState table that is mapped
 * inline.
 */
using Belrirel.Ui.Data.Entities;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Data.Models.Drills;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Data;

public class LocalDbContext(DbContextOptions options) : DbContext(options)
{
    /// <summary>
    /// The null! initializers only silence nullable warnings, because EF Core assigns DbSet
    /// properties when the context is constructed.
    /// </summary>
    public DbSet<DrillConfiguration> DrillConfigs { get; set; } = null!;
    public DbSet<DrillHandHistory> DrillHandHistories { get; set; } = null!;
    public DbSet<DrillHandDecision> DrillHandDecisions { get; set; } = null!;
    public DbSet<DrillUserStats> DrillUserStats { get; set; } = null!;

    /// <summary>Sync resume cursors and other key/value sync state.</summary>
    public DbSet<LocalSyncState> SyncState { get; set; } = null!;

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        modelBuilder.ApplyConfiguration(new DrillConfigsTypeConfiguration());
        modelBuilder.ApplyConfiguration(new DrillHandHistoryTypeConfiguration());
        modelBuilder.ApplyConfiguration(new DrillHandDecisionTypeConfiguration());
        modelBuilder.ApplyConfiguration(new DrillUserStatsTypeConfiguration());

        // LocalSyncState has no configuration class. Each row is looked up by its string Key.
        modelBuilder.Entity<LocalSyncState>(b =>
        {
            b.ToTable("SyncState");
            b.HasKey(s => s.Key);    // single column, so this is also the PK constraint — no separate HasIndex
        });
    }
}
