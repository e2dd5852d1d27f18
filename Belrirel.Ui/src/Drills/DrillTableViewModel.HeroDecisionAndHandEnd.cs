/*
 * Runs the hero's turn in a drill hand and closes out each hand. RunInteractiveHeroDecision loops:
 * it shows the options, awaits the agent (racing a timeout in leaderboard drills), evaluates and
 * records the pick, and refreshes streak and averages. A low-frequency pick opens a detour modal,
 * whose answer either ends the turn or loops back to decide again. EndHand saves history and the
 * last-used sim, then picks a post-hand dialog or alert by reason and acts on the user's answer.
 * Declined retry or paywall prompts call EndHand with ErrorEndSession, which goes straight to
 * EndSession.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Input;
using Avalonia.Media;
using Belrirel.Api.Contracts;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Core.Sims;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.EntityFrameworkCore;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Utilities;
using OpenTelemetry.Trace;
using Polly;
using Poker.Enums;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.Drills;
using Poker.Solvers.UniversalSolver;
using Serilog;
using System.Threading.RateLimiting;
using Polly.Registry;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    /// <summary>
    /// Yields one AgentDecisionResult per hero turn. The loop repeats only after TryAgain or Learn
    /// in the detour modal, and the outer finally clears IsRedecidingSpot on every exit, including
    /// exceptions.
    /// </summary>
    private async Task<AgentDecisionResult> RunInteractiveHeroDecision(
        DrillGame drillGame,
        DrillStep.AgentToAct agentStep,
        CancellationTokenSource? localGameCts)
    {
        var options = agentStep.Context.Options;
        // After a redecide, ShowHeroOptionsAndStartTimer is skipped, so that pass rolls no new
        // RandomNumber there.
        bool isReturningFromRedecide = false;

        try
        {
            while (true)
            {
                if (isReturningFromRedecide)
                {
                    SetHeroOptions(options);
                    ResumeHeroTurn(drillGame, options);
                }
                else
                {
                    ShowHeroOptionsAndStartTimer(drillGame, options);
                    // Must come after ShowHeroOptionsAndStartTimer, which rolls a random number
                    // that this predetermined value then overrides.
                    if (agentStep.PredeterminedRng is { } preRng) RandomNumber = preRng;
                }

                // Each pass replaces the decision source. Linking it to the hand's source means
                // cancelling the hand also cancels the pending agent call; with no hand source it
                // stands alone.
                _heroDecisionCts?.Dispose();
                _heroDecisionCts = _currentHandCts != null
                    ? CancellationTokenSource.CreateLinkedTokenSource(_currentHandCts.Token)
                    : new CancellationTokenSource();

                bool timedOut = false;
                DrillStrategyOption? chosenOption;

                // Leaderboard drills race the agent against a delay of _actionTimeoutDuration
                // seconds; both tasks share the decision token.
                if (_drillType == DrillType.Leaderboard)
                {
                    var awaitTask = agentStep.Agent.ChooseActionAsync(agentStep.Context, _heroDecisionCts.Token);
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(_actionTimeoutDuration), _heroDecisionCts.Token);
                    var completed = await Task.WhenAny(timeoutTask, awaitTask);

                    // On timeout, the fallback is the first entry of PlayerActionOptions, matched
                    // by NodeId against options. If nothing matches, chosenOption stays null and
                    // the turn returns Cancelled below. The agent task is then cancelled and
                    // awaited so it does not outlive the turn, and its cancellation is swallowed.
                    if (completed == timeoutTask && !awaitTask.IsCompleted)
                    {
                        var fallback = PlayerActionOptions[0];
                        chosenOption = options.FirstOrDefault(o => o.NodeId == fallback.NodeId);
                        timedOut = true;
                        _heroDecisionCts.Cancel();
                        try { await awaitTask; } catch (OperationCanceledException) { }
                    }
                    else
                    {
                        try { chosenOption = await awaitTask; }
                        catch (OperationCanceledException) { return new AgentDecisionResult.Cancelled(); }
                    }
                }
                else
                {
                    try { chosenOption = await agentStep.Agent.ChooseActionAsync(agentStep.Context, _heroDecisionCts.Token); }
                    catch (OperationCanceledException) { return new AgentDecisionResult.Cancelled(); }
                }

                if (chosenOption == null) return new AgentDecisionResult.Cancelled();

                var heroActionDuration = DateTime.UtcNow - _heroActionStartTime;
                // Evaluation runs on the game-level token, not the decision token, so the cancel
                // issued after a timeout does not abort it.
                var evaluation = await drillGame.EvaluateHeroDecisionAsync(
                    chosenOption,
                    RandomNumber,
                    agentStep.RngMode,
                    heroActionDuration,
                    localGameCts?.Token ?? CancellationToken.None);

                drillGame.RecordHeroDecision(evaluation);
                // Streak and best streak update on every evaluated decision, including retries
                // after a redecide.
                CurrentStreak = DrillScoring.UpdateStreak(CurrentStreak, (double)evaluation.Accuracy);
                BestStreak = Math.Max(BestStreak, CurrentStreak);
                LastHeroCards = drillGame.GetHeroHand();
                LastHeroCardString = string.Join("", LastHeroCards);
                LastBoardCards = _gameState.Board.ToList();

                // Averages span every history kept this session plus the current game, counting
                // first attempts only, so retries leave them unchanged. For example, first-attempt
                // accuracies of 1.0 and 0.5 give 0.75, and no actions gives 0.
                var heroActions = DrillGameHistories
                    .Concat([drillGame.GetHistory()]).ToList()
                    .SelectMany(h => h.HeroActions)
                    .Where(x => x.IsFirstAttempt).ToList();

                AvgAccuracy = heroActions.Any() ? heroActions.Average(a => a.Accuracy) : 0m;
                AvgEvDiff = heroActions.Any() ? heroActions.Average(a => a.EvDiff) : 0m;
                ShowDice = true;

                // Checked before the frequency test, so a timed-out fallback never opens the
                // detour modal.
                if (timedOut)
                {
                    LastActionResult = BuildLastActionResult(evaluation);
                    return new AgentDecisionResult.Timeout();
                }

                if (Belrirel.Core.Solving.BelrirelSolver.IsSolverApproved(evaluation.ChosenActionFrequency))
                {
                    LastActionResult = BuildLastActionResult(evaluation);
                    return new AgentDecisionResult.Submitted(chosenOption);
                }

                // Low-frequency play — show the detour modal and await the user's choice.
                IsRedecidingSpot = true;
                LastActionResult = BuildLastActionResult(evaluation);
                StopHeroTimer(drillGame);

                // The leaderboard score is submitted before the modal opens and not in learning
                // mode, so a later TryAgain or Learn cannot improve a score already sent.
                if (_drillType == DrillType.Leaderboard && !IsInLearningMode)
                {
                    var scoreInfo = drillGame.GetHandScoreInfo(CurrentStreak);
                    await SubmitLeaderboardScore(scoreInfo);
                }

                if (_drillType == DrillType.Leaderboard) IsShowing0FreqPlayErrorLeaderboard = true;
                else IsShowing0FreqPlayError = true;

                // Async continuations keep the code that completes this source through
                // _lowFreqDecisionTcs from running the rest of this loop inline. Cancelling the
                // game resolves it as Cancelled, so the await cannot hang after the game stops.
                var detourTcs = new TaskCompletionSource<LowFrequencyDecision>(
                    TaskCreationOptions.RunContinuationsAsynchronously);
                _lowFreqDecisionTcs = detourTcs;
                var ctsReg = default(CancellationTokenRegistration);
                if (localGameCts != null)
                    ctsReg = localGameCts.Token.Register(() =>
                        detourTcs.TrySetResult(LowFrequencyDecision.Cancelled));

                LowFrequencyDecision detourResult;
                try { detourResult = await detourTcs.Task; }
                finally
                {
                    ctsReg.Dispose();
                    // Clears the field only if no newer detour has replaced it.
                    if (ReferenceEquals(_lowFreqDecisionTcs, detourTcs)) _lowFreqDecisionTcs = null;
                }

                IsShowing0FreqPlayError = false;
                IsShowing0FreqPlayErrorLeaderboard = false;

                // Skip ends the turn as a misplay. TryAgain loops back to the same options. Learn
                // also turns on learning mode, which stops leaderboard submission on later
                // low-frequency picks. Any other value, including Cancelled, ends the turn as
                // Cancelled.
                switch (detourResult)
                {
                    case LowFrequencyDecision.Skip:
                        return new AgentDecisionResult.MisplayedAndSkipped();

                    case LowFrequencyDecision.TryAgain:
                        isReturningFromRedecide = true;
                        break;

                    case LowFrequencyDecision.Learn:
                        IsInLearningMode = true;
                        isReturningFromRedecide = true;
                        break;

                    default:
                        return new AgentDecisionResult.Cancelled();
                }
            }
        }
        finally
        {
            IsRedecidingSpot = false;
        }
    }
    

    private async Task EndHand(HandEndReason reason)
    {
        // Ends the session at once, with no history write and no sim save.
        if (reason == HandEndReason.ErrorEndSession)
        {
            await EndSession();
            return;
        }

        // An ErrorRetry hand is never written to history. ErrorEndSession has already returned
        // above without saving anything. TargetHandsReached ends no hand of its own: the game it
        // finds is the last hand, written when that hand ended.
        if (reason != HandEndReason.ErrorRetry && reason != HandEndReason.TargetHandsReached && _drillGame != null)
            await SubmitGameToHistory();
        
        // Save the last-used sim so the picker reopens where the user left off next session.
        if (_drillGame != null &&
            _drillGame.Configuration.PokerSimId != UserConfig.Settings.PreviousPokerSimId)
        {
            // Written only when the sim differs from the stored one, so settings are not saved on
            // every hand.
            UserConfig.Settings.PreviousSimLibraryId = _drillGame.Configuration.SimLibraryId;
            UserConfig.Settings.PreviousPokerSimId = _drillGame.Configuration.PokerSimId;
            await UserConfig.SaveSettings();
        }

        // Once the session has ended, history and sim are still saved above, but no dialog or
        // alert follows.
        if (_hasSessionEnded) return;
        
        // Captured before any dialog opens and passed on as ForceSessionEnd below.
        IsSessionEnding = HasReachedTargetHandCount;
        DrillPosthandViewModel? drillPosthandViewModel = null;
        if (reason == HandEndReason.NoPostflopSims)
        {
            HandHasNoPostflopSolutions = true;
            // The two-second pause uses the hand token, so a cancelled hand throws out of EndHand
            // here. This branch sits outside the else-if chain, so a pause dialog may still
            // follow.
            if (_currentHandCts != null) await Task.Delay(2000, _currentHandCts.Token);
        }

        // The first matching branch wins: the sit-out, pause-after-hands and target-count checks
        // are reached only for reasons not named earlier.
        if (reason == HandEndReason.PlayerTimeout)
        {
            drillPosthandViewModel = CreatePosthandDialog(DrillPauseReason.PlayerTimeout);
        }
        else if (reason == HandEndReason.NoMultiwayPostflopSims ||  reason == HandEndReason.SimsNotFound)
        {
            // The street name is empty when there is no game state, so the message then reads
            // without it.
            var street = _gameState != null ? NodeId.GetStreet(_gameState.NodeId.AsSpan()).ToString().ToLower() : "";
            var errorMessage = "";
            if (reason == HandEndReason.SimsNotFound)
                errorMessage = $"There are no further solves available for this {street} action.\n \nMoving onto the next hand.";
            if (reason == HandEndReason.NoMultiwayPostflopSims)
                errorMessage = $"There are no further solves available for this {street} action.\n \nThis most commonly occurs in multiway pots (solvers aren't so good at those yet).\n \nMoving onto the next hand.";

            await _interactionService.AlertAsync("Skipping Ahead", errorMessage); 
        }
        else if (reason == HandEndReason.MisplayedAndSkipped)
        {
            drillPosthandViewModel = null; // skip dialog entirely — user already committed via the detour modal
        }
        else if (reason == HandEndReason.ErrorRetry)
        {
            drillPosthandViewModel = null;
        }
        else if (IsSittingOutNextHand && !IsSessionEnding)
        {
            // No dialog to show here.
            IsSittingOutNextHand = false;
            IsSittingOut = true;
            PlayerActionOptions = new ObservableCollection<PlayerStrategyOption>();
        }
        else if (UserConfig.Settings.Drills.PauseAfterHands)
        {
            drillPosthandViewModel = CreatePosthandDialog(DrillPauseReason.PauseAfterEveryHand);
        }
        else if (HasReachedTargetHandCount)
        {
            drillPosthandViewModel = CreatePosthandDialog(DrillPauseReason.EndOfSession);
        }

        if (drillPosthandViewModel != null)
        {
            PlayerActionOptions = new ObservableCollection<PlayerStrategyOption>();

            drillPosthandViewModel.ForceSessionEnd = IsSessionEnding;
            // Completes when the dialog raises Closed, with its RequestResult, which may be null.
            var resultTask = new TaskCompletionSource<DrillPauseDecision?>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler? onClosed = (sender, _) =>
            {
                if (sender is DrillPosthandViewModel vm)
                    resultTask.TrySetResult(vm.RequestResult);
            };
            drillPosthandViewModel.Closed += onClosed;
            ActivePosthandDialog = drillPosthandViewModel;
            DrillPauseDecision? pauseDecision;
            try
            {
                pauseDecision = await resultTask.Task;
            }
            finally
            {
                // Unsubscribes, and clears ActivePosthandDialog only if no other dialog has
                // replaced this one.
                drillPosthandViewModel.Closed -= onClosed;
                if (ReferenceEquals(ActivePosthandDialog, drillPosthandViewModel))
                    ActivePosthandDialog = null;
            }

            // After SitOut, the session panel opens half a second later. EndSession and
            // ReviewHands both end the session, PlayNextHand clears the sit-out flag, and a null
            // result does nothing more.
            if (pauseDecision == DrillPauseDecision.SitOut)
            {
                IsSittingOut = true;

                await Task.Delay(500);
                IsSessionPanelOpen = true;
            }
            else if (pauseDecision is DrillPauseDecision.EndSession or DrillPauseDecision.ReviewHands)
            {
                await EndSession();
            }
            else if (pauseDecision == DrillPauseDecision.PlayNextHand)
            {
                IsSittingOutNextHand = false;
            }
        }

        // Reached on every path that does not return early, so the table is cleared before the
        // next hand.
        PokerTable.ClearAllCards();
    }

    private async Task SetupTable(DrillGame drillGame, GameState gameState)
    {
        var pokerSim = drillGame.Configuration.PokerSim;
        // Stacks are shown in big blinds, rounded to two places; for example, 20000 chips at a
        // 200-chip big blind gives 100.
        var stackSizes = gameState.Players.ToDictionary(p => p.AbsolutePosition, p => (float)Math.Round(p.ChipsInStack / gameState.BbInChips, 2));
        // Players who posted nothing are skipped, and a zero big blind yields no bets rather than
        // a division by zero.
        var preflopBets = gameState.Players
            .Where(p => p.ChipsOut > 0f && gameState.BbInChips > 0f)
            .Select(p => p.ChipsOut / gameState.BbInChips)
            .ToList();
    
        await PokerTable.SetupTable(pokerSim.TableSize, stackSizes, drillGame.HeroPosition, preflopBets, pokerSim.StraddleType, null, drillGame.HeroPosition);
        await LoadPlayerAvatarsAndUsernames(drillGame);

        foreach (var player in PokerTable.Players)
        {
            // Cards come from the game state, matched by absolute position; seats with no entry
            // keep their current cards.
            var cards = gameState.Players.FirstOrDefault(p => p.AbsolutePosition == player.AbsolutePosition)?.Cards;
            if (cards != null)
                player.SetCards(cards);

            // Only the hero in a leaderboard drill gets the action timer length.
            if (player.AbsolutePosition == drillGame.HeroPosition && _drillType == DrillType.Leaderboard)
                player.TimerDuration = _actionTimeoutDuration;
        }
    }

    /// <summary>
    /// Asks the user whether to retry a failed drill fetch or finish the session.
    /// Returns <c>true</c> when the caller should retry the current drill, <c>false</c>
    /// when the session has been ended (caller should stop driving further drills).
    /// </summary>
    private async Task<bool> AskToRetryOrEnd(string message, bool isReplay)
    {
        // A replay retry reloads the same replay, while a normal retry skips the hand, so the hint
        // wording differs.
        var hint = isReplay
            ? "Please choose 'retry' to reload this replay or 'end' to finish your session."
            : "Please choose 'retry' to skip the hand or 'end' to finish your session.";
        var choice = await PromptForRetryOrEnd($"{message}\n\n{hint}", "Error");

        // A non-accepted choice has already ended the session inside PromptForRetryOrEnd.
        return choice == PromptResult.Accepted;
    }

    private async Task OnPaywallException(
        SolverLoadException sle)
    {
        // Leaderboard drills report a separate paywall reason.
        var reason = IsLeaderboardDrill
            ? PaywallReason.DrillSolverLeaderboard
            : PaywallReason.DrillSolver;
        var accepted = await _paywallService.ShowPaywall(
            PaywallRequest.ForError(reason, sle.ApiError));
        // A declined paywall ends the session; an accepted one returns with no further action
        // here.
        if (!accepted)
        {
            await EndHand(HandEndReason.ErrorEndSession);
        }
    }

    private Task<bool> OnStartDrillTimeout(bool isReplay = false)
    {
        return AskToRetryOrEnd("Loading the next drill took too long.", isReplay);
    }

    /// <summary>
    /// Any result other than Accepted, such as a dismissal, ends the session before the result is
    /// returned.
    /// </summary>
    private async Task<PromptResult> PromptForRetryOrEnd(string message, string title = "Error")
    {
        var result = await PromptForRetry(message, "End", title);
        if (result != PromptResult.Accepted)
        {
            await EndHand(HandEndReason.ErrorEndSession);
        }
        return result;
    }
    
    private void RevealVillainCards(Dictionary<AbsolutePosition, List<string>> villainCards, TimeSpan? cardRevealDuration = null, bool showFolded = false)
    {
        // Positions with no seat on the table are skipped.
        foreach (var (playerPosition, cards) in villainCards)
        {
            var playerOnTable = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == playerPosition);
            if (playerOnTable != null)
            {
                // The reveal duration, when given, is set before SetCards so the new cards use it.
                if (cardRevealDuration.HasValue)
                {
                    playerOnTable.CardRevealDuration = cardRevealDuration.Value;
                }
                playerOnTable.SetCards(cards);
                // Folded players still receive their cards but show them only when showFolded is
                // set.
                if(showFolded || !playerOnTable.HasFolded)
                    playerOnTable.IsShowingCards = true;
            }
        }
    }
    private void StartNewSession()
    {
        // With no configuration there is nothing to prefetch, so no session starts.
        if (_drillConfiguration == null)
        {
            return;
        }

        ResetSessionState();
        // A new session gets a new session id and rotation from the factory, as the page's first
        // presentation starts them.
        _drillGameFactory.StartPrefetch(_drillType, _rotationConfigurations ?? new List<DrillConfiguration> { _drillConfiguration }, _opponentDrillBehavior);
        RunSessionAsync();
    }

    private void ResetSessionState()
    {
        // Clears the history list that the accuracy and EV averages read from.
        DrillGameHistories.Clear();
        _sessionStartedAtUtc = DateTime.UtcNow;
        GamesCount = 0;
        CurrentScore = 0f;
        LatestHandScore = null;
        CurrentStreak = 0;
        BestStreak = 0;
        AvgEvDiff = 0m;
        AvgAccuracy = 0m;

        LastActionResult = null;
        IsRedecidingSpot = false;
        IsSittingOut = false;
        IsSittingOutNextHand = false;
        ShowDice = false;
        PlayerActionOptions = new ObservableCollection<PlayerStrategyOption>();
        IsShowing0FreqPlayError = false;
        IsShowing0FreqPlayErrorLeaderboard = false;

        PokerTable.ClearAllCards();

        // Clearing _hasSessionEnded lets EndHand show dialogs again in the new session.
        _hasSessionEnded = false;
        _sitBackInTcs = null;
        IsSessionEnding = false;
        IsInitialLoad = true;
        IsInLearningMode = false;
        HasStackSizeChanged = false;
        SessionState = DrillSessionState.Playing;
    }
    private void ShowHeroOptionsAndStartTimer(DrillGame drillGame, IReadOnlyList<DrillStrategyOption> options)
    {
        // Only bail when this invocation's hand itself has been cancelled (i.e. a new hand has
        // truly taken over).
        if (_currentHandCts?.IsCancellationRequested ?? true)
            return;

        var playerOnTable = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == drillGame.HeroPosition);
        if (playerOnTable != null && _drillType == DrillType.Leaderboard)
            playerOnTable.TimerDuration = _actionTimeoutDuration;

        // Random.Next excludes its upper bound, so the roll falls in 1 to 100.
        RandomNumber = Random.Shared.Next(1, 101);
        // Resetting the reroll count lets the randomizer command run again this turn.
        _randomizerCount = 0;
        RollRandomizerCommand.NotifyCanExecuteChanged();
        SetHeroOptions(options);
        // Set after the options appear, so the decision duration measured in
        // RunInteractiveHeroDecision starts from here.
        _heroActionStartTime = DateTime.UtcNow;

        if (playerOnTable != null)
            playerOnTable.IsActing = true;
    }

    private void StopHeroTimer(DrillGame? drillGame = null)
    {
        // With no game passed in, falls back to the current drill game.
        drillGame ??= _drillGame;
        var playerOnTable = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == drillGame?.HeroPosition);
        if (playerOnTable != null)
            playerOnTable.IsActing = false;
    }

    /// <summary>
    /// Maps the retry flag to a replay outcome: true asks for a retry, false stops.
    /// </summary>
    private static ReplayOutcome ToReplayOutcome(bool retryRequested) =>
        retryRequested ? ReplayOutcome.RetryRequested : ReplayOutcome.Stopped;
}
