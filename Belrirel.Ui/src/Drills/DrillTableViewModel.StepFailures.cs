/*
 * Routes a failed drill step to a response and starts the drill session when the page is first
 * shown. HandleFailed branches first on the failure kind and then on whether the failure came from
 * replaying a saved hand. During replay it mostly logs with a replay snapshot and returns; a rate
 * limit shows an alert instead. In live play it shows a paywall, ends the hand, or asks the user
 * to retry or end. OnRoutePresented does one-time setup on first presentation and reopens the
 * summary whenever the session is reviewing a hand on mobile.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Solving;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    private abstract partial record AgentDecisionResult
    {
        /// <summary>
        /// The outcome case that carries the strategy option chosen for the decision.
        /// </summary>
        public sealed record Submitted(DrillStrategyOption Option) : AgentDecisionResult;

        public sealed partial record Timeout : AgentDecisionResult;

        public sealed record MisplayedAndSkipped : AgentDecisionResult;

        public sealed record Cancelled : AgentDecisionResult;
    }

    private async Task HandleFailed(DrillStep.Failed failed, bool isReplay)
    {
        if (isReplay)
        {
            // Set before the switch, so the flag is raised for every failure kind, including the
            // branches that return early.
            _replayFailed = true;
        }

        switch (failed.Kind)
        {
            case DrillFailureKind.Paywall:
            {
                if (isReplay)
                {
                    // In replay no paywall is shown; the failure is only logged with a snapshot
                    // taken at the failing node.
                    _logger.LogError(failed.Exception, "Paywall error during drill replay at {NodeId}. DrillReplaySnapshot={DrillReplaySnapshot}",
                        failed.State?.NodeId, SerializeReplaySnapshot(failed.State?.NodeId, null));
                    return;
                }

                // Leaderboard drills report their own paywall reason.
                var reason = IsLeaderboardDrill ? PaywallReason.LeaderboardDrills : PaywallReason.Drills;
                // The step's own API error wins; otherwise it is read from the exception if that
                // implements IHasApiError, and stays null if not.
                var apiError = failed.ApiError ?? (failed.Exception as IHasApiError)?.ApiError;
                var upgraded = await _paywallService.ShowPaywall(PaywallRequest.ForError(reason, apiError), default(CancellationToken));
                // The hand ends whether or not the user upgraded; only the recorded reason
                // differs.
                await EndHand(upgraded ? HandEndReason.PaywallUpgraded : HandEndReason.PaywallDismissed);
                return;
            }
            case DrillFailureKind.SimsNotFound:
            {
                if (isReplay)
                {
                    _logger.LogError(failed.Exception, "Sims-not-found during drill replay at {NodeId}. DrillReplaySnapshot={DrillReplaySnapshot}",
                        failed.State?.NodeId, SerializeReplaySnapshot(failed.State?.NodeId, null));
                    return;
                }

                await EndHand(HandEndReason.SimsNotFound);
                return;
            }
            case DrillFailureKind.RateLimited:
            {
                // Null when the exception is of another type. The log below then writes nulls for
                // the operation and sim id, and the node id falls back to the step state's node.
                var loadException = failed.Exception as SolverLoadException;
                _logger.LogWarning(failed.Exception, "Drill step rate limited: {Operation} '{GameNodeId}' {PokerSimId} replay={IsReplay}",
                    loadException?.Operation,
                    loadException?.NodeId ?? failed.State?.NodeId,
                    loadException?.PokerSimId,
                    isReplay);

                if (isReplay)
                {
                    // Replay only gets an alert, with no retry choice.
                    await _interactionService.AlertAsync("Slow Down There, Solver!", SimRateLimitMessages.Body(loadException), false, RequestPriority.Normal);
                    return;
                }

                // Live play offers retry or end, using the same title as the replay alert.
                await PromptForRetryOrEnd(SimRateLimitMessages.DrillPrompt(loadException), "Slow Down There, Solver!");
                return;
            }
            default:
            {
                if (isReplay)
                {
                    _logger.LogError(failed.Exception, "Error during drill replay playback at {NodeId}: {Kind} {Details}. DrillReplaySnapshot={DrillReplaySnapshot}",
                        failed.State?.NodeId, failed.Kind, failed.ApiError?.Details, SerializeReplaySnapshot(failed.State?.NodeId, null));
                    return;
                }

                // Live failures also log the forced node and first sim id from the configuration
                // and the API error's details, kind and status code.
                _logger.LogError(failed.Exception, "Drill step failed: {Kind} '{ConfigNodeId}' '{GameNodeId}' {PokerSimId} {Details} {ApiKind} {StatusCode}. DrillReplaySnapshot={DrillReplaySnapshot}",
                    failed.Kind,
                    _drillConfiguration?.ForcedNodeId,
                    failed.State?.NodeId,
                    _drillConfiguration?.PokerSimIds.FirstOrDefault(),
                    failed.ApiError?.Details,
                    failed.ApiError?.Kind,
                    failed.ApiError?.StatusCode,
                    SerializeReplaySnapshot(failed.State?.NodeId, null));

                await PromptForRetryOrEnd("An error occurred during drill gameplay.\n\nPlease choose 'retry' to skip the hand or 'end' to finish your session.", "Error");
                return;
            }
        }
    }

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        if (isFirstPresent)
        {
            // The returned id is stored in a field, and the activity's sim pack is the
            // configuration's first sim id.
            _activitySessionId = _activityDurationTracker.StartActivity(new ActivityMetadata
            {
                ActivityType = ActivityType.Drills,
                SimPackId = _drillConfiguration?.PokerSimIds.FirstOrDefault(),
                DrillType = _drillType.ToString(),
            });

            // With a replay snapshot pending, prefetching and saving the last-played configuration
            // are both skipped.
            if (_pendingReplaySnapshot == null)
            {
                // Without a rotation, prefetch gets a one-item list holding the current
                // configuration.
                _drillGameFactory.StartPrefetch(_drillType, _rotationConfigurations ?? new List<DrillConfiguration> { _drillConfiguration }, _opponentDrillBehavior);
                SaveLastPlayedDrillConfigurationAsync();
            }

            RunSessionAsync();
        }

        // Checked on every presentation, not just the first, so returning to the page while
        // reviewing a hand on mobile reopens the summary.
        if (SessionState == DrillSessionState.ReviewingHandInMobile)
        {
            await OpenSummarySession();
        }
    }
}
