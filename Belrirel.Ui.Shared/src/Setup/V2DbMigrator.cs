/*
 * Copies drill configurations from the old v2 database into the local database. Each old row is
 * loaded with its flop filter, converted to the core model and then mapped to the local entity.
 * Rows whose Id already exists locally are skipped, so running the migration again adds only the
 * missing rows. All additions are saved in one SaveChangesAsync at the end.
 */
using Belrirel.Core.Drills;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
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
        // Include loads each configuration's flop filter, which the mapping copies field by field,
        // and AsNoTracking leaves the old context tracking nothing.
        var oldDrillConfigs = await oldDbContext.DrillConfigurations.Include(x => x.FlopFilter).AsNoTracking().ToListAsync(ct);

        foreach (var oldDrillConfig in oldDrillConfigs)
        {
            // Each check queries the database, so rows saved by an earlier run are skipped.
            if (newDbContext.DrillConfigs.Any(x => x.Id == oldDrillConfig.Id))
            {
                continue;
            }

            // During the mapping a null SolverOptions becomes a new default instance, and the
            // single sim id becomes a one-element list.
            var newModel = ToLocalConfiguration(oldDrillConfig.ToNewModel());
            await newDbContext.DrillConfigs.AddAsync(newModel, ct);
        }

        // No rows are written before this single save, so a cancellation or failure in the loop
        // leaves the local table unchanged.
        await newDbContext.SaveChangesAsync(ct);
    }

    /// <summary>
    /// The v2 converter yields the core drill model, with one sim and a core flop filter; the
    /// local table stores a list of sims and the drills' own flop filter options.
    /// </summary>
    private static DrillConfiguration ToLocalConfiguration(Belrirel.Core.Drills.Models.DrillConfiguration old) => new()
    {
        Id = old.Id,
        CreatedOn = old.CreatedOn,
        UpdatedOn = old.UpdatedOn,
        LastPlayedOn = old.LastPlayedOn,
        Name = old.Name,
        PreflopOrPostflop = old.PreflopOrPostflop,
        SimStorageLocation = old.SimStorageLocation,
        SimLibraryId = old.SimLibraryId,
        PokerSimIds = [old.PokerSimId],
        ForcedNodeId = old.ForcedNodeId,
        HeroPosition = old.HeroPosition,
        VillainPosition = old.VillainPosition,
        EndPoint = old.EndPoint,
        RecalcConfigurationId = old.RecalcConfigurationId,
        IsForcingRecalcTurns = old.IsForcingRecalcTurns,
        IsForcingRecalcRivers = old.IsForcingRecalcRivers,
        SolverOptions = old.SolverOptions ?? new(),
        PreflopHands = old.PreflopHands,
        FlopFilter = new FlopFilterOptions
        {
            Name = old.FlopFilter.Name,
            TopCard = old.FlopFilter.TopCard,
            MidCard = old.FlopFilter.MidCard,
            LowCard = old.FlopFilter.LowCard,
            IncludeUnpaired = old.FlopFilter.IncludeUnpaired,
            IncludePaired = old.FlopFilter.IncludePaired,
            IncludeTrips = old.FlopFilter.IncludeTrips,
            IncludeRainbow = old.FlopFilter.IncludeRainbow,
            IncludeTwoTone = old.FlopFilter.IncludeTwoTone,
            IncludeMonotone = old.FlopFilter.IncludeMonotone,
            MaxTopMidDistance = old.FlopFilter.MaxTopMidDistance,
            MaxMidLowDistance = old.FlopFilter.MaxMidLowDistance,
        },
    };
}
