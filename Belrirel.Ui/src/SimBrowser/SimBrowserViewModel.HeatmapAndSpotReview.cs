/*
 * Builds equity or EV heatmaps for one player at a solver node and moves spot review to its target
 * node. The heatmap loader runs the solver on background threads, converts EV from chips to big
 * blinds, groups per-combo values by the player's range, and hands them to the range display. A
 * version counter drops results from any load that a newer one has replaced. Spot-review
 * navigation jumps along the full line, or stops at the spot node when a subscription is missing
 * and the line holds cards.
 */
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Sims;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Solving;
using Belrirel.Core.Sims;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Supabase;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    /// <summary>
    /// Ranks run from lowest to highest.
    /// </summary>
    private static readonly string[] AllRanks = ["2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K", "A"];
    private static readonly string[] AllSuits = ["c", "d", "h", "s"];
 
    private static readonly TimeSpan FlopSolveLandingTime = TimeSpan.FromSeconds(2.5);
    private static readonly TimeSpan FlopSolveFallbackDelay = TimeSpan.FromSeconds(3);
    private static readonly TimeSpan MinFlopSolveDelay = TimeSpan.FromSeconds(1);
    private static readonly TimeSpan MaxFlopSolveDelay = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan FlopSolveHiddenCheckDelay = TimeSpan.FromSeconds(1);
 
    private static readonly TimeSpan NavigationCheckDelay = TimeSpan.FromMilliseconds(100);

    private async Task LoadHeatmapAsync(AbsolutePosition playerPosition, string nodeId, bool isEquity)
    {
        // The version goes up before any await, so a later call makes this one stale and its
        // results are dropped at the checks below.
        var version = ++_equityHeatmapVersion;

        try
        {
            Dictionary<string, float> values;

            if (isEquity)
            {
                values = await Task.Run(() => _solver.GetPlayerEquityAtNode(playerPosition, nodeId, _cts.Token));
            }
            else
            {
                var bbInChips = _gameState.BbInChips;
                // EV is divided by the big blind, so a zero big blind stops the load and leaves
                // the display as it was.
                if (bbInChips == 0f)
                    return;

                var evPerCombo = await Task.Run(() => _solver.GetPlayerEvPerCombo(nodeId, playerPosition, _cts.Token));
                // For example, an EV of 150 chips with a 100-chip big blind becomes 1.5.
                values = new Dictionary<string, float>(evPerCombo.Count);
                foreach (var (combo, ev) in evPerCombo)
                    values[combo] = ev / bbInChips;
            }

            // The heatmap may have been closed or replaced while the solver ran.
            if (version != _equityHeatmapVersion || !ActiveHeatmap.HasValue)
                return;

            var range = await Task.Run(() => _solver.GetPlayerRangeAtNode(playerPosition, nodeId, _cts.Token));
            var grouped = AggregateToComboGroups(values, range);

            if (version != _equityHeatmapVersion || !ActiveHeatmap.HasValue)
                return;

            // Equity fills the first two slots and EV the last two, and the unused pair is null.
            RangeDisplay?.SetHeatmapData(
                isEquity ? grouped : null,
                isEquity ? values : null,
                isEquity ? null : grouped,
                isEquity ? null : values);
            RangeDisplay?.UpdateForPlayer(_gameState, playerPosition);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Cancellation through the token is ignored, and any other failure is only logged.
            _logger.LogWarning(ex, "Failed to calculate {Type} heatmap", isEquity ? "equity" : "EV");
        }
    }

    private async Task NavigateToSpotReviewNodeAsync()
    {
        if (!IsSpotReview)
            return;

        var targetNodeId = _spotReview.FullLineNodeId;
        // Without a subscription, any colon-separated part that matches the card pattern cuts the
        // target back to the spot node.
        if (!_userSessionManager.HasValidSubscription() && targetNodeId.Split(':').Any(PokerHelper.CARD_REGEX.IsMatch))
            targetNodeId = _spotNodeId;

        var skipped = await SkipToNode(targetNodeId, targetNodeId == _spotNodeId);
        if (targetNodeId == _spotNodeId)
            return;

        // Adding ":" keeps a sibling node whose id merely shares the spot id as a prefix from
        // counting as a match.
        var isAtSpot = CurrentNodeId == _spotNodeId || CurrentNodeId.StartsWith(_spotNodeId + ":");
        if (skipped || isAtSpot)
            await GoToNode(_spotNodeId, false, 0);
    }
}
