/*
 * Defines the Entity Framework Core context for the sim library, sim pack, configuration and drill
 * history tables. Every save, sync or async, first stamps the timestamps of tracked ITrackable
 * entities and then hands off to the base save. At model creation, each list-valued property is
 * mapped to a single column through a converter and comparer pair. By convention, every enum
 * property is stored as its member name rather than its number.
 */
using Belrirel.Core.Data.ValueComparers;
using Belrirel.Core.Data.ValueConverters;
using Belrirel.Core.Models;
using Belrirel.Core.Models.Drill;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Belrirel.Core.Data;

/// <summary>
/// Initial table definitions and conversions are created with:
///     dotnet ef migrations add InitialTableDefinition
/// To update the database according to the current EF table definitions use:
///     dotnet ef database update
/// To update the database according to specific EF table definitions use (use the EF migration name):
///     dotnet ef database update InitialTableDefinition
/// To revert database to a specific EF table definition use:
///     Remove-Migration
/// </summary>
public class BelrirelDbContext : DbContext
{
    /// <summary>
    /// The caller's options choose the database provider and connection, as the design-time factory
    /// does with SQLite; OnConfiguring adds none.
    /// </summary>
    public BelrirelDbContext(DbContextOptions options) : base(options)
    {
    }

    public DbSet<SimPackLibrary> SimPackLibraries { get; set; }
    
    public DbSet<FavoriteSimPackLibrary> FavoriteSims { get; set; }

    public DbSet<SimPack> SimPacks { get; set; }

    public DbSet<PreflopSimInfo> PreflopSimInfos { get; set; }

    public DbSet<PostflopSimInfo> PostflopSimInfos { get; set; }
    
    public DbSet<RecalcConfiguration> RecalcConfiguartions { get; set; }
    
    public DbSet<UpiBettingConfiguration> UpiBettingConfigurations { get; set; } 

    public DbSet<DrillConfiguration> DrillConfigurations { get; set; }

    public DbSet<FlopFilterConfig> FlopFilterConfigs { get; set; }

    public DbSet<DrillSessionHistory> DrillSessionHistories { get; set; }
    
    public DbSet<DrillHandActionHistory> DrillHandActionHistories { get; set; }

    public DbSet<DrillHandHistory> DrillHandHistories { get; set; }

    /// <summary>
    /// The stamping runs before the base save, so the new CreatedOn and UpdatedOn values are
    /// written in the same database call as the rest of the change.
    /// </summary>
    public override int SaveChanges()
    {
        UpdateTimestampss();

        return base.SaveChanges();
    }

    /// <summary>
    /// This must stamp just like SaveChanges; otherwise entities saved on the async path would keep
    /// whatever timestamps they already had.
    /// </summary>
    public override Task<int> SaveChangesAsync(CancellationToken cancellationToken = new())
    {
        UpdateTimestampss();

        return base.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Only Added or Modified ITrackable entries are touched, and Deleted or Unchanged ones are
    /// skipped. An added entity gets both CreatedOn and UpdatedOn. A modified one gets only
    /// UpdatedOn, so its loaded CreatedOn survives. The two UtcNow reads can differ by a few ticks
    /// on a new entity.
    /// </summary>
    private void UpdateTimestampss()
    {
        foreach (var entry in ChangeTracker.Entries().Where(
                     x => x.Entity is ITrackable && (EntityState.Added == x.State || EntityState.Modified == x.State)))
        {
            if (entry.State == EntityState.Added)
                ((ITrackable)entry.Entity).CreatedOn = DateTime.UtcNow;

            ((ITrackable)entry.Entity).UpdatedOn = DateTime.UtcNow;
        }
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        SetupConversions(builder);
    }

    /// <summary>
    /// Each list is stored in one column. The converter turns the list into that column value and
    /// back. The comparer lets change tracking notice edits made inside the same list instance,
    /// such as adding one bet size, which a reference check would miss.
    /// </summary>
    private static void SetupConversions(ModelBuilder builder)
    {
        builder.Entity<PreflopSimInfo>()
            .Property(x => x.StartingStacksInBb)
            .HasConversion<ListFloatConverter, ListFloatComparer>();

        builder.Entity<PostflopSimInfo>()
            .Property(x => x.StartingStacksInBb)
            .HasConversion<ListFloatConverter, ListFloatComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpFlopBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpFlopRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpTurnBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpTurnRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpRiverBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.IpRiverRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopFlopBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopFlopRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopTurnBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopTurnRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopTurnDonkSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopRiverBetSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopRiverRaiseSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<UpiBettingConfiguration>()
            .Property(x => x.OopRiverDonkSizes)
            .HasConversion<ListStringConverter, ListStringComparer>();

        // The actions, their EVs, their frequencies and the board are stored in four separate
        // columns, each converted on its own.
        builder.Entity<DrillHandActionHistory>()
            .Property(x => x.AvailableActions)
            .HasConversion<ListStringConverter, ListStringComparer>();
        
        builder.Entity<DrillHandActionHistory>()
            .Property(x => x.AvailableActionEvs)
            .HasConversion<ListFloatConverter, ListFloatComparer>();
        
        builder.Entity<DrillHandActionHistory>()
            .Property(x => x.AvailableActionFreqs)
            .HasConversion<ListFloatConverter, ListFloatComparer>();
        
        builder.Entity<DrillHandActionHistory>()
            .Property(x => x.Board)
            .HasConversion<ListStringConverter, ListStringComparer>();
    }

    /// <summary>
    /// For example, DrillType.QuickPlay is stored as "QuickPlay" rather than 1. Renaming a member
    /// therefore stops existing rows from reading back, while renumbering has no effect.
    /// </summary>
    protected override void ConfigureConventions(
        ModelConfigurationBuilder configurationBuilder)
    {
        configurationBuilder.Properties<Enum>().HaveConversion<string>();
    }

    /// <summary>
    /// This only calls the base method, so nothing is configured here; the provider must come from
    /// the options passed to the constructor.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
    }
}
