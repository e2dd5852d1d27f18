using System.Diagnostics.Metrics;
using System.Net;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Extensions;
using Poker.Solvers.UniversalSolver;
using Belrirel.Results;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Shared.Dialogs;
using Serilog;
using Serilog.Events;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    // CONFIG

    /// <summary>
    /// Loads the setup of a submitted flop solve from the server, for re-clicking it in the library.
    /// Returns null, already explaining the failure to the user, when the config can't be used.
    /// </summary>
    private async Task<CustomSizeSolveViewModel?> LoadFlopSolveSetup(
        CustomSolve solve,
        PokerSim pokerSim)
    {
        // The flag is cleared in the finally block, so a read that throws or is cancelled can't
        // leave the loading state stuck on.
        IsReadingFlopSolveConfig = true;

        Result<FlopSolveConfig, ApiError> configResult;
        try
        {
            configResult = await _flopSolveService.GetConfigAsync(solve.SolveId, _cts.Token);
        }
        finally
        {
            IsReadingFlopSolveConfig = false;
        }

        // The sim can have changed while the config was read.
        if (_isReleased || !ReferenceEquals(PokerSim, pokerSim))
            return null;

        if (configResult.IsError)
        {
            _logger.LogWarning(
                "Failed to read the config of flop solve {SolveId}: {Details}",
                solve.SolveId, configResult.Error.Details);

            await _interactionService.AlertAsync(
                "Custom solve",
                DescribeFlopSolveConfigReadFailure(configResult.Error),
                false);
            return null;
        }

        var config = configResult.Value;

        // The source name falls back to the current sim's id when the config carries no sim.
        var setup = FlopSolveConfigMapper.TryCreateSetup(
            config,
            sourceName: SourceNameOf(config.Sim?.PokerSimId ?? pokerSim.Id),
            fallbackSimId: pokerSim.Id);
        // A null setup means the stored config can't be mapped into an editor setup, which is why
        // its version is logged.
        if (setup == null)
        {
            _logger.LogWarning(
                "The config of flop solve {SolveId} can't be shown: version {Version}",
                solve.SolveId, config.Version);

            await _interactionService.AlertAsync(
                "Custom solve",
                "This solve's settings can't be opened in this version of the app.",
                false);
            return null;
        }

        // Only a new spot needs the table's seat order; an existing spot passes null.
        var orderedPositions = setup.IsNewSpot
            ? PokerHelper.GetAbsolutePositions(pokerSim.TableSize, pokerSim.StraddleType)
            : null;

        return new CustomSizeSolveViewModel(
            _interactionService,
            setup,
            orderedPositions,
            _clipboardService,
            _sizingStore,
            seedFromStore: true,
            seedAdvancedIndex: DefaultAdvancedFor(setup, pokerSim),
            onSizingsChanged: null);
    }

    /// <summary>
    /// Reads a solve's stored setup for editing. Null when the config can't be read or shown, in
    /// which case no alert is shown.
    /// </summary>
    private async Task<SimResolverSetup?> ReadFlopSolveSettings(
        CustomSolve solve,
        PokerSim pokerSim)
    {
        var configResult = await _flopSolveService.GetConfigAsync(solve.SolveId, _cts.Token);
        if (configResult.IsError)
        {
            _logger.LogWarning(
                "Failed to read the config of flop solve {SolveId}: {Details}",
                solve.SolveId, configResult.Error.Details);

            return null;
        }

        // An empty source name is passed, since nothing here shows the 'Submitted from' row.
        var setup = FlopSolveConfigMapper.TryCreateSetup(
            configResult.Value,
            sourceName: "",
            fallbackSimId: pokerSim.Id);
        // The null setup is only logged and returned, with no alert, unlike LoadFlopSolveSetup.
        if (setup == null)
        {
            _logger.LogWarning(
                "The config of flop solve {SolveId} can't be shown: version {Version}",
                solve.SolveId, configResult.Value.Version);
        }

        return setup;
    }

    private static string DescribeFlopSolveConfigReadFailure(ApiError error)
    {
        // Only 403 and 404 get their own wording; every other status reads as retryable.
        return error.StatusCode switch
        {
            HttpStatusCode.Forbidden => "Your current plan doesn't include custom solves.",
            HttpStatusCode.NotFound => "This solve is no longer available.",
            _ => "Couldn't read this solve's settings. Try again.",
        };
    }

    /// <summary>
    /// The sim a flop solve was generated from, as shown in the editor's 'Submitted from' row.
    /// </summary>
    private string SourceNameOf(Guid pokerSimId)
    {
        // The first library holding the sim wins. For example, library "Cash" with a 100bb sim
        // gives "Cash · 100bb". An empty string means no loaded library holds it.
        foreach (var simLibrary in SimLibraries)
        {
            var pokerSim = simLibrary.PokerSims.FirstOrDefault(sim => sim.Id == pokerSimId);
            if (pokerSim != null)
                return $"{simLibrary.Name} · {pokerSim.BiggestStack}bb";
        }

        return "";
    }

    // OPENING

    /// <summary>
    /// The reason to stop tracking a re-clicked flop solve, or null to resume watching it.
    /// </summary>
    private static string? DescribeEndedFlopSolve(Result<FlopSolveView, ApiError> read)
    {
        // Only a 404 ends tracking; any other read error returns null, so a passing failure
        // resumes watching instead of dropping the solve.
        if (read.IsError)
            return read.Error.StatusCode == HttpStatusCode.NotFound
                ? "This solve is no longer available."
                : null;

        // Any status other than failed or cancelled, unknown ones included, resumes watching.
        return read.Value.Status switch
        {
            "failed" => read.Value.Error?.Message ?? "The solve failed.",
            // A solve cancelled elsewhere can't be resumed either.
            "cancelled" => "This solve was cancelled.",
            _ => null,
        };
    }

    /// <summary>
    /// Cancels a re-clicked, no-longer-running solve and puts the screen back how it was before the
    /// click: a spot opened browse-only over the line is reset, or its library sim reloaded.
    /// </summary>
    private async Task AbandonFlopSolve(CustomSolve solve, bool isEdit, bool fromRoot, bool isBrowsed)
    {
        var cancelled = await _flopSolveService.CancelAsync(solve.SolveId, _cts.Token);
        // A Conflict gets no alert. The restore below runs whatever the cancel's outcome.
        if (cancelled.IsError && cancelled.Error.StatusCode != HttpStatusCode.Conflict)
        {
            await _interactionService.AlertAsync(
                "Error",
                "Failed to cancel the solve: " + cancelled.Error.Details,
                true);
        }

        await RestoreAfterUnopenedSolve(solve, isEdit, fromRoot, isBrowsed);
    }

    private async Task RestoreAfterUnopenedSolve(
        CustomSolve solve,
        bool isEdit,
        bool fromRoot,
        bool isBrowsed)
    {
        // When the spot wasn't opened for browsing, the screen was never changed, so nothing is
        // put back.
        if (!isBrowsed)
            return;

        // Coming from the root, or editing while a custom solve is still active, is handled by
        // resetting the line rather than reloading the library sim.
        if (fromRoot || (isEdit && ActiveCustomSolve is not null))
        {
            await ResetLine();
            return;
        }

        // Only a node on the turn or later triggers a library reload.
        if (NodeId.GetStreet(CurrentNodeId.AsSpan()) >= Street.Turn)
            await ReloadLibraryAfter(solve);
    }

    private Task<bool> ReloadLibraryAfter(CustomSolve solve)
    {
        // A new spot is reloaded from the root after navigation is reset; an existing spot reloads
        // from the solve's base node.
        if (solve.Setup.IsNewSpot)
        {
            Navigation.ResetToRoot();
            return ReloadLineFromStreetRoot("r:0", "r:0");
        }

        return ReloadLineFromStreetRoot(solve.BaseNodeId, solve.BaseNodeId);
    }

    private static Dictionary<AbsolutePosition, string>? GetSeatNames(CustomSolve? solve)
    {
        var names = solve?.LineRoot.PlayerNames;
        // No player names gives null, so seats fall back to their default names.
        if (names == null)
            return null;

        // A non-null names value implies the solve is non-null. Enum.Parse throws if a stored
        // position isn't an AbsolutePosition name. The out-of-position player gets the row name
        // and the other player gets the column name.
        return solve!.LineRoot.Setup.Players.ToDictionary(
            player => Enum.Parse<AbsolutePosition>(player.Position),
            player => player.IsOutOfPosition ? names.Value.Oop : names.Value.Ip);
    }

    private void ApplySeatNames(CustomSolve solve)
    {
        var names = GetSeatNames(solve);
        Navigation.SeatNames = names;
        PokerTableModel.SetSeatNames(names);
        // The name properties are raised again so bindings pick up the new seat names.
        OnPropertyChanged(nameof(IpName));
        OnPropertyChanged(nameof(OopName));
        OnPropertyChanged(nameof(IpDisplayName));
        OnPropertyChanged(nameof(OopDisplayName));
    }

    /// <summary>
    /// Positions still in the hand at a node: the solve's own seats for a new spot at or below its
    /// base node, the library sim's otherwise.
    /// </summary>
    private IReadOnlyList<AbsolutePosition> GetActivePositions(string nodeId)
    {
        var solve = ActiveCustomSolve?.LineRoot;
        if (solve is { Setup.IsNewSpot: true } && CustomSolve.IsAtOrBelow(nodeId, solve.BaseNodeId))
        {
            return solve.Setup.Players
                .Select(player => Enum.Parse<AbsolutePosition>(player.Position))
                .ToList();
        }

        return NodeId.GetActivePlayersAtNode(nodeId, PokerSim.TableSize, PokerSim.StraddleType);
    }

    private static string DescribeFlopSolveReadFailure(SolverLoadException ex)
    {
        // A missing ApiError falls back to the exception's own message.
        return ex.ApiError?.StatusCode == HttpStatusCode.Forbidden
            ? "Your current plan doesn't include custom solves."
            : ex.ApiError?.Details ?? ex.Message;
    }

    // FLOP SOLVE

    /// <summary>
    /// Starts watching the flop solve now on screen, if there is one.
    /// </summary>
    private void RestartFlopSolveWatch(CustomSolve? solve)
    {
        // The previous watch is cancelled first, so two watches never run at once. The status is
        // cleared even when no new watch starts.
        _flopSolveWatch?.Cancel();
        _flopSolveWatch = null;

        FlopSolveStatus = null;
        IsAwaitingFlopSolveStrategy = false;

        if (solve is not { IsFlopSolve: true } || _solver is not FlopSolveSimBrowserSolver solver)
            return;

        // The watch is linked to the page token, so cancelling either one stops it.
        var watch = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
        _flopSolveWatch = watch;

        // The task isn't awaited; WatchFlopSolve runs on its own.
        _ = WatchFlopSolve(solver, watch);
    }

    /// <summary>
    /// Re-reads the node the solver is on and folds the fresh game state into the display.
    /// </summary>
    private async Task RefreshLiveNode(FlopSolveSimBrowserSolver solver, CancellationToken token)
    {
        var nodeId = CurrentNodeId;

        // These checks are repeated after the awaits below, because navigation or a solver swap
        // can happen while a read is in flight.
        if (_isNavigatingNode || !ReferenceEquals(_solver, solver) || !solver.IsSolveNode(nodeId))
            return;

        try
        {
            var node = await solver.GetNode(nodeId, token);
            // Only decision nodes are folded into the display.
            if (node.Type != NodeType.Decision)
                return;

            var gameState = await solver.GetGameState(node, _playersCards, token);

            // The user navigated while the node was in flight; their navigation's own load wins.
            if (_isNavigatingNode || !ReferenceEquals(_solver, solver) || CurrentNodeId != nodeId)
                return;

            _gameState = gameState;
            UpdateDisplayFromLastValidDisplayState(gameState);

            // This runs only after the game state has been applied, so the children attach to the
            // node now on screen.
            await AddMissingChildren(solver, nodeId);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(
                ex,
                "Failed to read flop solve {SolveId} at {NodeId}",
                solver.Solve.SolveId, nodeId);
        }
    }

    /// <summary>
    /// Adds children to the live node when the navigation tree is still waiting for them.
    /// </summary>
    private async Task AddMissingChildren(ISimBrowserSolver solver, string nodeId)
    {
        if (!Navigation.IsMissingChildren(nodeId))
            return;

        var children = await solver.GetNodeChildren(nodeId, _cts.Token);

        // The solver can be replaced while the children load. In that case they are dropped.
        if (!ReferenceEquals(_solver, solver))
            return;

        var displayMode = UserConfig.Settings.BetSizeDisplayMode;

        Navigation.AddChildNodes(
            nodeId,
            children.ToNodeNavigationNodes(displayMode).ToList());
    }

    /// <summary>
    /// Shows the completed solve at the current node, then clears the status after a short landing time.
    /// </summary>
    private async Task LandFlopSolve(
        FlopSolveSimBrowserSolver solver,
        FlopSolveView view,
        CancellationToken token)
    {
        FlopSolveStatus?.Update(view, reading: null);

        // The token is checked after waiting, because the watch may have been cancelled during the
        // wait.
        await WaitForNavigation();
        token.ThrowIfCancellationRequested();

        // The user may have navigated while waiting; their own load wins.
        if (ReferenceEquals(_solver, solver) && solver.IsSolveNode(CurrentNodeId))
            await GoToNode(CurrentNodeId);

        // A cancel during the delay throws and skips the clearing below.
        await Task.Delay(FlopSolveLandingTime, token);
        FlopSolveStatus = null;
    }

    /// <summary>
    /// Drops out of the custom sim and shows an alert explaining the end of it. Nothing happens
    /// when the custom sim has been replaced in the meantime.
    /// </summary>
    private async Task EndFlopSolve(CustomSolve solve, string message)
    {
        if (!await LeaveFlopSolve(solve))
            return;

        await _interactionService.AlertAsync("Custom solve", message, false);
    }

    /// <summary>
    /// Leaves a custom solve and reloads its library sim so the user isn't stranded on a node the
    /// solver no longer holds. False once the solve is no longer active, i.e. the user has moved on.
    /// </summary>
    private async Task<bool> LeaveFlopSolve(CustomSolve solve)
    {
        // This waits for navigation first, so the comparison below sees the solve that navigation
        // settled on.
        await WaitForNavigation();

        // Solves are compared by id, so a reloaded copy of the same solve still counts as active.
        if (_isReleased || ActiveCustomSolve?.LineRoot.SolveId != solve.SolveId)
            return false;

        LeaveCustomSolve();
        await ReloadLibraryAfter(solve);
        return true;
    }

    /// <summary>
    /// Waits out a navigation in flight, so its cleanup can't clear what a commit below this point
    /// has just put on screen.
    /// </summary>
    private async Task WaitForNavigation()
    {
        // The loop polls at NavigationCheckDelay and stops early once the page is released.
        while (IsNavigationHeld && !_isReleased)
            await Task.Delay(NavigationCheckDelay);
    }

    private async Task CancelFlopSolve()
    {
        var solve = ActiveCustomSolve;
        if (solve is not { IsFlopSolve: true })
            return;

        var choice = await _interactionService.PromptAsync(
            new PromptChoice("Cancel solve", null, "Keep solving"),
            "Cancel this solve?",
            "It stops on the server, and you return to the library sim.");
        if (choice != PromptResult.Accepted)
            return;

        // The flag covers only the server call, and the finally block always resets it.
        _isCancellingFlopSolve = true;
        Result<FlopSolveView, ApiError> result;
        try
        {
            result = await _flopSolveService.CancelAsync(solve.SolveId, _cts.Token);
        }
        finally
        {
            _isCancellingFlopSolve = false;
        }

        // A Conflict returns with no alert and leaves the solve on screen.
        if (result.IsError && result.Error.StatusCode == HttpStatusCode.Conflict)
            return;

        if (result.IsError)
        {
            await _interactionService.AlertAsync(
                "Error",
                "Failed to cancel the solve: " + result.Error.Details,
                true);
            return;
        }

        // The user leaves only after the server confirmed the cancel.
        await LeaveFlopSolve(solve);
    }

    private async Task ExplainLaterStreets(string dealNodeId)
    {
        await _interactionService.AlertAsync(
            "Solve still running",
            "You can go to the turn and river after this solve finishes.",
            false);

        // The alert can be open while the user moves, so the board selection is cancelled only if
        // the page is still live, the selector is closed, and the deal node is still current.
        if (!_isReleased && !IsShowingBoardSelector && CurrentNodeId == dealNodeId)
            await CancelBoardSelection();
    }
}
