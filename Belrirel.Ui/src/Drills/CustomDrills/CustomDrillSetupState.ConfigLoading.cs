/*
 * Loads a saved drill configuration into the setup controls. It picks the stack sim, checks that
 * the pack still offers the saved starting street, copies the selections, then runs the setup
 * cascade with every change flag set. IsLoadingConfig stays true for the whole load, so
 * property-change handlers only gather pending changes instead of starting passes, and the finally
 * block clears it even when the load fails. A call made while a load or setup pass is already
 * running does nothing.
 */
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillSetupState
{
    /// <summary>
    /// Updates the setup controls to match the drill configuration
    /// </summary>
    /// <param name="config">The drill configuration</param>
    /// <returns>Any possible errors</returns>
    private async Task<Result<ApiError>> InitializeDrillConfigAsync(DrillConfiguration config)
    {
        // Prevent concurrent initializations to prevent state corruption
        if (IsLoadingConfig || _isUpdatingSetup)
        {
            // Returns success rather than an error, so the caller cannot tell a skipped load from
            // a completed one.
            return Result<ApiError>.Success();
        }

        try
        {
            IsLoadingConfig = true;

            var configPokerSimId = config.PokerSimIds.FirstOrDefault();
            // With no saved id, FirstOrDefault yields Guid.Empty and the first sim, the largest
            // stack, is used; a saved id not in the list leaves null.
            SelectedPokerSim = configPokerSimId == Guid.Empty
                ? PokerSims.First()
                : PokerSims.FirstOrDefault(s => s.Id == configPokerSimId);
            if (SelectedPokerSim is null)
            {
                return new ApiError(ApiErrorKind.BadRequest, "Poker Sim ID not found.");
            }

            // The pack may have changed since the configuration was saved (a re-download might
            // no longer carry postflop lines); don't seat an option the picker doesn't offer.
            UpdateStartingStreet();
            if (!StartingStreetSelection.Options.Any(option => option.Equals(config.PreflopOrPostflop)))
            {
                return new ApiError(
                    ApiErrorKind.BadRequest,
                    $"This drill starts {config.PreflopOrPostflop.ToString().ToLowerInvariant()}, " +
                    $"which the selected pack no longer offers.");
            }

            SelectedStartingStreet = config.PreflopOrPostflop;
            // Must follow the sim pick, because named postflop lines are looked up in that sim's
            // postflop infos.
            SelectedStartingAction = DetermineStartingActionFromConfig(config);
            SelectedHeroPosition = HeroPositionSelection.Options.FirstOrDefault(x => x.HasValue && x.Value == config.HeroPosition);
            SelectedVillainPosition = VillainPositionSelection.Options.FirstOrDefault(x => x.HasValue && x.Value == config.VillainPosition);
            SelectedDrillEndpoint = config.EndPoint;
            // A null or empty hand list means all hands, in combo-group order, copied into a new
            // collection.
            SelectedHands = config.PreflopHands is {Count: > 0} ? [.. config.PreflopHands] : [.. PokerHelper.ComboGroupOrder];
            FlopFilter = config.FlopFilter;

            // With all bits set, every threshold test in ApplySetupChangesAsync passes; the forced
            // node id is replayed only on the first round.
            var cascadeResult = await RunCascadeToFixedPointAsync(
                SetupChanges.All, config.ForcedNodeId, CancellationToken.None);
            if (cascadeResult.IsError)
            {
                return cascadeResult;
            }
        }
        finally
        {
            IsLoadingConfig = false;
        }

        return Result<ApiError>.Success();
    }

    private DrillConfiguration CreateDefaultDrillConfiguration()
    {
        // The root id "r:0" maps back to the "Any" starting action, and null positions match no
        // option, leaving hero and villain unselected.
        return new()
        {
            PreflopOrPostflop = PreflopOrPostflop.Preflop,
            SimLibraryId = _simLibrary.Id,
            ForcedNodeId = "r:0",
            HeroPosition = null,
            VillainPosition = null,
            EndPoint = DrillEndPoint.StreetEnd,
            RecalcConfigurationId = null,
            IsForcingRecalcTurns = false,
            IsForcingRecalcRivers = false,
            SolverOptions = new BelrirelSolverOptions {FeatureContext = BelrirelFeature.CustomDrills}
        };
    }
}
