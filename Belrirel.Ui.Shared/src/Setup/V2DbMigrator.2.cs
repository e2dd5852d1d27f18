/*
 * Copies V2 data into the local database in three steps run one after another: sim libraries,
 * drill configs, then recalc configs. Each step reads every matching V2 row without tracking,
 * skips rows whose Id already exists locally, converts the rest with ToNewModel and saves once at
 * the end. Each step saves on its own, so a failure in a later step leaves earlier steps' rows
 * saved, and a rerun adds only what is still missing.
 */
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Data.V2Migration.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Shared.Setup
{
    /// <summary>
    /// Migrates V2 entities into the local database.
    /// </summary>
    public static class V2DbMigrator
    {
        /// <summary>
        /// If cancellation ends a step before its SaveChangesAsync, that step's added rows stay
        /// unsaved.
        /// </summary>
        public static async Task Migrate(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
        {
            await MigrateSimLibraries(oldDbContext, newDbContext, ct);

            await MigrateDrills(oldDbContext, newDbContext, ct);

            await MigrateRecalcConfigs(oldDbContext, newDbContext, ct);
        }

        /// <summary>
        /// Migrates V2 Sim Pack data to the local schema.
        /// </summary>
        private static async Task MigrateSimLibraries(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
        {
            // Only libraries whose Author is "Local" are read. SimPacks is included twice so the
            // query can branch to both PostflopSimInfos and PreflopSimInfo, which ToNewModel then
            // receives.
            var oldLibraries = await oldDbContext.SimPackLibraries
                .Where(x => x.Author == "Local")
                .Include(x => x.SimPacks)
                .ThenInclude(x => x.PostflopSimInfos)
                .Include(x => x.SimPacks)
                .ThenInclude(x => x.PreflopSimInfo)
                .AsNoTracking()
                .ToListAsync(ct);

            foreach (var oldLibrary in oldLibraries)
            {
                // The Id check queries the local database for each library, so a library saved by
                // an earlier run is not added again.
                if (newDbContext.SimLibraries.Any(x => x.Id == oldLibrary.Id)){
                    continue;
                }

                var newLibrary = oldLibrary.ToNewModel();

                await newDbContext.SimLibraries.AddAsync(newLibrary, ct);
            }

            await newDbContext.SaveChangesAsync(ct);
        }

        /// <summary>
        /// Migrates V2 Drill Config data to the local schema.
        /// </summary>
        private static async Task MigrateDrills(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
        {
            var oldDrillConfigs = await oldDbContext.DrillConfigurations.AsNoTracking().ToListAsync(ct);

            foreach (var oldDrillConfig in oldDrillConfigs)
            {
                if (newDbContext.DrillConfigs.Any(x => x.Id == oldDrillConfig.Id)) {
                    continue;
                }

                var newConfig = oldDrillConfig.ToNewModel();

                await newDbContext.DrillConfigs.AddAsync(newConfig, ct);
            }

            await newDbContext.SaveChangesAsync(ct);
        }

        private static async Task MigrateRecalcConfigs(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
        {
            var oldRecalcConfigs = await oldDbContext.RecalcConfigs.AsNoTracking().ToListAsync(ct);

            foreach (var oldRecalcConfig in oldRecalcConfigs)
            {
                if (newDbContext.RecalcConfigurations.Any(x => x.Id == oldRecalcConfig.Id)) {
                    continue;
                }
                var newConfig = oldRecalcConfig.ToNewModel();
                await newDbContext.RecalcConfigurations.AddAsync(newConfig, ct);
            }
            await newDbContext.SaveChangesAsync(ct);
        }
    }
}
