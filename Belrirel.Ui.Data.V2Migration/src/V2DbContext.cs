/*
 * Gives EF Core access to the older schema, with one set per table. Every enum column is read and
 * written as its member name. The context also configures the two ways sim infos attach to a pack.
 */
using System.Reflection;
using Belrirel.Ui.Data.V2Migration.Entities;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Data.V2Migration;

public class V2DbContext : DbContext
{
    public V2DbContext(DbContextOptions options) : base(options)
    {
    }
    
    public DbSet<V2SimPackLibrary> SimPackLibraries { get; set; }
    public DbSet<V2SimPack> SimPacks { get; set; }
    public DbSet<V2PreflopSimInfo> PreflopSimInfos { get; set; }
    public DbSet<V2PostflopSimInfo> PostflopSimInfos { get; set; }
    public DbSet<V2DrillConfiguration> DrillConfigurations { get; set; }
    /// <summary>
    /// The table name comes from the [Table] attribute on the entity, not from this property's
    /// name.
    /// </summary>
    public DbSet<V2RecalcConfiguration> RecalcConfigs { get; set; }
    public DbSet<V2UpiBettingConfiguration> UpiBettingConfigurations { get; set; }
    public DbSet<V2FlopFilterConfig> FlopFilterConfigs { get; set; }

    /// <summary>
    /// Adds nothing; the provider and connection come from the options passed to the constructor.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        
        // Save all enums as a string instead of an integer in the database
        foreach (var entityType in modelBuilder.Model.GetEntityTypes())
        {
            foreach (var property in entityType.GetProperties())
            {
                // The underlying-type check also catches nullable enums such as a drill's
                // VillainPosition, so they are stored as names too.
                if (property.ClrType.IsEnum || (Nullable.GetUnderlyingType(property.ClrType)?.IsEnum ?? false))
                {
                    modelBuilder.Entity(entityType.ClrType)
                        .Property(property.Name)
                        .HasConversion<string>();
                }
            }
        }
        
        // Configure Preflop 1-to-1 relationship
        modelBuilder.Entity<V2PreflopSimInfo>()
            .HasOne(p => p.SimPack)
            .WithOne(s => s.PreflopSimInfo)
            .HasForeignKey<V2PreflopSimInfo>(p => p.SimPackId);

        // Configure Postflop 1-to-Many relationship
        modelBuilder.Entity<V2PostflopSimInfo>()
            .HasOne(p => p.SimPack)
            .WithMany(s => s.PostflopSimInfos)
            .HasForeignKey(p => p.SimPackId);
    }
}
