/*
 * Defines the Entity Framework Core context for the local database, which exposes sets for sim
 * libraries, poker sims with their preflop and postflop info, drill and recalc configurations, and
 * drill hand histories, decisions and user stats. Table names, keys and relationships come from
 * separate type configuration classes applied in OnModelCreating, not from attributes on this
 * class.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data.Entities;
using Belrirel.Ui.Data.Models.Drills;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Data
{
    /// <summary>
    /// The options go straight to DbContext, so the caller picks the provider and connection; the
    /// design-time factory supplies SQLite on local.db.
    /// </summary>
    public class LocalDbContext(DbContextOptions options) : DbContext(options)
    {
        public DbSet<SimLibrary> SimLibraries { get; set; }
        public DbSet<PokerSim> PokerSims { get; set; }
        public DbSet<PreflopSimInfo>  PreflopSimInfos { get; set; }
        public DbSet<PostflopSimInfo> PostflopSimInfos { get; set; }

        public DbSet<DrillConfiguration> DrillConfigs { get; set; }
        public DbSet<RecalcConfiguration> RecalcConfigurations { get; set; }

        public DbSet<DrillHandHistory> DrillHandHistories { get; set; }
        public DbSet<DrillHandDecision> DrillHandDecisions { get; set; }
        public DbSet<DrillUserStats> DrillUserStats { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base call runs first, then each configuration is applied in turn to the same
            // builder; a set with no matching ApplyConfiguration line is mapped by EF conventions
            // alone.
            base.OnModelCreating(modelBuilder);

            modelBuilder.ApplyConfiguration(new SimLibraryTypeConfiguration());
            modelBuilder.ApplyConfiguration(new PokerSimTypeConfiguration());
            modelBuilder.ApplyConfiguration(new PreflopSimInfoTypeConfiguration());
            modelBuilder.ApplyConfiguration(new PostflopSimInfoTypeConfiguration());

            modelBuilder.ApplyConfiguration(new DrillConfigsTypeConfiguration());
            modelBuilder.ApplyConfiguration(new RecalcConfigurationTypeConfiguration());

            modelBuilder.ApplyConfiguration(new DrillHandHistoryTypeConfiguration());
            modelBuilder.ApplyConfiguration(new DrillHandDecisionTypeConfiguration());
            modelBuilder.ApplyConfiguration(new DrillUserStatsTypeConfiguration());
        }
    }
}
