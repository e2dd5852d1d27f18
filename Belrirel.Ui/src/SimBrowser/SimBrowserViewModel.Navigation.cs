using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Core.Shared;
using Belrirel.Core.Solving;
using Belrirel.Core.Solving.Interfaces;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Scripting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    /// <summary>
    /// Walks the node id one prefix at a time so every intermediate node is loaded in order. For
    /// "r:a:b" it visits "r:a" and then "r:a:b". Every prefix except the last is skipped without
    /// being shown; the last is also skipped when displayFinalNode is false. It stops at the first
    /// prefix that fails and returns false, and nodes visited before that point are not undone.
    /// </summary>
    public async Task<bool> SkipToNode(string nodeId, bool displayFinalNode = true, bool walk = false, bool animate = false)
    {
        var nodeIdSegments = nodeId.Split(":");
        var accumulatedSegments = new List<string>();
        foreach (var segment in nodeIdSegments)
        {
            accumulatedSegments.Add(segment);
            // An "r" segment is never a target by itself, wherever it occurs. It is only carried
            // into the next prefix.
            if (segment != "r")
            {
                var targetNodeId = string.Join(":", accumulatedSegments);
                if (!await GoToNode(targetNodeId, targetNodeId != nodeId || !displayFinalNode))
                {
                    return false;
                }
            }
        }
        return true;
    }

    private async Task GoToSpotLine()
    {
        if (_nodeTree == null)
        {
            return;
        }

        // Clear the current node so navigation starts afresh from the spot root
        CurrentNodeId = null;
        await GoToNode(ResetTargetNodeId);
    }

    [RelayCommand]
    private async Task GoToNodeFromUi(string nodeId)
    {
        if (IsNavigationHeld)
        {
            return;
        }

        var flopRoot = ActiveCustomSolve?.LineRoot;
        // A flop-rooted custom solve only allows nodes at or below its base. A click anywhere else
        // resets the line when that is possible, and never navigates to the clicked node.
        if (flopRoot is { IsFlopSolve: true } && !CustomSolve.IsAtOrBelow(nodeId, flopRoot.BaseNodeId))
        {
            if (CanResetLine())
            {
                await ResetLine();
            }
            return;
        }

        if (ActiveCustomSolve is not null
            && !IsInCustomSubtree(nodeId)
            && nodeId != CustomBoardDealNodeId(ActiveCustomSolve)
            && !IsStandardSpotOnCustomLine(nodeId, ActiveCustomSolve))
        {
            // Only the "Exit" button continues. Cancel or any other result leaves the current node
            // and the custom solve as they are.
            if (await _interactionService.PromptAsync(
                    new PromptChoice("Exit", null, "Cancel"),
                    "Exit custom solve?",
                    "Changing the standard part of the line leaves your custom solve.") is not PromptResult.Accepted)
            {
                return;
            }
            LeaveCustomSolve();
        }

        await GoToNode(nodeId);
    }

    // The node Reset returns to — the line's base while a custom solve is active
    private string? ResetTargetNodeId => ActiveCustomSolve?.LineBaseNodeId ?? (IsSpotReview ? _spotNodeId : _nodeTree?.RootNode?.Id);

    private bool CanResetLine()
    {
        // This is false while loading, when there is no reset target, or when the current node is
        // already the target.
        return !IsLoading && ResetTargetNodeId is { } resetTargetNodeId && CurrentNodeId != resetTargetNodeId;
    }

    [RelayCommand(CanExecute = nameof(CanResetLine))]
    private async Task ResetLine()
    {
        if (_nodeTree == null)
        {
            return;
        }

        BoardCards = "";
        Navigation.ResetToRoot();

        // A custom solve line resets to its line base
        if (ActiveCustomSolve is { } customSolve)
        {
            ShowNavigationLoader = true;
            try
            {
                await SkipToNode(customSolve.LineBaseNodeId);
            }
            finally
            {
                ShowNavigationLoader = false;
            }
        }
        else if (IsSpotReview)
        {
            // Restore the spot's street rows before replaying the launch line
            if (_spotStreetNodes is {} spotStreetNodes)
            {
                // The row setters can trigger navigation. While this flag is set, GoToNode returns
                // false at once, so those calls are ignored.
                _isNavigatingNode = true;
                try
                {
                    Navigation.FlopNodes = spotStreetNodes.Flop;
                    Navigation.TurnNodes = spotStreetNodes.Turn;
                    Navigation.RiverNodes = spotStreetNodes.River;
                }
                finally
                {
                    _isNavigatingNode = false;
                }
            }

            ShowNavigationLoader = true;
            try
            {
                await GoToSpotLine();
            }
            finally
            {
                ShowNavigationLoader = false;
            }
        }
        else
        {
            CurrentNodeId = _nodeTree.RootNode.Id;
            await GoToNode(_nodeTree.RootNode.Id);
        }
    }

    /// <summary>
    /// Returns true once the node is accepted, which includes the case where display is skipped.
    /// Returns false when another navigation is running, the node is off the custom line, the node
    /// is unavailable offline, the node is not ready while skipping, the server refused the node's
    /// load (after its paywall or alert), or the node is still a dead end after 500 retries.
    /// </summary>
    public async Task<bool> GoToNode(string nodeId, bool isSkipping = false, int retryAttempt = 0, bool skipBranchRestore = false, bool walkToLastAction = false)
    {
        // Abort if another navigation is already in progress
        if (_isNavigatingNode)
        {
            return false;
        }

        // A custom solve can only live on its line: anywhere else, a flop-root solve leaves the line and any other
        // solve waits for the line to come back (the line itself doesn't get deleted). Aborts silently.
        if (ActiveCustomSolve is { } activeCustomSolve)
        {
            // Leaving a flop-rooted solve drops every piece of resolve state and puts the solver
            // back on the non-on-demand options.
            var flopSolve = activeCustomSolve.LineRoot;
            if (flopSolve is { IsFlopSolve: true }
                && !CustomSolve.IsAtOrBelow(nodeId, flopSolve.BaseNodeId))
            {
                UseActingNodeId(nodeId);
                LeaveCustomSolve();
                _lastResolveNodeId = null;
                _resolvedNodeIds.Clear();
                ResolveProgressFraction = 0;
                ResolveExploitability = null;
                IsResolveComplete = false;
                IsResolveRateLimited = false;
                IsShowingResolveProgress = false;
                StopResolveCooldownTimer();
                StopResolveAutoCloseTimer();
                _solver?.SetOptions(GetSolverOptions());
            }
            else if (!IsInCustomSubtree(nodeId)
                && nodeId != CustomBoardDealNodeId(activeCustomSolve)
                && !IsStandardSpotOnCustomLine(nodeId, activeCustomSolve)
                && !CustomSolve.IsAtOrBelowPath(
                    NodeId.ExtractBettingAction(nodeId),
                    NodeId.ExtractBettingAction(activeCustomSolve.LineBaseNodeId)))
            {
                // The node is off the line, so it is not opened. A pending suspension that has a
                // spot id records that spot and is cancelled.
                if (_lineSuspensions.TryGetValue(activeCustomSolve, out var suspension)
                    && suspension.SpotNodeId is { } spotNodeId)
                {
                    _activeCustomSolveTransferedFromSpotNodeId = spotNodeId;
                    CancelLineSuspension(activeCustomSolve);
                }
                return false;
            }
        }

        // Both flags are cleared again in the finally block, but only by the outermost call
        // (retryAttempt 0).
        Navigation.IsRangeDisplayUpdating = true;
        UseActingNodeId(nodeId);
        // Flip loader flag so consumers (gate) observe an aborted navigation as ended, without the UI flicker
        ShowNavigationLoader = true;

        try
        {

            // The line a custom solve was resolved against is frozen
            if (ActiveCustomSolve is { } frozenFlop
                && frozenFlop.CompletedOn is not null
                && frozenFlop.CompletedHasInternet is true)
            {
                // A completed online solve can only be browsed where the node is cached. A missing
                // RootSolve also blocks navigation.
                if (frozenFlop.RootSolve is not { } lineRoot
                    || !await _librarySolver!.EnsureNodeCachedAsync(frozenFlop.RootSolve.ParentPackPath, frozenFlop.RootSolve.InfosetDir))
                {
                    _logger.LogWarning($"[CustomSolve] {nodeId} not available offline within the solved line - not navigating");
                    return false;
                }
            }


            // If we are skipping to a node that is not ready, we must abort before making it the current node
            if (isSkipping && _librarySolver!.IsNodeReady(nodeId) != IsReadyCheck.Ready)
            {
                return false;
            }

            // Set the current node id
            CurrentNodeId = nodeId;
            (GameState GameState, PlayLineFromNodeResult Status)? loaded;
            try
            {
                loaded = await _librarySolver!.GetNodeAsync(nodeId, _cts?.Token ?? CancellationToken.None);
            }
            catch (SolverLoadException ex)
            {
                await ShowNodeLoadFailure(ex);
                return false;
            }
            if (loaded is not (var gameState, var status))
            {
                throw new InvalidOperationException("This node couldn't be loaded.");
            }

            // OnDemand nodes can have PATHS under them which are parts of the game tree the user has not yet decided
            // to resolve yet. (This should be considered the responsibility of the library solver, but is implemented
            // here for now as this is the only current on-demand solver).
            // Tracked independently of the user's flip toggle — the node is on-demand either way.
            var isOnDemand = NodeId.IsSolvedOnDemand(nodeId);

            // On-demand clock pauses are per *panel* across continued solves, so only a genuinely new line or panel
            // invalidates it — otherwise continues on the paused panel are served from memory without billing
            if (_lastOnDemandNodeId is not { } lastOnDemandNodeId
                || ActiveCustomSolve?.ResolveChain?.Any(s => s.BasePanelBettingHistory == BettingHistory(lastOnDemandNodeId)) != true)
            {
                _lastOnDemandNodeId = null;
            }
            // Offline, an unresolved node is no longer simply "missing" — it is blocked, and the gate must close
            var offline = ActiveCustomSolve?.CompletedHasInternet == false && !_librarySolver.IsOfflineReady(nodeId);
            var emptyState = offline
                ? GameState.CreateUnresolved(ActiveCustomSolve!.RootSolve!.InfosetDir, isOnDemand)
                : GameState.Empty;
            // Used to compare with our current on demand state, before an on demand node has been selected
            var unselectedOnDemandGameState = status == PlayLineFromNodeResult.NodeNotFound && isOnDemand && !offline
                ? gameState
                : null;
            // Also used to compare with our current on demand state, but here it's a memory of the node, when we select
            // on demand windows deeper in the tree
            var onDemandPausedGameState = isOnDemand
                ? _solver?.GetPausedOnDemandState(nodeId) ??
                  _librarySolver.GetPausedOnDemandState(nodeId)
                : null;
            // Local managed paths are intentionally omitted from Library.SimulationDb, so NodeNotFound on a split branch is
            // normal when the current decision belongs to another runnable line — serve the empty state and leave
            // ChangedLine/deferred-line logic untouched.
            var isManagedPath = ActiveCustomSolve?.IsManagedPath(ActiveCustomSolve.RootSolve?.PackInfoset, nodeId) is true;
            // Priority order: the unselected on-demand state, then the paused on-demand state,
            // then an on-demand SolveResult that has actions, then the empty state for a
            // NodeNotFound sim, on-demand or managed node, and finally the loaded state as is.
            gameState = unselectedOnDemandGameState ??
                        onDemandPausedGameState ??
                        // On-demand and local solves solve on write: SolveResult marks an unsolved advice node, which
                        // is shown as read-only rather than blocked
                        (isOnDemand && status == PlayLineFromNodeResult.SolveResult && gameState is { BettingActions.Count: > 0 }
                            ? gameState
                            : status == PlayLineFromNodeResult.NodeNotFound
                              && (NodeId.IsSim(nodeId) || isOnDemand || isManagedPath)
                                ? emptyState
                                : gameState);
            // Seed the editor the moment a fresh custom-solve root lands (sim root included) — ahead of the rest of
            // display/tray work, so other Ui can't interrupt it before the root has nowhere left to go.
            await SeedCustomSolveEditorIfNeeded(gameState);
            // The tray is refreshed only for a custom solve and never during a skip.
            if (ActiveCustomSolve is not null && !isSkipping)
            {
                await _rangeTrayViewModel.PayloadUpdated(gameState);
            }
            // A deal node has no actions of its own: its cards are picked in the board dialog.
            if (!isSkipping && gameState.NodeType == NodeType.Chance)
            {
                _ = ShowBoardDialog(nodeId);
                return true;
            }

            // Handle dead ends
            if (_cts?.Token.IsCancellationRequested is false)
            {
                if (string.IsNullOrEmpty(gameState.AvailableActionsDescription))
                {
                    // There are at most 500 retries at 100 ms each, so a dead end is given about
                    // 50 seconds plus load time. The loader is cleared between tries to avoid
                    // flicker, and each retry turns it back on.
                    if (retryAttempt < 500)
                    {
                        // A custom solve on a deleted line unhooks on the next retry (the custom-solve flow above
                        // reachedFromLine branch) instead of spinning here forever.
                        ShowNavigationLoader = false;
                        Navigation.IsRangeDisplayUpdating = false;
                        // Cancelling _cts here throws out of GoToNode instead of returning false.
                        await Task.Delay(100, _cts?.Token ?? CancellationToken.None);
                        return await GoToNode(nodeId, isSkipping, retryAttempt + 1);
                    }

                    _logger.LogWarning($"Cannot display: {nodeId}");
                    return false;
                }

                // Wait until we can render the final node
                while (!_cts?.Token.IsCancellationRequested is true && await _librarySolver.IsNodeCalculatedInMemoryAsync(nodeId, out var _) != CalculationState.Calculated)
                {
                    await Task.Delay(150);
                }


                // Update node navigation
                if (!isSkipping)
                {
                    // This uses the same guard as the row restore in ResetLine, so navigation
                    // raised by the rows being rebuilt is ignored.
                    _isNavigatingNode = true;
                    try
                    {
                        await UpdateNodeNavigation(gameState);
                    }
                    finally
                    {
                        _isNavigatingNode = false;
                    }

                    // Fill range display
                    RangeDisplay.BetSizeDisplayMode = UserConfig.Settings.BetSizeDisplayMode;
                    _gameState = gameState;
                    await UpdateDisplay(gameState);
                }
            }

            return true;
        }
        finally
        {
            if (retryAttempt == 0)
            {
                ShowNavigationLoader = false;
                Navigation.IsRangeDisplayUpdating = false;
            }
        }
    }

    /// <summary>
    /// A node the server refused: the paywall for a plan's refusal, an alert for any other failure.
    /// </summary>
    private async Task ShowNodeLoadFailure(SolverLoadException ex)
    {
        if (ex.IsPaywallError())
        {
            await _paywallService.ShowPaywall(PaywallRequest.ForError(PaywallReason.SimBrowser, ex.ApiError!));
            return;
        }

        _logger.LogError(ex, "Failed to load node {NodeId}: {Details} {Kind} {StatusCode}",
            ex.NodeId, ex.ApiError?.Details, ex.ApiError?.Kind, ex.ApiError?.StatusCode);
        await _interactionService.AlertAsync("Error", ex.ApiError?.Details ?? ex.Message);
    }

    /// <summary>
    /// Sorts the first three cards of every board segment in a node id.
    /// </summary>
    private string OrderBoardInNodeId(string nodeId)
    {
        if (string.IsNullOrEmpty(nodeId))
        {
            return nodeId;
        }

        // Only segments that match the card pattern and hold at least three cards are changed. The
        // first three cards (the flop) are sorted, and any later cards keep their place.
        var segments = nodeId.Split(":").ToList();
        for (int i = 0; i < segments.Count; i++)
        {
            var segment = segments[i];
            if (PokerHelper.CARD_REGEX.IsMatch(segment) && segment.Length >= 6)
            {
                var cards = PokerHelper.GetCardsFromString(segment);
                var top3 = cards.Take(3);
                var sorted = PokerHelper.SortCards(top3);
                cards[0] = sorted[0];
                cards[1] = sorted[1];
                cards[2] = sorted[2];
                segments[i] = string.Join("", cards);
            }
        }
        return string.Join(":", segments);
    }

    [RelayCommand]
    private void ShowSelectionAlert(NodeNavigationSelectionAlert alert)
    {
        if (alert.ToNotification(NotificationTag.SimBrowser) is { } notification)
        {
            _interactionService.PushNotification(notification, NotificationTarget.Local);
        }
    }

    /// <summary>Handles a board-dialog selection: navigates directly if the card set is unchanged, otherwise switches the board first.</summary>
    private async Task BrowseStandardBoard(string dealNodeId, string newCards)
    {
        // Boards are compared as sorted card sets, so the same cards in a different order navigate
        // directly without a board switch.
        var newBoardNodeId = dealNodeId + ":" + newCards;
        var boardInNodeId = NodeId.GetBoardCards(newBoardNodeId);
        _solver?.SetOptions(GetSolverOptions());

        var newBoardSorted = PokerHelper.SortCards(boardInNodeId);
        var boardSorted = PokerHelper.SortCards(BoardCards);

        // Check if the new card set is the same as the current card set
        var isSameBoardCardsAsCurrent = newBoardSorted.SequenceEqual(boardSorted);
        if (isSameBoardCardsAsCurrent)
        {
            await GoToNode(newBoardNodeId);
        }
        else
        {
            var previousBoard = BoardCards;
            // Passing through an empty value first means a handler that reacts only to changed
            // values still runs.
            BoardCards = "";
            BoardCards = string.Join("", boardInNodeId);
            
            // Rows from this street on belong to the previous board
            ClearNavNodesForStreet(NodeId.GetStreet(newBoardNodeId));
            ShowNavigationLoader = true;
            try
            {
                // On failure the previous board is restored, again through an empty value.
                if (await GoToNode(newBoardNodeId) is bool success && !success)
                {
                    BoardCards = "";
                    BoardCards = previousBoard;
                }
            }
            finally
            {
                ShowNavigationLoader = false;
            }
        }
    }

    /// <summary>
    /// On demand handling another card
    /// </summary>
    private async Task BrowseOnDemandCard(string dealNodeId, string card)
    {
        // The on-demand settings are saved before the held and solver checks, so they persist even
        // when no resolve runs.
        UserConfig.Settings.Browser.OnDemandSolveConfig = OnDemandSolveConfig;
        await UserConfig.SaveSettings();

        var newBoardNodeId = dealNodeId + ":" + card;
        var boardInNodeId = NodeId.GetBoardCards(newBoardNodeId);
        BoardCards = "";
        BoardCards = string.Join("", boardInNodeId);
        // Rows from this street on belong to the previous board
        ClearNavNodesForStreet(NodeId.GetStreet(newBoardNodeId));

        if (_solver == null || IsNavigationHeld)
        {
            return;
        }

        _solver.SetOptions(GetSolverOptions(isOnDemand: true));
        // The node is remembered so RetryResolve can run it again.
        _solver.ForceRecalcOneTime = true;
        _lastResolveNodeId = newBoardNodeId;
        await ExecuteResolveNavigation(newBoardNodeId);
    }

    private async Task ExecuteResolveNavigation(string nodeId)
    {
        if (_solver == null)
        {
            return;
        }

        // Snapshot the pot before navigating
        _resolvePotChips = _gameState?.TotalPot ?? 0;
        ShowResolveProgress();

        EventHandler<float> handler = OnResolveProgress;
        var progress = _solver.RecalcProgress;
        // The same delegate instance is removed in the finally block, so each resolve leaves no
        // handler behind.
        progress.ProgressChanged += handler;

        try
        {
            if (await GoToNode(nodeId))
            {
                _resolvedNodeIds.Add(nodeId);
                CompleteResolveProgress();
            }
            else if (!IsResolveRateLimited)
            {
                IsShowingResolveProgress = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Resolve navigation failed for node {NodeId}", nodeId);
            IsShowingResolveProgress = false;
            throw;
        }
        finally
        {
            progress.ProgressChanged -= handler;
        }
    }

    private void OnResolveProgress(object? sender, float exploitability)
    {
        // Exploitability is converted to percent of pot: 5 chips in a 100-chip pot gives 5. With a
        // pot of zero or less, the raw value is passed through.
        UpdateResolveProgress(_resolvePotChips > 0 ? exploitability / _resolvePotChips * 100 : exploitability);
    }

    private void UpdateResolveProgress(float pctOfPot)
    {
        // Values of zero or less are ignored and do not set the baseline.
        if (pctOfPot <= 0)
        {
            return;
        }

        ResolveExploitability = pctOfPot;
        _resolveInitialExploitability ??= pctOfPot;

        // The first reading is the baseline. With a baseline of 10, a target of 1 and a current
        // value of 5.5, the fraction is 1 - 4.5/9 = 0.5. A baseline at or below the target counts
        // as complete.
        var total = _resolveInitialExploitability.Value - ResolveTargetAccuracy;
        ResolveProgressFraction = total <= 0 ? 1f : Math.Clamp(1 - (pctOfPot - ResolveTargetAccuracy) / total, 0f, 1f);
    }

    [RelayCommand]
    private void DismissResolveProgress()
    {
        StopResolveCooldownTimer();
        StopResolveAutoCloseTimer();
        _lastCustomSolveSetup = null;
        _lastCustomSolveContinues = null;
        IsResolveRateLimited = false;
        IsShowingResolveProgress = false;
        IsResolveComplete = false;
    }

    [RelayCommand(CanExecute = nameof(CanRetryResolve))]
    private async Task RetryResolve()
    {
        // A failed custom solve retries by running it again with the same setup and base solve
        if (_lastCustomSolveSetup is { } lastCustomSolveSetup)
        {
            // These are copied before DismissResolveProgress clears both fields.
            var lastCustomSolveContinues = _lastCustomSolveContinues;
            DismissResolveProgress();
            await RunCustomSolve(lastCustomSolveSetup, lastCustomSolveContinues);
            return;
        }

        if (_solver == null || _lastResolveNodeId == null)
        {
            return;
        }

        _solver.SetOptions(GetSolverOptions(isOnDemand: true));
        _solver.ForceRecalcOneTime = true;
        StopResolveCooldownTimer();
        await ExecuteResolveNavigation(_lastResolveNodeId);
    }

    private void ShowResolveProgress()
    {
        _resolveInitialExploitability = null;
        ResolveExploitability = null;
        ResolveProgressFraction = 0;
        IsResolveComplete = false;
        IsResolveRateLimited = false;
        IsShowingResolveProgress = true;
        StopResolveAutoCloseTimer();
    }

    private void CompleteResolveProgress()
    {
        ResolveProgressFraction = 1;
        IsResolveComplete = true;
        StartResolveAutoCloseTimer();
    }

    private void EnterResolveCoolingDownState(TimeSpan? retryAfter)
    {
        // The retry delay is rounded up to whole seconds and clamped to 1–600, so 2.3 s becomes 3.
        // Without a value the delay is 60.
        var seconds = retryAfter is not null
            ? Math.Clamp((int)Math.Ceiling(retryAfter.Value.TotalSeconds), 1, 600)
            : 60;
        ResolveCooldownSeconds = seconds;
        IsResolveRateLimited = true;
        StopResolveCooldownTimer();
        _resolveCooldownTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        _resolveCooldownTimer.Tick += OnResolveCooldownTick;
        _resolveCooldownTimer.Start();
    }

    private void OnResolveCooldownTick(object? sender, EventArgs e)
    {
        // The tick runs once a second. The counter stops at 0, and the timer is then removed.
        if (ResolveCooldownSeconds > 1)
        {
            ResolveCooldownSeconds--;
            return;
        }

        ResolveCooldownSeconds = 0;
        StopResolveCooldownTimer();
    }

    private void StopResolveCooldownTimer()
    {
        if (_resolveCooldownTimer is null)
        {
            return;
        }

        _resolveCooldownTimer.Stop();
        _resolveCooldownTimer.Tick -= OnResolveCooldownTick;
        _resolveCooldownTimer = null;
    }

    private void StartResolveAutoCloseTimer()
    {
        // Starting again replaces a running timer, so only one auto-close is ever pending. It
        // dismisses the panel 3 seconds after completion.
        StopResolveAutoCloseTimer();
        _resolveAutoCloseTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        _resolveAutoCloseTimer.Tick += OnResolveAutoCloseTick;
        _resolveAutoCloseTimer.Start();
    }

    private void OnResolveAutoCloseTick(object? sender, EventArgs e)
    {
        StopResolveAutoCloseTimer();
        DismissResolveProgress();
    }

    private void StopResolveAutoCloseTimer()
    {
        if (_resolveAutoCloseTimer is null)
        {
            return;
        }

        _resolveAutoCloseTimer.Stop();
        _resolveAutoCloseTimer.Tick -= OnResolveAutoCloseTick;
        _resolveAutoCloseTimer = null;
    }

    /// <summary>
    /// Clears the navigation rows of the given street and of the streets after it.
    /// </summary>
    private void ClearNavNodesForStreet(Street street)
    {
        // Preflop and any other street leave the rows unchanged.
        switch (street)
        {
            case Street.Flop:
                Navigation.FlopNodes = [];
                Navigation.TurnNodes = [];
                Navigation.RiverNodes = [];
                break;
            case Street.Turn:
                Navigation.TurnNodes = [];
                Navigation.RiverNodes = [];
                break;
            case Street.River:
                Navigation.RiverNodes = [];
                break;
        }
    }

    public BelrirelSolverOptions GetSolverOptions(bool isOnDemand = false, bool overridePersistedSolve = true)
    {
        // Standard browsing turns off turn and river recalculation.
        if (!isOnDemand)
        {
            return new()
            {
                FeatureContext = BelrirelFeature.SimBrowser,
                JesolverExePath = UserConfig.Settings.LocalSolver.JesolverPath,
                PioSolverExePath = UserConfig.Settings.LocalSolver.PioSolverPath,
                UseRecalcOnRiver = false,
                UseRecalcOnTurn = false,
                AccuracyTurn = 0.1f,
                GoSecondsRiver = 20
            };
        }

        return new()
        {
            FeatureContext = BelrirelFeature.SimBrowser,
            UseOnDemandRecalc = true,
            RecalcConfiguration = GetRecalcConfigFromOnDemandSizes()
        };
    }

    private RecalcConfiguration GetRecalcConfigFromOnDemandSizes()
    {
        return new()
        {
            BettingConfigurations =
            [
                new UpiBettingConfiguration()
                {
                    MinSpr = 0,
                    MaxSpr = 0,
                    AllinThresholdStartingStack = OnDemandSolveConfig.AllinThresholdStartingStack,
                    AllinThresholdCurrentStack = OnDemandSolveConfig.AllinThresholdCurrentStack,
                    BettingCapTurn = OnDemandSolveConfig.BettingCapTurn,
                    BettingCapRiver = OnDemandSolveConfig.BettingCapRiver,
                    AddAllinIfLessThanPercentOfPot = OnDemandSolveConfig.AddAllinIfLessThanPercentOfPot,

                    // IP Turn
                    IpTurnBetSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.IpTurnBetSizes),
                    IpTurnRaiseSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.IpTurnRaiseSizes),
                    IpAddAllinTurn = OnDemandSolveConfig.IpTurnAddAllin,

                    // IP River
                    IpRiverBetSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.IpRiverBetSizes),
                    IpRiverRaiseSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.IpRiverRaiseSizes),
                    IpAddAllinRiver = OnDemandSolveConfig.IpRiverAddAllin,

                    // OOP Turn
                    OopTurnBetSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopTurnBetSizes),
                    OopTurnDonkSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopTurnDonkSizes),
                    OopTurnRaiseSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopTurnRaiseSizes),
                    OopAddAllinTurn = OnDemandSolveConfig.OopTurnAddAllin,

                    // OOP River
                    OopRiverBetSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopRiverBetSizes),
                    OopRiverDonkSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopRiverDonkSizes),
                    OopRiverRaiseSizes = BettingConfiguration.ConvertStringToBetSizes(OnDemandSolveConfig.OopRiverRaiseSizes),
                    OopAddAllinRiver = OnDemandSolveConfig.OopRiverAddAllin,
                }
            ]
        };
    }

    /// <summary>
    /// Leaves the board selection without choosing a card.
    /// </summary>
    private async Task CancelBoardSelection()
    {
        // During a custom solve, cancelling from outside its subtree reloads the line from its
        // base instead.
        if (ActiveCustomSolve is { } active && !IsInCustomSubtree(CurrentNodeId))
        {
            await ReloadLineFromStreetRoot(active.LineBaseNodeId, active.LineBaseNodeId);
            return;
        }

        // Step back to the parent node instead of staying on the node the selection was cancelled from.
        var parentNodeId = CurrentNodeId.Substring(0, CurrentNodeId.LastIndexOf(':'));
        await GoToNode(parentNodeId);
    }

    private void ShowBetSizingWizard(string dealNodeId)
    {
        // If there are no positions for the deal node, the wizard is not shown.
        if (_librarySolver?.GetIpOopPositions(dealNodeId) is not (var ip, var oop))
        {
            return;
        }

        IpPosition = ip;
        OopPosition = oop;
        ResolveSelectedCard = null;
        IsShowingBetSizingWizard = true;
    }

    [RelayCommand]
    private void HideBetSizingWizard()
    {
        IsShowingBetSizingWizard = false;
        ResolveSelectedCard = null;
        if (_gameState != null)
        {
            ShowBoardDialog(_gameState.NodeId);
        }
    }

    [RelayCommand]
    private async Task RunResolve()
    {
        if (string.IsNullOrEmpty(ResolveSelectedCard) || _gameState == null)
        {
            return;
        }

        // The card is copied before it is cleared and the wizard is closed.
        var selectedCard = ResolveSelectedCard;
        ResolveSelectedCard = null;
        IsShowingBetSizingWizard = false;
        await BrowseOnDemandCard(_gameState.NodeId, selectedCard);
    }

    [RelayCommand]
    private void ChooseRandomResolveCard()
    {
        // The deck is every rank and suit combination minus the board's dead cards. If nothing is
        // left, the current selection stays.
        var dead = BoardDeadCards.ToHashSet();
        var deck = AllRanks
            .SelectMany(rank => AllSuits.Select(suit => rank + suit))
            .Where(card => !dead.Contains(card))
            .ToList();
        if (deck.Count == 0)
        {
            return;
        }

        ResolveSelectedCard = deck[Random.Shared.Next(deck.Count)];
    }

    private async Task UpdateDisplay(GameState gameState, bool isSkipping = false)
    {
        try
        {
            RangeDisplay.BetSizeDisplayMode = UserConfig.Settings.BetSizeDisplayMode;
            UpdateDisplayFromLastValidDisplayState(gameState);
            if(!isSkipping)
            {
                await SeatTableFor(gameState);
                await PokerTableModel.UpdateFromGameState(gameState);
                RangeDisplay.ClearHandFilters();
            }
        }
        finally
        {
            Navigation.IsRangeDisplayUpdating = false;
        }
    }

    private void UpdateDisplayFromLastValidDisplayState(GameState gameState)
    {
        // The strategy counts as known only when the acting player has a non-empty strategy.
        // Otherwise the range display keeps the last state that had one, instead of going blank.
        var isCurrentPlayerWithKnownStrategy = gameState.Players.FirstOrDefault(p => p.AbsolutePosition == gameState.ActingPlayerPosition)?.Strategy?.Count > 0;
        // A fresh spot solve has no hand strategies on its deal node until the live solve delivers them
        IsAwaitingFlopSolveStrategy = !isCurrentPlayerWithKnownStrategy &&
                                      gameState.NodeType == NodeType.Chance &&
                                      _solver?.IsLive(gameState.NodeId) is true;
        if (isCurrentPlayerWithKnownStrategy)
        {
            _lastValidStrategyDisplayState = gameState;
            RangeDisplay?.UpdateFromGameState(gameState, true);
        }
        else if (_lastValidStrategyDisplayState != null)
        {
            RangeDisplay?.UpdateFromGameState(_lastValidStrategyDisplayState, true);
        }
    }

    /// <summary>
    /// Computes preflop action frequencies for node navigation rows using the solver at the parent node.
    /// </summary>
    private Task<IReadOnlyDictionary<string, float>> ComputePreflopFrequenciesAsync(string parentNodeId)
    {
        if (_solver == null || PokerSim == null)
        {
            throw new InvalidOperationException("Cannot compute preflop frequencies before a sim is loaded.");
        }
        // Throws until both a solver and a sim are loaded.
        return NodeFrequencyCalculator.ComputeAsync(_solver, PokerSim, parentNodeId, _cts?.Token ?? CancellationToken.None);
    }

    private void UpdatePotAndStackFromGameState(GameState gameState)
    {
        var street = NodeId.GetStreet(gameState.NodeId);
        // At the flop street root, the flop row shows the pot and the shortest stack among active
        // players, in big blinds. For example, a 1100-chip pot with a 100-chip big blind gives 11.
        // At least one player must be active for Min.
        if (street == Street.Flop && gameState.NodeType != NodeType.Terminal && gameState.NodeId == SimPackResolverService.StreetRootNodeId(gameState.NodeId))
        {
            var activePositions = GetActivePositions(gameState.NodeId);
            // At the flop's street root, the flop row shows the pot and the stack of the players still in the hand
            Navigation.FlopPotSize = gameState.TotalPot / gameState.BbInChips;
            Navigation.FlopStackSize = gameState.Players
                .Where(player => activePositions.Contains(player.AbsolutePosition))
                .Min(player => player.ChipsInStack / gameState.BbInChips);
            return;
        }
        // A terminal node fills the row of the next street. Here the stack is the minimum over all
        // players, not only the active ones. River terminals set nothing.
        if (gameState.NodeType == NodeType.Terminal)
        {
            var potRemainingBb = gameState.TotalPot / gameState.BbInChips;
            var stackRemainingBb = gameState.Players.Min(p => p.ChipsInStack / gameState.BbInChips);
            switch (street)
            {
                case Street.Preflop:
                    Navigation.FlopPotSize = potRemainingBb;
                    Navigation.FlopStackSize = stackRemainingBb;
                    break;
                case Street.Flop:
                    Navigation.TurnPotSize = potRemainingBb;
                    Navigation.TurnStackSize = stackRemainingBb;
                    break;
                case Street.Turn:
                    Navigation.RiverPotSize = potRemainingBb;
                    Navigation.RiverStackSize = stackRemainingBb;
                    break;
            }
        }
    }

    // A custom solve's line that is waiting for its line to come back, with the spot it was opened from
    private sealed record LineSuspension(string? SpotNodeId);
    private readonly Dictionary<CustomSolve, LineSuspension> _lineSuspensions = [];
    private string? _activeCustomSolveTransferedFromSpotNodeId;
    private string? _lastOnDemandNodeId;
    private readonly CustomSolveRangeTray _rangeTrayViewModel = new();

    private void CancelLineSuspension(CustomSolve customSolve) => _lineSuspensions.Remove(customSolve);

    private static string BettingHistory(string nodeId) => NodeId.ExtractBettingAction(nodeId);

    /// <summary>The node navigation is about to act from; the navigation row follows it.</summary>
    private void UseActingNodeId(string nodeId) => Navigation.CurrentNodeId = nodeId;

    /// <summary>A fresh custom-solve root fills the range tray before anything else is shown.</summary>
    private async Task SeedCustomSolveEditorIfNeeded(GameState gameState)
    {
        if (ActiveCustomSolve is { } customSolve && gameState.NodeId == customSolve.BaseNodeId)
            await _rangeTrayViewModel.PayloadUpdated(gameState);
    }

    /// <summary>Fills the street rows' pot and stack, the row of a street whose root the node is, and the node's children the rows still lack.</summary>
    private async Task UpdateNodeNavigation(GameState gameState)
    {
        UpdatePotAndStackFromGameState(gameState);
        if (_solver is not { } solver)
            return;
        // A postflop street's root that its row doesn't start with fills the row with the street's nodes.
        var nodeId = gameState.NodeId;
        var street = NodeId.GetStreet(nodeId);
        if (street >= Street.Flop && nodeId == SimPackResolverService.StreetRootNodeId(nodeId)
            && (street == Street.Flop ? Navigation.FlopNodes : street == Street.Turn ? Navigation.TurnNodes : Navigation.RiverNodes).FirstOrDefault()?.NodeId != nodeId)
        {
            var nodes = (await solver.GetAllPostflopNodes(nodeId, _cts.Token)).ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode).ToList();
            if (street == Street.Flop) Navigation.FlopNodes = nodes;
            else if (street == Street.Turn) Navigation.TurnNodes = nodes;
            else Navigation.RiverNodes = nodes;
        }
        _ = AddMissingChildren(solver, nodeId);
    }
}
