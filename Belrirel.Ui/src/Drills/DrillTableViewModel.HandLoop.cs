/*
 * Runs one drill hand after another. LoadNextDrillAsync resets the per-hand state, applies the
 * free-tier leaderboard cap, disposes the previous game and fetches the next one from the factory
 * under a 15-second timeout. PlayUntilEnd pulls steps from that game in a loop: it paints
 * board-dealt steps, sends agent-to-act steps through RunAgentTurn and commits the chosen option,
 * and hands terminal steps to HandleHandEnded. HandleHandEnded deals the villain cards, paces the
 * reveal and calls EndHand with the mapped reason. The methods share _drillGame, _currentHandCts
 * and _gameState, so a game must be loaded before PlayUntilEnd has anything to play.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Core.Drills;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    /// <summary>
    /// The early returns before the try block keep the previous _drillGame. Once the try block
    /// starts, the old game is disposed and the field is set to null, so a failed fetch leaves no
    /// game and PlayUntilEnd then returns at once.
    /// </summary>
    private async Task LoadNextDrillAsync()
    {
        if (HasReachedTargetHandCount)
        {
            await EndHand(HandEndReason.TargetHandsReached);
            return;
        }

        // Cancelling the old source stops any PlayUntilEnd or delay that captured it as
        // localGameCts. Using a disposed source's Token later throws ObjectDisposedException,
        // which PlayUntilEnd catches quietly.
        _currentHandCts?.Cancel();
        _currentHandCts?.Dispose();
        _currentHandCts = new CancellationTokenSource();

        // These two flags are cleared on every load, so a stack change or a missing postflop
        // solution is reported only for the hand that caused it.
        HasStackSizeChanged = false;
        HandHasNoPostflopSolutions = false;

        if (_currentHandCts.IsCancellationRequested)
        {
            return;
        }

        IsInLearningMode = false;
        IsRedecidingSpot = false;

        // A new hand starts with no score submitted.
        _isCurrentHandScoreSubmitted = false;

        // When the user is sitting out, the per-hand flags are reset but no game is fetched.
        if (IsSittingOut)
        {
            return;
        }

        // Re-check the cap on every iteration. Free-tier users only.
        if (_drillType is DrillType.Leaderboard && !_userSessionManager.HasValidSubscription())
        {
            // If the check returns an error, the cap is skipped and loading goes on. On success,
            // the remaining play count is broadcast whether or not another play is allowed.
            var canPlay = await _cloudDrillService.CanPlayLeaderboardDrill(_currentHandCts.Token);
            if (!canPlay.IsError)
            {
                GlobalMessenger.Send(new LeaderboardUsageUpdatedMessage(canPlay.Value.RemainingPlays));

                if (!canPlay.Value.CanPlay)
                {
                    // The session ends only when ShowPaywall returns false. On true, loading falls
                    // through and fetches the next game.
                    var showUpsell = await _paywallService.ShowPaywall(PaywallReason.LeaderboardUsageLimitReached);
                    if (!showUpsell)
                    {
                        await EndHand(HandEndReason.ErrorEndSession);
                        return;
                    }
                }
            }
        }

        // This check runs after the cap check. Without a configuration the drill shows an alert
        // and closes the page.
        if (_drillConfiguration == null)
        {
            await _interactionService.AlertAsync("Error", "Drill type and configuration were not set prior to starting the drill");
            Close();
            return;
        }

        try
        {
            // The spinner is shown only for the first load of the session. The finally block
            // clears it on every exit path.
            if (IsInitialLoad)
            {
                IsDrillLoading = true;
            }

            // Dispose previous drill (stops engines, releases threads)
            _drillGame?.Dispose();
            _drillGame = null;

            // The 15-second timeout applies only to the fetch and is separate from the hand token.
            // The using declaration disposes it when the try block exits.
            using var fetchCts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            var result = await _drillGameFactory.NextGame(fetchCts.Token);

            if (result.IsError)
            {
                if (result.Error.Exception is SolverLoadException solverLoadException)
                {
                    await OnSolverLoadException(solverLoadException, nameof(LoadNextDrillAsync));
                    return;
                }

                // A client cancellation counts as a timeout only when this fetch's own timer
                // fired. Any other cancellation returns silently.
                if (result.Error.Kind == ApiErrorKind.ClientCanceled)
                {
                    if (fetchCts.IsCancellationRequested)
                    {
                        await OnStartDrillTimeout();
                        return;
                    }

                    return;
                }

                // Unspecified errors that carry an exception go to the generic start-exception
                // handler. Every other error is logged with the drill context and offers a retry
                // prompt.
                if (result.Error.Kind == ApiErrorKind.Unspecified && result.Error.Exception != null)
                {
                    await OnStartDrillException(result.Error.Exception, nameof(LoadNextDrillAsync));
                    return;
                }

                _logger.LogError(
                    "Failed to start the next drill: {DrillType} {ConfigNodeId} {PokerSimId} {Details} {Kind} {StatusCode}",
                    _drillType,
                    _drillConfiguration.ForcedNodeIdDisplay,
                    _drillConfiguration.PokerSimIds.FirstOrDefault(),
                    result.Error.Details,
                    result.Error.Kind,
                    result.Error.StatusCode);
                await PromptForRetryOrEnd("Failed to start the next drill.");
                return;
            }

            _drillGame = result.Value;

            // The last-played time is recorded against the configuration the factory reports as
            // this game's source, falling back to the drill's own configuration when that is null.
            await UpdateLastPlayedOnAsync((_drillGameFactory.GetSourceConfiguration(_drillGame) ?? _drillConfiguration)
                .Id);

            var pokerSim = _drillGame.Configuration.PokerSim;

            // Zero means no stack has been seen yet, so the first game seeds BiggestStack and the
            // tolerance check below then finds no difference. For example, 100 followed by 100
            // sets no flag, while 100 followed by 40 stores 40 and sets HasStackSizeChanged.
            if (BiggestStack == 0)
            {
                BiggestStack = pokerSim.BiggestStack;
            }

            if (Math.Abs(pokerSim.BiggestStack - BiggestStack) > .001)
            {
                BiggestStack = pokerSim.BiggestStack;
                HasStackSizeChanged = true;
            }
        }
        catch (OperationCanceledException)
        {
            // ignored
        }
        catch (SolverLoadException solverLoadException)
        {
            await OnSolverLoadException(solverLoadException, nameof(LoadNextDrillAsync));
            return;
        }
        catch (Exception ex)
        {
            await OnStartDrillException(ex, nameof(LoadNextDrillAsync));
            return;
        }
        finally
        {
            // Finally also runs for the returns inside the try block, so even a failed fetch
            // clears IsInitialLoad and the spinner.
            IsInitialLoad = false;
            IsDrillLoading = false;
        }
    }

    /// <summary>
    /// PlayUntilEnd calls this only for games that are not replays. Villain cards are dealt first,
    /// and each end reason then picks its own pacing. Any exception, cancellation included, is
    /// logged here and rethrown to PlayUntilEnd.
    /// </summary>
    private async Task HandleHandEnded(
        DrillGame drillGame,
        DrillStep.HandEnded handEnded,
        CancellationTokenSource localGameCts)
    {
        LogReplaySnapshot(drillGame, handEnded);

        // This value feeds the ending delay of the showdown branch. The hero-folded branch passes
        // true directly.
        var hasHeroActed = drillGame.GetHistory().HeroActions.Any();

        using var apiCts = CreateTrackedCts();
        try
        {
            await drillGame.DealVillainCards(apiCts.Token);

            switch (handEnded.Reason)
            {
                // These reasons end the hand right away, with no reveal and no pauses.
                case DrillHandEndReason.NoPostflopSims:
                case DrillHandEndReason.PreflopOnlyComplete:
                case DrillHandEndReason.NoMultiwayPostflopSims:
                case DrillHandEndReason.AllInRunout:
                    await EndHand(FromEngine(handEnded.Reason)); // no cards to reveal
                    break;

                case DrillHandEndReason.HeroFolded:
                {
                    // The reveal delay depends on the drill pace and the RevealVillainCards
                    // setting. A value of zero skips the reveal entirely, and the cards are then
                    // cleared after the ending delay.
                    var heroFoldedRevealDelay = DrillDelays.GetRevealVillainCardsDelay(
                        UserConfig.Settings.Drills.DrillPace,
                        UserConfig.Settings.Drills.RevealVillainCards).RandomValue;
                    var endOfGameDelay = DrillDelays.GetDrillEndingDelay(
                        UserConfig.Settings.Drills.DrillPace,
                        hasHeroActed: true).RandomValue;

                    if (heroFoldedRevealDelay > 0)
                    {
                        var villainCards = drillGame.GetRemainingVillainCards();
                        RevealVillainCards(villainCards, TimeSpan.FromMilliseconds(heroFoldedRevealDelay), showFolded: true);
                        // Wait for configured duration
                        await Task.Delay(heroFoldedRevealDelay, localGameCts?.Token ?? CancellationToken.None);
                    }

                    PokerTable.ClearAllCards();
                    await Task.Delay(endOfGameDelay, localGameCts?.Token ?? CancellationToken.None);
                    await EndHand(FromEngine(handEnded.Reason));
                    break;
                }

                case DrillHandEndReason.Showdown:
                case DrillHandEndReason.OpponentsFolded:
                case DrillHandEndReason.DrillEndpoint:
                {
                    var villainCards = drillGame.GetRemainingVillainCards();

                    // The terminal state can be null. In that case the table keeps its last
                    // display.
                    if (handEnded.State is not null)
                    {
                        await UpdateDisplay(handEnded.State);
                    }

                    // The ending delay is split into 30%, 55% and 15%. For 2000 ms that gives 600
                    // ms before the reveal, 1100 ms with the cards shown and 300 ms after the
                    // table is cleared. The int casts truncate, so 1001 ms yields 300, 550 and
                    // 150.
                    var endOfGameDelay = DrillDelays.GetDrillEndingDelay(
                        UserConfig.Settings.Drills.DrillPace,
                        hasHeroActed).RandomValue;

                    // Delay before revealing villain cards (first pause)
                    await Task.Delay((int)(endOfGameDelay * 0.30), localGameCts?.Token ?? CancellationToken.None);

                    RevealVillainCards(villainCards, showFolded: false);

                    // Second pause with villain cards revealed
                    await Task.Delay((int)(endOfGameDelay * 0.55), localGameCts?.Token ?? CancellationToken.None);

                    PokerTable.ClearAllCards();

                    // Final pause before ending hand
                    await Task.Delay((int)(endOfGameDelay * 0.15), localGameCts?.Token ?? CancellationToken.None);
                    await EndHand(FromEngine(handEnded.Reason));
                    break;
                }

                default:
                    // An end reason not listed above throws. The throw goes through the catch
                    // below and is logged there.
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error while handling end of hand. DrillReplaySnapshot={DrillReplaySnapshot}",
                SerializeReplaySnapshot(null, null));
            throw;
        }
        finally
        {
            // The tracked source is removed before the using declaration disposes it.
            RemoveTrackedCts(apiCts);
        }
    }

    /// <summary>
    /// Maps each engine end reason one-to-one onto the UI's HandEndReason. Any unlisted value
    /// throws.
    /// </summary>
    private static HandEndReason FromEngine(DrillHandEndReason engineReason) => engineReason switch
    {
        DrillHandEndReason.Showdown => HandEndReason.Showdown,
        DrillHandEndReason.OpponentsFolded => HandEndReason.OpponentsFolded,
        DrillHandEndReason.HeroFolded => HandEndReason.HeroFolded,
        DrillHandEndReason.DrillEndpoint => HandEndReason.DrillEndpoint,
        DrillHandEndReason.NoPostflopSims => HandEndReason.NoPostflopSims,
        DrillHandEndReason.PreflopOnlyComplete => HandEndReason.PreflopOnlyComplete,
        DrillHandEndReason.NoMultiwayPostflopSims => HandEndReason.NoMultiwayPostflopSims,
        DrillHandEndReason.AllInRunout => HandEndReason.AllInRunout,
        _ => throw new ArgumentOutOfRangeException(nameof(engineReason), engineReason, null),
    };

    /// <summary>
    /// Loops the step buffer until the hand ends. Walks each step: the spectator
    /// step (<see cref="DrillStep.BoardDealt"/>) just paints the spectator state; the
    /// <see cref="DrillStep.AgentToAct"/> step routes to a bot (sim/replay) or to a hero
    /// (human or replay). Terminal steps end the hand. Failed steps surface the error and break out.
    /// </summary>
    private async Task PlayUntilEnd(bool isFirstPass = false)
    {
        // The game and the hand token are copied into locals, so a concurrent LoadNextDrillAsync
        // that replaces the fields does not redirect this loop. Cancelling the captured source
        // stops the loop at its next check.
        var drillGame = _drillGame;
        if (drillGame is null)
        {
            return;
        }

        var localGameCts = _currentHandCts;
        if (localGameCts is { IsCancellationRequested: true })
        {
            return;
        }

        using var apiToken = CreateTrackedCts();
        // In replays, terminal steps skip HandleHandEnded, spectator steps use fixed delays, and
        // errors set _replayFailed.
        var isReplay = drillGame.ReplaySnapshot is not null;

        var needsTableSetup = isFirstPass;
        try
        {
            var sw = Stopwatch.StartNew();
            IsDrillLoading = true;

            // The first step is fetched before the loop. Each branch that continues or breaks
            // fetches the next one itself. The stopwatch measures the time from each request, and
            // that latency is passed into the lead-in delays.
            var step = await drillGame.StepAsync(apiToken.Token);
            while (true)
            {
                if (localGameCts is { IsCancellationRequested: true })
                {
                    return;
                }

                var latency = (int)sw.Elapsed.TotalMilliseconds;

                var stepState = step.TryGetState();
                if (stepState != null)
                {
                    // The hero's cards come from the game, not from the step state. First throws
                    // if no player sits at the hero position.
                    stepState.Players.First(p => p.AbsolutePosition == drillGame.HeroPosition).Cards = drillGame.GetHeroHand();
                }

                _gameState = stepState;

                // First agent to act on a fresh game — apply table config before the UI
                // observes the state. Once.
                if (needsTableSetup && stepState != null)
                {
                    // The flag is cleared before awaiting, so the table is set up at most once per
                    // pass even if SetupTable yields.
                    needsTableSetup = false;
                    await SetupTable(drillGame, stepState);
                }

                // Board-dealt steps need no decision. The table is painted, the stopwatch is
                // restarted and the next step is requested.
                if (step is DrillStep.BoardDealt)
                {
                    // Spectator — just more cards for the table. No decision expected,
                    // nothing to submit. Just update and loop.
                    await PresentSpectatorStep(drillGame, stepState, latency, isReplay, localGameCts);
                    sw.Restart();
                    step = await drillGame.StepAsync(apiToken.Token);
                    continue;
                }

                // A replay that ends returns without the reveal sequence.
                if (step is DrillStep.HandEnded handEnded)
                {
                    IsDrillLoading = false;
                    if (!isReplay)
                        await HandleHandEnded(drillGame, handEnded, localGameCts);
                    return;
                }

                if (step is DrillStep.Failed failed)
                {
                    IsDrillLoading = false;
                    await HandleFailed(failed, isReplay);
                    return;
                }

                // AgentToAct — route to bot (sim/replay, submit immediately) or hero (human or replay).
                if (step is not DrillStep.AgentToAct agentStep)
                {
                    continue;
                }

                IsDrillLoading = false;

                // RunAgentTurn either waits on a bot or waits for the hero, and the result decides
                // whether to stop, end the hand or commit.
                var decisionResult = await RunAgentTurn(drillGame, agentStep, latency, localGameCts, apiToken.Token);

                switch (decisionResult)
                {
                    case AgentDecisionResult.Cancelled:
                        return;

                    case AgentDecisionResult.Timeout:
                        await EndHand(HandEndReason.PlayerTimeout);
                        return;

                    case AgentDecisionResult.MisplayedAndSkipped:
                        {
                            // A skipped misplay shows the ranges for the current state, clears the
                            // action buttons and ends the hand.
                            var heroState = drillGame.CurrentGameState;
                            if (heroState != null)
                                RangeDisplay.UpdateFromGameState(heroState);
                            PlayerActionOptions = [];
                            await EndHand(HandEndReason.MisplayedAndSkipped);
                            return;
                        }

                    case AgentDecisionResult.Submitted submitted:
                        {
                            var actorIsHero = agentStep.Position == drillGame.HeroPosition;
                            // Only an interactive hero updates the range display and stops the
                            // hero timer before committing. Bots and replay heroes skip both.
                            if (actorIsHero && agentStep.Agent.IsInteractive)
                            {
                                RangeDisplay.UpdateFromGameState(drillGame.CurrentGameState);
                                StopHeroTimer(drillGame);
                            }

                            // Committing can fail on its own. In that case the error is surfaced
                            // and the loop exits before any display update.
                            var step2 = await drillGame.CommitDecisionAsync(submitted.Option, apiToken.Token);
                            if (step2 is DrillStep.Failed f2)
                            {
                                await HandleFailed(f2, isReplay);
                                return;
                            }

                            var afterState = drillGame.CurrentGameState;
                            if (afterState != null)
                            {
                                _gameState = afterState;
                                await UpdateDisplay(afterState);
                            }

                            // Replay playback loop guard: if the hero just executed and we've
                            // reached the snapshot's ending NodeId, the recorded replay is
                            // done — treat it as an engine sign that the hand is over.
                            if (isReplay)
                            {
                                // Hero replay playback: pause so villain action has time to settle.
                                if (actorIsHero)
                                {
                                    // A fixed 500 ms pause after a replayed hero action, tied to
                                    // the hand token.
                                    await Task.Delay(500, localGameCts?.Token ?? CancellationToken.None);
                                }

                                // The replay stops at the snapshot's ending node, at a terminal
                                // node, or after the hero folds.
                                if (_gameState.NodeId == drillGame.ReplaySnapshot.EndingNodeId
                                    || _gameState.NodeType == NodeType.Terminal
                                    || (actorIsHero && submitted.Option.ActionType == ActionType.Fold))
                                {
                                    return;
                                }

                                // Have to break the loop or we keep showing the same street to the user the 2nd time to avoid some replay risks.
                                if (actorIsHero)
                                {
                                    // Hero replay moves straight to the next step without turning
                                    // the loading spinner on.
                                    sw.Restart();
                                    step = await drillGame.StepAsync(apiToken.Token);
                                    continue;
                                }
                            }

                            // Start spinning up on next street
                            sw.Restart();
                            // The break leaves the switch, not the loop, so the while loop handles
                            // the step that was just requested.
                            IsDrillLoading = true;
                            step = await drillGame.StepAsync(apiToken.Token);
                            break;
                        }

                    default:
                        return;
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // Disposal and cancellation end the loop quietly. Only replays record them as
            // failures.
            if (isReplay) _replayFailed = true;
        }
        catch (OperationCanceledException)
        {
            if (isReplay) _replayFailed = true;
        }
        catch (Exception e)
        {
            // Any other exception is logged, and the user sees an alert that the drill ended.
            if (isReplay) _replayFailed = true;
            _logger.LogError(e, "Unexpected error during drill gameplay");
            await _interactionService.AlertAsync("Unexpected error", "The drill has ended unexpectedly.", true);
        }
        finally
        {
            // The spinner is cleared and the tracked source released on every exit, including
            // cancellation.
            IsDrillLoading = false;
            RemoveTrackedCts(apiToken);
        }
    }

    /// <summary>Updates the table + badges for a spectator (board-dealt) step.</summary>
    private async Task PresentSpectatorStep(
        DrillGame drillGame,
        GameState? stepState,
        int latency,
        bool isReplay,
        CancellationTokenSource localGameCts)
    {
        // Replays wait a fixed 300 ms. Live play uses the villain lead-in delay, which depends on
        // pace, the last action, latency and whether more than two players are active. For
        // example, three active players count as multiway.
        var pokerSim = drillGame.Configuration.PokerSim;

        int delay;
        if (isReplay)
        {
            delay = 300;
        }
        else
        {
            // In live play the step state is assumed to be non-null here.
            var isMultiway = NodeId.GetActivePlayersAtNode(stepState!.NodeId, pokerSim.TableSize, pokerSim.StraddleType).Count > 2;
            delay = DrillDelays.GetVillainLeadInDelay(UserConfig.Settings.Drills.DrillPace, stepState.LastAction?.Type, isMultiway, latency).RandomValue;
        }

        await Task.Delay(delay, localGameCts?.Token ?? CancellationToken.None);
        await UpdateDisplay(stepState);
    }

    /// <summary>
    /// Routes an agent-to-act step: bot agents decide after a lead-in delay and return the result,
    /// hero agents wait on the UI (or replay) and return once a decision is made.
    /// </summary>
    private async Task<AgentDecisionResult> RunAgentTurn(
        DrillGame drillGame,
        DrillStep.AgentToAct agentStep,
        int latency,
        CancellationTokenSource localGameCts,
        CancellationToken apiToken)
    {
        // For a bot, cancellation during the delay or while choosing becomes Cancelled. Any other
        // exception propagates to PlayUntilEnd.
        var isHeroTurn = agentStep.Position == drillGame.HeroPosition;

        if (!isHeroTurn)
        {
            // Sim or replay — play back the villain action after a short delay.
            var pokerSim = drillGame.Configuration.PokerSim;
            var isMultiway = NodeId.GetActivePlayersAtNode(agentStep.State.NodeId, pokerSim.TableSize, pokerSim.StraddleType).Count > 2;
            var delay = DrillDelays.GetVillainLeadInDelay(UserConfig.Settings.Drills.DrillPace, agentStep.State.LastAction?.Type, isMultiway, latency).RandomValue;

            try
            {
                await Task.Delay(delay, localGameCts?.Token ?? CancellationToken.None);
                var option = await agentStep.Agent.ChooseActionAsync(agentStep.Context, apiToken);
                return new AgentDecisionResult.Submitted(option);
            }
            catch (OperationCanceledException)
            {
                return new AgentDecisionResult.Cancelled();
            }
        }

        // Hero turn — reveal cards, then wait for the user's (or the replay's) decision.
        var heroCards = PokerTable.Players.First(p => p.AbsolutePosition == agentStep.State.ActingPlayerPosition);
        var gamePlayer = agentStep.State.Players.First(p => p.AbsolutePosition == drillGame.HeroPosition);
        heroCards.SetCards(gamePlayer.Cards);
        heroCards.IsShowingCards = true;

        if (agentStep.Agent.IsInteractive)
        {
            var pokerSim = drillGame.Configuration.PokerSim;
            var isMultiway = NodeId.GetActivePlayersAtNode(agentStep.State.NodeId, pokerSim.TableSize, pokerSim.StraddleType).Count > 2;
            var delay = DrillDelays.GetHeroLeadInDelay(UserConfig.Settings.Drills.DrillPace, agentStep.State.LastAction?.Type, isMultiway, latency).RandomValue;
            // This delay is outside any try block, so cancelling it throws
            // OperationCanceledException, which PlayUntilEnd catches.
            await Task.Delay(delay, localGameCts?.Token ?? CancellationToken.None);
            await UpdateDisplay(agentStep.State);

            return await RunInteractiveHeroDecision(drillGame, agentStep, localGameCts);
        }

        // Replay heroes get no lead-in delay or display update here, and their decision is tied to
        // the API token.
        return await RunReplayHeroDecision(drillGame, agentStep, apiToken);
    }
}
