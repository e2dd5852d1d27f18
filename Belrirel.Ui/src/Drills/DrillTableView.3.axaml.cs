/*
 * Tracks a drill session's state as observable properties and provides commands to re-deal a hand,
 * record the hero's choice, show decision detail and open hero actions in the sim browser. A
 * change to the last action result, the redeciding flag or the reveal flag rebuilds the session
 * detail text through RefreshSessionDetail, which clears every detail string and refills them only
 * for informational decisions. RollRandomizer can run only after the session has ended. It
 * repopulates the randomizer, rebuilds the drill's bets and players, and advances play to a
 * playable spot. Both navigation and route restoration start a drill.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media;
using Avalonia.Threading;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Core;
using Belrirel.Core.Drills;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Color = Avalonia.Media.Color;

namespace Belrirel.Ui.Features.Drills;

[PageRoute("drill", typeof(DrillTableRouteState), typeof(DrillTableView))]
public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    [ObservableProperty]
    public partial DrillDecisionDetailViewModel? ActiveDecisionDetail { get; set; }

    [ObservableProperty]
    public partial int BestStreak { get; set; }

    /// <summary>
    /// A change here also raises a change notification for SitOutScore, so bindings to that value
    /// refresh as well.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SitOutScore))]
    public partial bool IsLeaderboardDrill { get; set; }

    [ObservableProperty]
    public partial bool IsShowing0FreqPlayError { get; set; }

    [ObservableProperty]
    public partial bool IsShowing0FreqPlayErrorLeaderboard { get; set; }

    [ObservableProperty] public partial bool IsInLearningMode { get; set; }

    [ObservableProperty]
    public partial bool IsDrillLoading { get; set; }

    [ObservableProperty]
    public partial bool IsInitialLoad { get; set; }

    [ObservableProperty] public partial PlayerStrategyOption SelectedBetOption { get; set; }
    [ObservableProperty] public partial float BiggestStack { get; set; }
    [ObservableProperty] public partial bool HasStackSizeChanged { get; set; }
    [ObservableProperty] public partial bool HandHasNoPostflopSolutions { get; set; }
    [ObservableProperty] public partial DrillSessionState SessionState { get; set; }
    [ObservableProperty] public partial DrillPosthandViewModel? ActivePosthandDialog { get; set; }

    /// <summary>
    /// The generated setter only calls change handlers when the value differs. If the reveal flag
    /// was true, clearing it runs its own handler, so the detail is rebuilt twice. The direct call
    /// covers the case where the flag was already false.
    /// </summary>
    partial void OnLastActionResultChanged(LastActionResult value)
    {
        HasRevealedRedecidingSpot = false;
        RefreshSessionDetail();
    }

    partial void OnIsRedecidingSpotChanged(bool value)
    {
        HasRevealedRedecidingSpot = false;
        RefreshSessionDetail();
    }

    partial void OnHasRevealedRedecidingSpotChanged(bool value)
    {
        RefreshSessionDetail();
    }

    /// <summary>
    /// Enabled through CanSitBackIn; it only asks for the next drill to be loaded.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanSitBackIn))]
    private void SitBackIn()
    {
        TryLoadNextDrill();
    }

    [RelayCommand]
    private async Task EndSession()
    {
        await ExitFromSession();
    }

    [RelayCommand(CanExecute = nameof(CanRollRandomizer))]
    private void RollRandomizer()
    {
        // Both are required before any state is touched; a null throws ArgumentNullException and
        // leaves the drill unchanged.
        ArgumentNullException.ThrowIfNull(ActiveDrill);
        ArgumentNullException.ThrowIfNull(ActiveRandomizer);

        HasStackSizeChanged = false;
        // The position is reset to zero before Populate, so the randomizer fills from the start
        // with the seeded strategy provider.
        ActiveRandomizer.DrillPosition = 0;
        ActiveRandomizer.Populate(_seededStrategyProvider);
        ActiveDrill.BetPercentages = new BetPercentages(ActiveRandomizer.BetOption.BetPercentages);
        ActiveDrill.Ev = ActiveRandomizer.BetOption.AverageEv;
        // Single throws unless the strategy tree holds exactly one preflop decision node.
        ActiveDrill.PreFlopActions = ActiveDrill.StrategyTree
            .Single(n => n.Decision.DrillType == DrillType.Preflop).Decision.Actions
            .Select(a => a.ToAction()).ToList();
        ActiveDrill.Players = ActiveRandomizer.Players;

        ActiveRandomizer.BetSizes = ActiveRandomizer.GetBetSizes(ActiveDrill.StrategyTree);

        var newLastNextAction = new PlayerAction(
            Action.Special,
            previewSpecialInit: ActiveRandomizer.PreviewSpecialInit,
            handSeed: ActiveDrill.RandomizerInitial);
        // The seed is read from the previous LastNextActionResult, not from the special action
        // just built.
        ActiveDrill.HandSeed = LastNextActionResult.NextState.Randomizer.Seed;
        var controller = GetDrillController();
        var view = GetDrillView();
        // Players are auto-folded up to the hero's position in the forged hand, then the strategy
        // manager takes the first step forward.
        newLastNextAction = controller.AutoFoldPlayersToCallOrToRaise(newLastNextAction, view.ForgedHand2, HeroPosition);
        newLastNextAction = strategyManager.GetNextActions(newLastNextAction, newLastNextAction.NextState.Randomizer);

        // Play keeps advancing until some involved player is to call, or a hole-card entry
        // satisfies isHeroHandStatus. The loop has no other exit.
        while (!newLastNextAction.NextState.InvolvedPlayers.Any(p => p.Status == PlayerStatus.ToCall)
            && !newLastNextAction.NextState.ForgedHand.PlayerHoleCards.Any(isHeroHandStatus))
            newLastNextAction = strategyManager.GetNextActions(newLastNextAction, newLastNextAction.NextState.Randomizer);

        UpdatePlayerSprites(newLastNextAction.NextState, andHeroFromFile: null);
        newLastNextAction.NextState.ScreenAction = ScreenAction.Play;
        // A preview is computed only when no fold options exist, and it is based on the previous
        // result rather than the new one.
        if (ActiveDrill.DrillResult.FoldOptions == null)
        {
            ActiveDrill.DrillResult.PreviewActionResult =
                strategyManager.PreviewDrillResult(LastNextActionResult);
        }

        // Leaving Ended makes CanRollRandomizer return false.
        SessionState = DrillSessionState.Playing;
        this.IsRedecidingSpot = false;
        this.HasRevealedRedecidingSpot = false;
        _initialANextActionResult = newLastNextAction;
        TryTakeTurnForCpu(newLastNextAction);
        SetupDialogs(newLastNextAction);

        // When someone is to call, the state is stored and waits for the hero's input; otherwise
        // TakeTurn advances it immediately.
        if (newLastNextAction.NextState.Players.Any(p => p.Status == PlayerStatus.ToCall))
            LastNextActionResult = newLastNextAction;
        else
            TakeTurn(newLastNextAction);
    }

    private bool CanRollRandomizer()
    {
        return SessionState == DrillSessionState.Ended;
    }

    protected override async Task OnNavigatedToAsync()
    {
        base.OnNavigatedToAsync();
        // The drill is started after the base navigation handling.
        await BeginDrillAsync();
    }

    public void RestoreRoute(Uri location, IServiceProvider services)
    {
        // The location is wrapped in navigation args with a fresh Guid; the service provider is
        // not used.
        TryBeginDrillFromRoute(new NavigationArgs(location, Guid.NewGuid(), "Location"));
    }

    [RelayCommand]
    private void SetHeroAction(PlayerStrategyOption o)
    {
        // The controller turns the chosen option into a new result, and TakeTurn then continues
        // play from that result.
        var controller = GetDrillController();
        SelectedBetOption = o;
        LastNextActionResult = controller.PlayerSetHeroAction(PlayerStrategyOptions, o);
        this.TakeTurn(lastState: LastNextActionResult);
    }

    [RelayCommand]
    private void ToggleSessionPanel()
    {
        IsSessionPanelOpen = !IsSessionPanelOpen;
    }

    private void RefreshSessionDetail()
    {
        // Every field is blanked first, so a non-informational decision leaves the panel empty
        // instead of showing stale text.
        SessionDetailLine1 = string.Empty;
        SessionDetailLine1Bold = string.Empty;
        SessionDetailLine2 = string.Empty;
        SessionDetailLine3 = string.Empty;
        SessionDetailReplayScreenAction = ScreenAction.Fold;
        AmountForInformationalDecisionText = string.Empty;
        DecisionAmountText = string.Empty;

        if (!LastNextActionResult.NextState.IsInformationalDecision)
            return;

        // A preflop all-in gets fixed wording; any other action uses the action's description.
        SessionDetailLine1 = LastNextActionResult.NextState is { NextAction.DrillType: DrillType.Preflop, NextAction.Action: Action.Allin }
            ? "You open-shoved."
            : $"You chose to {LastNextActionResult.NextAction.Action.GetDescription()}";
        SessionDetailReplayScreenAction = LastNextActionResult.NextState.ScreenAction;

        // The amount line is only added for all-in or over actions, and only when the controller
        // returns non-blank text.
        if (IsAllInOrOverAction(LastNextActionResult.NextAction))
        {
            AmountForInformationalDecisionText =
                Controller.GetAmountForInformationalDecisionText(LastNextActionResult.NextState);
            if (!string.IsNullOrWhiteSpace(AmountForInformationalDecisionText))
                SessionDetailLine1Bold = $"For {AmountForInformationalDecisionText}.";
        }

        // When the preview has a next action, line two describes it. For a replay showing a fold,
        // a hero who has since folded is shown as folding.
        if (LastNextActionResult.PreviewActionResult?.NextAction is { } previewAction)
        {
            var displayAction = SessionDetailReplayScreenAction == ScreenAction.Fold
                ? ResolveNowFoldedDisplayAction(previewAction, LastNextActionResult)
                : previewAction;
            SessionDetailLine2 = GetSessionDetailLine2(displayAction, hasBeenRevealed: HasRevealedRedecidingSpot);

            if (IsAllInOrOverAction(displayAction))
            {
                DecisionAmountText =
                    Controller.GetAllInOrOverAnnouncement(displayAction, LastNextActionResult.PreviewActionResult.NextState,
                        player: null, isLeaderboard: true);
            }

            // Returning here keeps the end-of-hand fallback below from overwriting line two.
            return;
        }

        // With no preview action the hand ends; the wording depends on whether the spot has been
        // revealed.
        SessionDetailLine2 = HasRevealedRedecidingSpot
            ? "Based on your decision, you would end the hand."
            : "Based on your decision, the hand would end.";
    }

    /// <summary>
    /// Returns a fold only if the hero has folded and meets one of two conditions. Either a
    /// Hero-status player called a bet or raise after the hero's action and is not folded, or the
    /// hero shoved preflop. Null Players counts as no match.
    /// </summary>
    private static PlayerAction ResolveNowFoldedDisplayAction(PlayerAction previewAction, LastActionResult sessionResult)
    {
        var nextState = sessionResult.NextState;
        var heroFormerlyActionable = nextState.Players?.Any(p =>
            p.Status == PlayerStatus.Hero &&
            (p.State & PlayerStatus.AfterHeroAction) != 0 &&
            (p.State & PlayerStatus.CalledBetOrRaise) != 0 &&
            (p.State & PlayerStatus.Folded) == 0) ?? false;
        var heroPastAllIn = sessionResult.NextAction is { DrillType: DrillType.Preflop, Action: Action.Allin };

        if (!heroFormerlyActionable && !heroPastAllIn)
            return previewAction;

        var heroNewlyFolded = nextState.Players?.Any(p =>
            p.Status == PlayerStatus.Hero &&
            (p.State & PlayerStatus.Folded) != 0) ?? false;
        return heroNewlyFolded ? new PlayerAction(Action.Fold) : previewAction;
    }

    /// <summary>
    /// Depends on the declared order of Action: Allin, plus every value above it up to OverAction3,
    /// counts as all-in or over.
    /// </summary>
    private static bool IsAllInOrOverAction(PlayerAction action) =>
        action.Action == Action.Allin || (action.Action > Action.Allin && action.Action <= Action.OverAction3);

    [RelayCommand]
    private async Task ShowLastDecisionDetail()
    {
        // The preview is computed lazily on a worker thread and cached on the result, so later
        // calls reuse it.
        if (LastNextActionResult.PreviewActionResult is null)
            LastNextActionResult.PreviewActionResult =
                await Task.Run(() => strategyManager.PreviewDrillResult(LastNextActionResult));

        // Reports correctness, the aggregate action percentage and whether the preview action was
        // preflop.
        _callBalanceService.OnDecisionEvaluated(
            LastNextActionResult.PreviewActionResult.IsCorrectDecision,
            LastNextActionResult.PreviewActionResult.AggregateActionPercentage,
            LastNextActionResult.PreviewActionResult.NextAction?.DrillType == DrillType.Preflop);

        ActiveDecisionDetail = DrillDecisionDetailViewModel.FromResult(LastNextActionResult, ActiveDrill!);
    }

    [RelayCommand]
    private void LaunchDrillHistoryInSimBrowser(DrillGameHistory history)
    {
        // Passes the current drill along with the chosen history.
        LaunchDrillHistoryInSimBrowserWithDrill(history, ActiveDrill);
    }

    [RelayCommand]
    private void LaunchHeroActionInSimBrowser(DrillHeroAction heroAction)
    {
        ArgumentNullException.ThrowIfNull(ActiveDrill);

        // Builds a child copy whose game history is made from the hero's nodes. Nodes that show
        // all solutions use the chosen action directly; the others resolve a solution, passing
        // HeroReDecideAction through unchanged and wrapping other drill types in a new DrillType.
        // Null results are dropped.
        var solution = ActiveDrill.CopyForChild(gameHistory:
            ActiveDrill.StrategyTree
                .Where(sol => sol.ResponsiblePlayer.IsHero)
                .Select(hero =>
                    hero.ShowAllDrillSolutions
                        ? heroAction.DrillAction
                        : hero.GetSolution(
                            heroAction.DrillAction.DrillType == DrillType.HeroReDecideAction
                                ? heroAction.DrillAction.DrillType
                                : new DrillType(heroAction.DrillAction.DrillType),
                            heroAction.DrillAction,
                            LastNextActionResult.PreviewActionResult?.IsHeroOutOfPosition ?? false, atLeastOneRedecideSpotWasFound: true,
                            isDominating: ActiveDrill.Nodes?.FirstOrDefault(d => ActiveDrill.Action?.Any(a => a.DrillType == heroAction.DrillAction.DrillType) == true)?.IsDominating == true))
                .Where(n => n is not null)
                .Cast<DrillNode>()
                .ToList(),
            isSimulation: true);

        // The chosen action is appended as its own node on the copy.
        solution.Nodes!.Add(new DrillNode(new RangeSelector { Action = [heroAction.DrillAction] }));
        // The review request is built from the copy and the sim browser's last state. The
        // navigation task is discarded, so this method does not wait for it.
        MainWindow!.SimBrowserNavigationArgs = new NavigationArgs(
            "drills101-review",
            Guid.NewGuid(),
            new DrillReviewRequest(solution.CloseAndStartNewSimulationFromDrillHistory(MainWindow.LastSimBrowserState)));
        _ = this.Navigate(new Uri("simulation", UriKind.Relative));
    }

    /// <summary>
    /// A change here rebuilds the session detail text, which switches the wording between hero and
    /// hand perspective.
    /// </summary>
    [ObservableProperty]
    public partial bool HasRevealedRedecidingSpot { get; set; }

    private abstract partial record AgentDecisionResult
    {
        /// <summary>
        /// The private constructor limits derived records to the nested Cancelled and Timeout
        /// cases.
        /// </summary>
        private AgentDecisionResult()
        {
        }

        public sealed record Cancelled : AgentDecisionResult;

        public sealed partial record Timeout : AgentDecisionResult
        {
        }
    }
}
