/*
 * Replays a recorded drill hand, closes out finished hands, and handles the session's user
 * commands. RunDrillReplay resets the per-hand state and builds the game from a snapshot through
 * the factory, with a 15-second limit tied to the hand's cancellation source. It turns each
 * failure into a ReplayOutcome through the shared dialog handlers, then waits for the table
 * animator, plays the hand and calls FinishReplayHand to reveal the villain cards and record the
 * hand. SubmitGameToHistory scores a completed hand, saves it locally, starts a background cloud
 * sync and can post a leaderboard score. The commands complete shared completion sources
 * (_sitBackInTcs, _lowFreqDecisionTcs) or pass clicks to the interactive hero agent.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Diagnostics.SymbolStore;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core;
using Belrirel.Core.Drills;
using Belrirel.Core.Extensions;
using Belrirel.Core.Scoring;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.Agents;
using Belrirel.Ui.Features.Drills.Messages;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Logging;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel
{
    /// <summary>
    /// Replay: builds the drill from a recorded snapshot instead of the queue, plays it through, and then
    /// wraps up the hand visually. Returns <see cref="ReplayOutcome.Stopped"/> when the replay was cancelled
    /// or could not start.
    /// </summary>
    private async Task<ReplayOutcome> RunDrillReplay(DrillReplaySnapshot replaySnapshot)
    {
        // Cancel and dispose the previous hand's source before replacing it, so work still tied to
        // the old token stops and the old source is not leaked.
        _currentHandCts?.Cancel();
        _currentHandCts?.Dispose();
        _currentHandCts = new CancellationTokenSource();
        HasStackSizeChanged = false;
        HandHasNoPostflopSolutions = false;
        _replayFailed = false;

        if (_currentHandCts.IsCancellationRequested) return ReplayOutcome.Stopped;

        // Match LoadNewDrill's per-hand setup: the final score submit keys off these.
        IsInLearningMode = false;
        IsRedecidingSpot = false;
        // Cleared per hand so SubmitLeaderboardScore can post exactly once for this hand; it sets
        // the flag again only after a successful post.
        _isCurrentHandScoreSubmitted = false;

        // ---- Build the drill from the stored snapshot (no solver resolve, no queue pop) ----
        try
        {
            // The loading indicator is shown only for the first hand; the finally block clears it
            // on every exit path, including the early returns below.
            if (IsInitialLoad) IsDrillLoading = true;

            // The previous game is disposed before the new one is built, so no stale game stays in
            // _drillGame if the build fails.
            _drillGame?.Dispose();
            _drillGame = null;

            using var fetchCts = CancellationTokenSource.CreateLinkedTokenSource(_currentHandCts.Token);
            fetchCts.CancelAfter(TimeSpan.FromSeconds(15));

            var gameResult = await _drillGameFactory.BuildReplayGame(
                drillType: _drillType,
                configuration: _drillConfiguration,
                replaySnapshot: replaySnapshot,
                opponentDrillBehavior: _opponentDrillBehavior,
                ct: fetchCts.Token);

            // The branches are ordered: a session end or hand cancel stops quietly with no dialog,
            // then solver load failures, then timeouts, then other client cancels, then
            // unspecified exceptions. Anything left is logged and offered a retry.
            if (gameResult.IsError)
            {
                if (_hasSessionEnded || _currentHandCts.IsCancellationRequested)
                    return ReplayOutcome.Stopped;

                // Each dialog handler returns a result that ToReplayOutcome maps to a replay
                // outcome, so the caller only sees Stopped or Completed style results.
                if (gameResult.Error.Exception is SolverLoadException solverLoadException)
                    return ToReplayOutcome(await OnSolverLoadException(solverLoadException, nameof(RunDrillReplay), true));

                // The fetch was cancelled by its own timeout: surface the timeout dialog.
                if (gameResult.Error.Kind == ApiErrorKind.ClientCanceled && fetchCts.IsCancellationRequested)
                    return ToReplayOutcome(await OnStartDrillTimeout(true));

                if (gameResult.Error.Kind == ApiErrorKind.ClientCanceled)
                    return ReplayOutcome.Stopped;

                if (gameResult.Error.Kind == ApiErrorKind.Unspecified && gameResult.Error.Exception is not null)
                    return ToReplayOutcome(await OnStartDrillException(gameResult.Error.Exception, nameof(RunDrillReplay), true));

                _logger.LogError(
                    "Failed to start the drill replay: {DrillType} {ConfigNodeId} {PokerSimId} {Details} {Kind} {StatusCode}",
                    _drillType,
                    replaySnapshot.StartingNodeId,
                    replaySnapshot.PokerSimId,
                    gameResult.Error.Details,
                    gameResult.Error.Kind,
                    gameResult.Error.StatusCode);
                return ToReplayOutcome(await AskToRetryOrEnd("Failed to start the drill replay.", true));
            }

            // Assigned only after a successful build, so _drillGame stays null for every failed
            // replay.
            _drillGame = gameResult.Value;

            // Track the biggest stack and flag when the stack size changes.
            var sim = _drillGame.Configuration.PokerSim;
            // Worked example: with BiggestStack at 0 and a sim of 100, it becomes 100 with no
            // change flag. A later sim of 150 differs by more than 0.001, so it becomes 150 and
            // HasStackSizeChanged is set. The tolerance keeps tiny floating differences from
            // raising the flag.
            if (BiggestStack == 0) BiggestStack = sim.BiggestStack;
            if (Math.Abs(sim.BiggestStack - BiggestStack) > 0.001)
            {
                BiggestStack = sim.BiggestStack;
                HasStackSizeChanged = true;
            }
        }
        // A page-back / close cancel surfaces as an OCE. Treat it as a normal stop — no solver dialog.
        catch (OperationCanceledException)
        {
            return ReplayOutcome.Stopped;
        }
        catch (SolverLoadException solverLoadException)
        {
            // Covers a factory that throws the solver exception instead of returning it inside the
            // error result; both paths reach the same handler.
            return ToReplayOutcome(await OnSolverLoadException(solverLoadException, nameof(RunDrillReplay), true));
        }
        catch (Exception ex)
        {
            return ToReplayOutcome(await OnStartDrillException(ex, nameof(RunDrillReplay), true));
        }
        finally
        {
            IsInitialLoad = false;
            IsDrillLoading = false;
        }

        // ---- Wait for the table illustrator and play the snapshot deterministically ----
        await PokerTable.WaitForAnimatorConnect();
        // Only reached after a successful build. Every failure path above has already returned.
        await PlayUntilEnd(true);

        // The hand has ended. Reveal the villain cards and add the hand to the history, unless play never
        // reached a natural end.
        var reachedNaturalEnd = !_replayFailed && !_hasSessionEnded && !_currentHandCts.IsCancellationRequested;
        if (_drillGame is not null && reachedNaturalEnd)
        {
            // FinishReplayHand's delay throws when the hand token is cancelled, and that also
            // lands in this catch, so the method still returns an outcome.
            try
            {
                await FinishReplayHand(_drillGame, _gameState, _currentHandCts);
            }
            catch (Exception)
            {
                // Don't let a visual wrap-up failure knock out the rest of the flow.
            }
        }

        // The result is checked again after the wrap-up, because EndSession can cancel the hand
        // while the reveal delay runs.
        return _hasSessionEnded || _currentHandCts.IsCancellationRequested ? ReplayOutcome.Stopped : ReplayOutcome.Completed;
    }

    /// <summary>
    /// Drives the HERO's decision for a replay: takes the agent's chosen action, evaluates it through
    /// <c>DrillGame.EvaluateHeroDecisionAsync</c>, records it and shows the result as <see cref="LastActionResult"/>.
    /// </summary>
    private async Task<AgentDecisionResult> RunReplayHeroDecision(
        DrillGame drillGame,
        DrillStep.AgentToAct agentStep,
        CancellationToken apiToken)
    {
        // Use the recorded random number so the evaluation matches the original hand.
        RandomNumber = agentStep.PredeterminedRng ?? 0;
        // When the agent step has no recorded number, 0 is used. BuildLastActionResult later shows
        // this same RandomNumber value.
        DrillStrategyOption chosenOption;
        try
        {
            // Only the agent's choice is guarded for cancellation. A cancel during the evaluation
            // below propagates to the caller.
            chosenOption = await agentStep.Agent.ChooseActionAsync(agentStep.Context, apiToken);
        }
        catch (OperationCanceledException)
        {
            return new AgentDecisionResult.Cancelled();
        }

        var evaluation = await drillGame.EvaluateHeroDecisionAsync(
            chosenOption,
            RandomNumber,
            agentStep.RngMode,
            TimeSpan.Zero,
            apiToken);

        // The evaluation is recorded in the game before the display result is built, so the hand
        // history contains the decision shown to the user.
        drillGame.RecordHeroDecision(evaluation);
        LastActionResult = BuildLastActionResult(evaluation);
        // A submitted decision ends any re-decide state for this spot.
        IsRedecidingSpot = false;

        return new AgentDecisionResult.Submitted(chosenOption);
    }

    /// <summary>
    /// Visually closes the replayed hand: deals and reveals the villain cards, pauses so the played decision
    /// is readable, then adds the completed hand to the session history.
    /// </summary>
    private async Task FinishReplayHand(DrillGame drillGame, GameState? lastState, CancellationTokenSource? localGameCts)
    {
        // The tracked source is registered while the villain cards are dealt and removed in
        // finally, whether the deal succeeds, fails or is cancelled.
        using var apiCts = CreateTrackedCts();
        try
        {
            await drillGame.DealVillainCards(apiCts.Token);
            var villainCards = drillGame.GetRemainingVillainCards();

            // Without a last state the table keeps its current display and only the villain reveal
            // is applied.
            if (lastState is not null)
                await UpdateDisplay(lastState);

            // Reveal the villain hole cards.
            RevealVillainCards(villainCards);

            // The 1.5-second pause is cancelled with the hand's token. A cancel throws here, which
            // skips the history insert below.
            await Task.Delay(1500, localGameCts?.Token ?? CancellationToken.None);

            // Add the completed hand to the session history.
            var history = drillGame.GetHistory();
            // A hand in which the hero never acted is not added to the session history.
            if (!history.HeroActions.Any()) return;
            // Inserted at index 0 so the newest hand is listed first, the same order
            // SubmitGameToHistory uses.
            DrillGameHistories.Insert(0, history);
        }
        finally
        {
            RemoveTrackedCts(apiCts);
        }
    }

    /// <summary>
    /// Debug: logs a shareable drill-replay snapshot for <paramref name="drillGame"/>'s hand,
    /// stamped at <paramref name="handEnded"/>'s hand end.
    /// </summary>
    private void LogReplaySnapshot(DrillGame drillGame, DrillStep.HandEnded handEnded)
    {
        try
        {
            // The hand-end state's node id is preferred. If the state is null,
            // SerializeReplaySnapshot falls back to the game's own node ids.
            var json = SerializeReplaySnapshot(handEnded.State?.NodeId, drillGame);
            // When no node id can be found there is nothing to replay, so nothing is logged.
            if (json is null) return;
            var history = drillGame.GetHistory();
            // Keep this debug line local so its snapshot doesn't end up in remote breadcrumbs.
            using (BelrirelLog.LocalOnlyScope())
                _logger.LogInformation(
                    "Drill hand ended. Reason={Reason} Session={SessionId} DrillType={DrillType} AnyIncorrect={AnyIncorrect} DrillReplaySnapshot={DrillReplaySnapshot}",
                    handEnded.Reason,
                    history.SessionId,
                    history.DrillType,
                    history.HeroActionIsIncorrect,
                    json);
        }
        catch (Exception ex)
        {
            // Failures are caught so a logging or serialization problem never interrupts the
            // hand-end flow.
            _logger.LogWarning(ex, "Failed to log the drill replay snapshot");
        }
    }

    private string? SerializeReplaySnapshot(string? endingNodeId = null, DrillGame? game = null)
    {
        // Defaults to the current game when none is passed, so the method can also serialize the
        // live hand.
        var drillGame = game ?? _drillGame;
        if (drillGame is null) return null;
        // Fallback order: the explicit id, then the current state's node, then the history's
        // ending node. For example, with no explicit id and no current state, the history's
        // EndingNodeId is used.
        var nodeId = endingNodeId ?? drillGame.CurrentGameState?.NodeId ?? drillGame.GetHistory().EndingNodeId;
        if (string.IsNullOrEmpty(nodeId)) return null;
        var snapshot = drillGame.BuildReplaySnapshot(nodeId, rngMode: drillGame.RngMode);
        // Serialized through the source-generated BelrirelCoreJsonContext metadata for
        // DrillReplaySnapshot rather than reflection.
        return System.Text.Json.JsonSerializer.Serialize(snapshot, BelrirelCoreJsonContext.Default.DrillReplaySnapshot);
    }

    private async Task SubmitGameToHistory()
    {
        if (_drillGame is not { } drillGame)
        {
            _logger.LogWarning("Drill game was null when submitting score");
            return;
        }

        var hand = drillGame.GetHistory();
        // Returning here also skips GamesCount, so hands with no hero action never count toward
        // the session or the summary.
        if (!hand.HeroActions.Any()) return; // no hero action happened — nothing to submit/display

        // The factory's source configuration is preferred over the session-wide one, so telemetry
        // and the completion message describe the configuration this hand came from.
        var sourceConfig = _drillGameFactory.GetSourceConfiguration(drillGame) ?? _drillConfiguration;

        // Raw per-hand config telemetry: one event per completed hand.
        if (sourceConfig is not null)
        {
            _analyticsReporter.ReportDrillHandCompleted(
                drillType: _drillType.ToString(),
                simLibraryId: sourceConfig.SimLibraryId,
                simPackId: drillGame.Configuration.PokerSimId,
                preflopOrPostflop: sourceConfig.PreflopOrPostflop.ToString(),
                endPoint: sourceConfig.EndPoint.ToString(),
                hasHandFilter: sourceConfig.PreflopHands.Count is > 0 and < 169,
                hasFlopFilter: HasActiveFlopFilter(sourceConfig.FlopFilter),
                hasPositionFilter: sourceConfig.HeroPosition is not null || sourceConfig.VillainPosition is not null);
        }

        // The hand is shown in history before scoring and saving, so it appears even if the local
        // save below fails.
        DrillGameHistories.Insert(0, hand);

        var scoreInfo = drillGame.GetHandScoreInfo(CurrentStreak);
        // The score is set on the hand before the local save, so the stored record carries it.
        hand.HandScore = (decimal)DrillScoring.GetScoreFromScoreInfo(scoreInfo);

        // Save the hand locally and sync it to the cloud in the background; scoring proceeds regardless.
        if (_drillConfiguration is not null)
        {
            try
            {
                var handHistory = await _drillHistorySyncService.SaveHandLocallyAsync(hand);
                // The cloud sync is not awaited. Its continuation removes the tracked source once
                // the sync task finishes, whether it succeeds, fails or is cancelled.
                var syncCts = CreateTrackedCts();
                _ = _drillHistorySyncService.SyncHandToCloudAsync(handHistory, syncCts.Token).ContinueWith(
                    _ => RemoveTrackedCts(syncCts),
                    TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error saving drill hand locally");
            }
        }

        float? scoreShown = null;
        // Leaderboard hands post to the server once, outside learning mode. Normal hands add the
        // locally computed score. Any other drill type shows no score and sends no completion
        // message.
        if (_drillType == DrillType.Leaderboard && !IsInLearningMode && !_isCurrentHandScoreSubmitted)
        {
            scoreShown = await SubmitLeaderboardScore(scoreInfo);
        }
        else if (_drillType == DrillType.Normal)
        {
            scoreShown = (float)DrillScoring.GetScoreFromScoreInfo(scoreInfo);
            CurrentScore += scoreShown.Value;
        }

        // Counted for every hand with a hero action. EndSession checks this count to decide
        // whether to show the summary.
        GamesCount += 1;

        // The completion message is sent only when a score was produced for this hand.
        if (scoreShown is not null)
        {
            var message = new DrillCompletedMessage
            {
                Configuration = _drillGameFactory.GetSourceConfiguration(drillGame) ?? _drillConfiguration,
                Score = scoreShown.Value,
                Type = _drillType,
                IsRotation = _rotationConfigurations is not null,
            };
            GlobalMessenger.Send(message);
        }
    }

    private static bool HasActiveFlopFilter(FlopFilterOptions filter)
    {
        // Returns true as soon as any field differs from the fully open default: a fixed card, a
        // positive gap limit, or an excluded board texture. Empty cards, zero distances and all
        // six include flags set give false.
        return !string.IsNullOrEmpty(filter.TopCard)
               || !string.IsNullOrEmpty(filter.MidCard)
               || !string.IsNullOrEmpty(filter.LowCard)
               || filter.MaxTopMidDistance > 0
               || filter.MaxMidLowDistance > 0
               || !filter.IncludeUnpaired
               || !filter.IncludePaired
               || !filter.IncludeTrips
               || !filter.IncludeRainbow
               || !filter.IncludeTwoTone
               || !filter.IncludeMonotone;
    }

    private async Task<float?> SubmitLeaderboardScore(DrillHandScoreInfo scoreInfo)
    {
        // These guards repeat the caller's checks and add the anonymous-user case, so the method
        // is also safe to call on its own.
        if (_drillType != DrillType.Leaderboard || _userSessionManager.IsAnonymous || IsInLearningMode || _isCurrentHandScoreSubmitted)
            return null;

        var simLibraryId = _drillConfiguration.SimLibraryId;
        using var apiCts = CreateTrackedCts();
        try
        {
            var scoreResult = await _cloudDrillService.PostLeaderboardHand(simLibraryId, scoreInfo, apiCts.Token);

            // The hand is marked as submitted only after a successful post, so a failed attempt
            // leaves the flag clear.
            if (!scoreResult.IsError)
            {
                _isCurrentHandScoreSubmitted = true;
                LatestHandScore = scoreResult.Value;
                CurrentScore += scoreResult.Value;
            }
            return scoreResult.Value;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to update leaderboard score");
        }
        finally
        {
            // The tracked source is removed on every path, including when the post throws.
            RemoveTrackedCts(apiCts);
        }
        return null;
    }

    private async Task UpdateDisplay(GameState gameState)
        => await PokerTable.UpdateFromGameState(gameState);

    private async Task OpenSummarySession()
    {
        var summaryViewModel = new DrillSummaryViewModel(DrillGameHistories, CurrentScore, BestStreak, _drillType);
        // The state is set before the dialog is awaited, so it stays ShowingSummary while the
        // summary is open; the chosen action then moves it on.
        SessionState = DrillSessionState.ShowingSummary;
        var drillSummaryResponse = await _interactionService.RequestAsync(summaryViewModel, true);
        await HandleDrillSummaryCta(drillSummaryResponse);
    }

    private async Task SaveLastPlayedDrillConfigurationAsync()
    {
        // Only normal drills with a single configuration are saved. Leaderboard and rotation
        // sessions leave the stored last configuration unchanged.
        if (_drillType != DrillType.Normal)
            return;

        if (_drillConfiguration == null || _rotationConfigurations != null)
            return;

        UserConfig.Settings.Drills.LastDrillConfigurationPlayed = _drillConfiguration;
        await UserConfig.SaveSettings();
    }

    [RelayCommand(CanExecute = nameof(CanSitBackIn))]
    private void SitBackIn()
    {
        // Clearing PlayerActionOptions removes any action buttons left over from before the
        // sit-out.
        IsSittingOut = false;
        IsSittingOutNextHand = false;
        PlayerActionOptions = new();

        // Resolve the waiting session loop.
        var tcs = _sitBackInTcs;
        _sitBackInTcs = null;
        tcs?.TrySetResult();

        // If the session loop already exited, restart it.
        if (!_sessionLoopRunning && !_hasSessionEnded)
            _ = RunSessionAsync();
    }

    private bool CanSitBackIn()
    {
        // Once every queued configuration's target hand count is met the
        // session is effectively done — clicking Sit Back In would just play
        // the next hand past the user's stated goal.
        if (HasReachedTargetHandCount)
            return false;

        return true;
    }

    [RelayCommand]
    private async Task EndSession()
    {
        // The ended flag is set before the hand is cancelled, so RunDrillReplay's checks report
        // Stopped instead of treating the cancel as a failure. Releasing _sitBackInTcs also
        // unblocks a loop waiting on a sit-out.
        _hasSessionEnded = true;
        _currentHandCts?.Cancel();
        var tcs = _sitBackInTcs;
        _sitBackInTcs = null;
        tcs?.TrySetResult();

        StopHeroTimer();
        PlayerActionOptions = new();

        // With no counted hands there is no summary to show, so the view closes directly.
        if (GamesCount == 0)
        {
            // Nothing played yet — skip the summary and go back immediately.
            Close();
            SessionState = DrillSessionState.Completed;
            return;
        }

        await OpenSummarySession();
    }

    private async Task HandleDrillSummaryCta(DrillSummaryResponse? drillSummaryResponse)
    {
        // A null response or any value not listed leaves the session state unchanged.
        switch (drillSummaryResponse)
        {
            case DrillSummaryResponse.PlayAgain:
                StartNewSession();
                break;
            case DrillSummaryResponse.Close:
                Close();
                SessionState = DrillSessionState.Completed;
                break;
            case DrillSummaryResponse.ReviewHandInMobile:
                SessionState = DrillSessionState.ReviewingHandInMobile;
                break;
        }
    }

    [RelayCommand]
    private void SetHeroAction(PlayerStrategyOption chosenOption)
    {
        // Only an interactive hero agent accepts a clicked action; otherwise the click is ignored.
        if (_drillGame?.HeroAgent is not InteractiveDrillAgent interactiveAgent)
            return;

        // Clearing the options first removes the buttons, so a second click cannot submit another
        // action for the same decision.
        PlayerActionOptions = new();
        interactiveAgent.SubmitChoice(chosenOption.NodeId);
    }

    private void SetHeroOptions(IReadOnlyList<DrillStrategyOption> options)
    {
        // The call price is read from the table before the options are built.
        CallPriceInBb = PokerTable.GetCallPriceInBb();

        var uiOptions = options.Select(ToUiOption).ToList();
        PokerActionStyler.AssignColorsToActions(uiOptions);

        PlayerActionOptions = new ObservableCollection<PlayerStrategyOption>(uiOptions);
        // The bet/raise subset feeds the size selector. The first size is preselected, or null
        // when only fold, check or call are offered.
        BetRaiseOptions = uiOptions
            .Where(o => o.ActionType == ActionType.Bet || o.ActionType == ActionType.Raise)
            .ToList();
        SelectedBetOption = BetRaiseOptions.FirstOrDefault();
    }

    private static PlayerStrategyOption ToUiOption(DrillStrategyOption option) =>
        new(option.Amount, option.BbInChips, option.PercentOfPot, option.ActionType, option.NodeId, string.Empty, option.IsAllin);

    private LastActionResult BuildLastActionResult(DrillGameActionEvaluation evaluation)
    {
        // Colors come from the action type, the bet size index and the all-in flag, so two
        // different raise sizes can get different colors.
        var chosenColorHex = PokerActionStyler.GetActionColor(
            evaluation.ChosenOption.ActionType,
            evaluation.ChosenOption.BetSizeIndex,
            evaluation.ChosenOption.IsAllin);
        var solverColorHex = PokerActionStyler.GetActionColor(
            evaluation.SolverOption.ActionType,
            evaluation.SolverOption.BetSizeIndex,
            evaluation.SolverOption.IsAllin);

        // RandomNumber is the value set for this decision (the recorded one during a replay), so
        // the result shows the number the evaluation used.
        return new LastActionResult(
            evaluation.ChosenActionLabel,
            chosenColorHex,
            evaluation.ChosenActionFrequency,
            evaluation.SolverActionLabel,
            solverColorHex,
            evaluation.Accuracy,
            RandomNumber,
            evaluation.EvBbDiff,
            evaluation.DecisionRating,
            SolverBarFactory.Create(evaluation.HeroStrategy, evaluation.ChosenOption.NodeId));
    }

    private DrillPosthandViewModel CreatePosthandDialog(DrillPauseReason reason)
    {
        // Card lists are joined into one string with no separator each time the dialog is built.
        return new DrillPosthandViewModel
        {
            PauseReason = reason,
            LastAction = LastActionResult,
            HeroCards = string.Concat(LastHeroCards),
            BoardCards = string.Concat(LastBoardCards),
            HandsCount = GamesCount,
            BestStreak = BestStreak,
        };
    }

    private async Task<PromptResult> PromptForRetry(string message, string rejectOptionText = "End", string title = "Error")
    {
        // The prompt always offers Retry. The reject label and title can be changed, with End and
        // Error as the defaults.
        var prompt = new PromptChoice("Retry", rejectOptionText);
        return await _interactionService.PromptAsync(prompt, title: title, message: message);
    }

    [RelayCommand]
    private void ToggleSessionPanel()
    {
        IsSessionPanelOpen = !IsSessionPanelOpen;
    }

    [RelayCommand]
    private async Task ShowLastDecisionDetail()
    {
        var lastAction = LastActionResult;
        // Only one detail view opens at a time. A second click while one is active does nothing.
        if (lastAction is null || ActiveDecisionDetail is not null) return;

        HasRevealedRedecidingSpot = true;
        var detail = new DrillDecisionDetailViewModel
        {
            LastAction = lastAction,
            BoardCards = string.Concat(LastBoardCards),
        };
        // Continuations run asynchronously, so completing the result inside the Closed event does
        // not run the rest of this method inside the event raise.
        var resultTask = new TaskCompletionSource<DrillDecisionDetailAction>(TaskCreationOptions.RunContinuationsAsynchronously);

        void OnDetailClosed(object? sender, EventArgs e) => resultTask.TrySetResult(detail.RequestResult);

        detail.Closed += OnDetailClosed;
        ActiveDecisionDetail = detail;
        DrillDecisionDetailAction action;
        try
        {
            action = await resultTask.Task;
        }
        finally
        {
            // The handler is always unsubscribed. The active detail is cleared only if it is still
            // this one, so a newer detail view is not closed by mistake.
            detail.Closed -= OnDetailClosed;
            if (ActiveDecisionDetail == detail)
                ActiveDecisionDetail = null;
        }

        if (action == DrillDecisionDetailAction.ViewFullBreakdown)
            ShowLastHandBreakdown();
    }

    private void ShowLastHandBreakdown()
    {
        IsSessionPanelOpen = true;
        // Opens the first decision row's breakdown, if there is one. When no row is a decision,
        // only the panel opens.
        var openDecisions = SessionDetail.Rows.FirstOrDefault(r => r.IsDecision)?.OpenDecisions;
        openDecisions?.Invoke();
    }

    [RelayCommand]
    private void LaunchDrillHistoryInSimBrowser(DrillGameHistory history)
    {
        var pokerSimId = history.PokerSimId;
        // The hand's final hero decision node is used both as the browser target and as the review
        // spot.
        string? nodeId = history.HeroActions.Last()?.NodeId;
        if (nodeId is null) return; // no hero action recorded for this hand
        var spotReview = new SpotReviewContext(history.HeroHand, history.HeroPosition, nodeId);

        LaunchNodeInSimBrowser(pokerSimId, nodeId, spotReview);
    }

    [RelayCommand]
    private void LaunchHeroActionInSimBrowser(DrillHeroAction? heroAction)
    {
        if (_drillConfiguration is null || heroAction is null) return;

        // Finds the hand that owns this action, so the review context uses that hand's cards,
        // position and last hero node.
        var history = DrillGameHistories.FirstOrDefault(h => h.HeroActions.Contains(heroAction));
        if (history is null) return;

        var pokerSimId = heroAction.PokerSimId;
        var nodeId = heroAction.NodeId;
        var lastNodeId = history.HeroActions.Last().NodeId;
        var spotReview = new SpotReviewContext(history.HeroHand, history.HeroPosition, lastNodeId);
        // The browser opens at the clicked action's node, while the review spot stays at the
        // hand's final hero decision.
        LaunchNodeInSimBrowser(pokerSimId, nodeId, spotReview);
    }

    private void LaunchNodeInSimBrowser(Guid pokerSimId, string nodeId, SpotReviewContext spotReview)
    {
        NavigationRequestMessage
            .SimBrowserFromSpot(pokerSimId, nodeId, spotReview)
            .Send();
    }

    [RelayCommand]
    private void TryAgain() => _lowFreqDecisionTcs?.TrySetResult(LowFrequencyDecision.TryAgain);

    [RelayCommand]
    private void Learn() => _lowFreqDecisionTcs?.TrySetResult(LowFrequencyDecision.Learn);

    private void ResumeHeroTurn(DrillGame drillGame, IReadOnlyList<DrillStrategyOption> options)
    {
        // The hero's decision timing restarts from now each time the turn resumes.
        _heroActionStartTime = DateTime.UtcNow;

        var heroPlayer = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == drillGame.HeroPosition);
        // The acting highlight is shown only when a person is choosing. An automated hero agent
        // leaves it off.
        if (heroPlayer is not null && drillGame.HeroAgent.IsInteractive)
            heroPlayer.IsActing = true;
    }

    [RelayCommand]
    private void CloseDialogAndStartNextDrill() => _lowFreqDecisionTcs?.TrySetResult(LowFrequencyDecision.Skip);

    [RelayCommand]
    private void Fold()
    {
        // Uses whichever fold option is in the current list. After SetHeroAction clears the list,
        // this does nothing.
        var action = PlayerActionOptions.FirstOrDefault(o => o.ActionType == ActionType.Fold);
        if (action is not null) SetHeroAction(action);
    }

    [RelayCommand]
    private void CheckCall()
    {
        // Check and call share one button, because the current options hold only one of them.
        var action = PlayerActionOptions.FirstOrDefault(o => o.ActionType is ActionType.Check or ActionType.Call);
        if (action is not null) SetHeroAction(action);
    }

    [RelayCommand]
    private void BetRaise()
    {
        // Submits the size chosen in the bet selector, which SetHeroOptions preselects to the
        // first bet or raise.
        if (SelectedBetOption is not null) SetHeroAction(SelectedBetOption);
    }
}
