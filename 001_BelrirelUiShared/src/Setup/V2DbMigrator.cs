using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Shared.Setup;

public static class V2DbMigrator
{
    public static async Task Migrate(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
    {
        await MigrateDrills(oldDbContext, newDbContext, ct);
    }

    private static async Task MigrateDrills(V2DbContext oldDbContext, LocalDbContext newDbContext, CancellationToken ct)
    {
        var oldDrillConfigs = await oldDbContext.DrillConfigurations.AsNoTracking().ToListAsync(ct);

        foreach (var oldDrillConfig in oldDrillConfigs)
        {
            // Configs whose Id already exists in the new database are skipped, so rerunning the
            // migration adds no duplicates.
            if (newDbContext.DrillConfigs.Any(x => x.Id == oldDrillConfig.Id))
            {
                continue;
            }

            var newModel = oldDrillConfig.ToNewModel();
            await newDbContext.DrillConfigs.AddAsync(newModel, ct);
        }

        // A single save at the end, so nothing is written if any conversion or add throws first.
        await newDbContext.SaveChangesAsync(ct);
    }
}
