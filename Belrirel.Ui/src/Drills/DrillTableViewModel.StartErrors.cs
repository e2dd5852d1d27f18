using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Core.Scoring;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Shared.Services;
using Microsoft.EntityFrameworkCore;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Features.Drills.Services;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    /// <summary>
    /// Handles a solver load failure while starting a drill: shows the paywall, prompts the user
    /// if the solver is rate limited, or logs the error and asks whether to retry.
    /// </summary>
    private async Task<bool> OnSolverLoadException(
        SolverLoadException sle,
        string area,
        bool isReplay = false)
    {
        // The paywall check runs first, so a failure that is both a paywall and a rate-limit error
        // goes to the paywall. It returns false, so there is no retry.
        if (sle.IsPaywallError())
        {
            await OnPaywallException(sle);
            return false;
        }

        // A rate limit is logged as a warning rather than an error, and the user chooses whether
        // to try again.
        if (sle.IsRateLimitError())
        {
            // The exception may not carry the node or sim id, so each falls back to the drill
            // configuration's forced node and first sim id.
            _logger.LogWarning(
                sle,
                "Rate limited while starting a drill: {Operation} {NodeId} {PokerSimId} {Area}",
                sle.Operation,
                sle.NodeId ?? _drillConfiguration?.ForcedNodeId,
                sle.PokerSimId ?? _drillConfiguration?.PokerSimIds.FirstOrDefault(),
                area);

            var message = isReplay
                ? SimRateLimitMessages.DrillReplayPrompt(sle)
                : SimRateLimitMessages.DrillPrompt(sle);
            var result = await PromptForRetryOrEnd(message, "Slow Down There, Solver!");
            // Returns true only when the user answers Yes to retrying.
            return result == PromptResult.Accepted;
        }

        // API error details may be absent, so each field is logged as null in that case.
        _logger.LogError(
            sle,
            "Failed to start drill game due to exception: {ConfigNodeId} {PokerSimId} {Message} {Area} {Details} {Kind} {StatusCode}",
            _drillConfiguration?.ForcedNodeId,
            _drillConfiguration?.PokerSimIds.FirstOrDefault(),
            sle.Message,
            area,
            sle.ApiError?.Details,
            sle.ApiError?.Kind,
            sle.ApiError?.StatusCode);

        return await AskToRetryOrEnd(StartDrillErrorMessage, isReplay);
    }

    /// <summary>
    /// Prompts the user to retry or end the drill session after an exception occurs while starting a drill.
    /// </summary>
    /// <param name="ex">The exception that was caught.</param>
    /// <param name="area">The part of the app where it happened.</param>
    private async Task<bool> OnStartDrillException(Exception ex, string area, bool isReplay = false)
    {
        // A general exception carries no solver ids, so only the configuration values identify the
        // drill.
        _logger.LogError(
            ex,
            "Failed to start drill game due to exception {ConfigNodeId} {PokerSimId}: {Message} in {Area}",
            _drillConfiguration?.ForcedNodeId,
            _drillConfiguration?.PokerSimIds.FirstOrDefault(),
            ex.Message,
            area);

        return await AskToRetryOrEnd(StartDrillErrorMessage, isReplay);
    }

    private enum LowFrequencyDecision
    {
        TryAgain = 0,
        Learn = 1,
        Skip = 2,
        Cancelled = 3,
    }

    private enum ReplayOutcome
    {
        Completed = 0,
        RetryRequested = 1,
        Stopped = 2,
    }
}
