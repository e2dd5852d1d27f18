/*
 * Handles the sim browser page's route lifecycle and its trips to the aggregated and turn reports.
 * The constructor reads the feature flags, creates the sim manager, resolver access state, turn
 * heatmap, poker table and navigation model, and seeds the display selection groups from user
 * settings. OnRoutePresenting starts the initial load without awaiting it, and OnRoutePresented
 * awaits that load on first show. On later shows, OnRoutePresented follows any report line
 * captured by the messenger while the report page was open. OpenReport registers that listener
 * before navigating away, and FollowReportLine consumes the captured line. OnRouteReleased tears
 * everything down once.
 */
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.SimBrowser;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.Routes;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.SimBrowser.CustomSolves;
using Belrirel.Ui.Features.SimBrowser.TurnReport;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NotifyChangeProperty = CommunityToolkit.Mvvm.ComponentModel.NotifyPropertyChangedForAttribute;
namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    /// Node ids are colon-separated segments starting from "r:0", which WalkToReportNode relies on
    /// when it splits them. Each change re-evaluates whether ResetLineCommand can execute.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private string _currentNodeId = "r:0";
    
    /// <summary>
    /// Runs on every presentation, but only the first one starts activity tracking and the load of
    /// the requested sim and node.
    /// </summary>
    public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken cancellationToken = default)
    {
        // Cleared because OpenReport sets it to "Sim Browser" while a report is shown, and
        // returning to this page presents it again.
        BreadcrumbLabel = null;
        if (isFirstPresent)
        {
            _activitySessionId = _activityDurationTracker.StartActivity(new ActivityMetadata
            {
                ActivityType = ActivityType.SimBrowser,
                SimPackId = _spotSimId,
            });
            // Not awaited here, so presentation is not held up by the load. The task is kept so
            // OnRoutePresented can await it once presentation has finished.
            _routeLoading = Initialize(null, _spotNodeId, _spotReview, _spotSimId, _routeCustomSolveId);
        }
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The in-flight initial load: the requested sim + node, or its fallback.
    /// Completed once presentation has awaited and consumed it.
    /// </summary>
    public Task InitialLoad => _routeLoading ?? Task.CompletedTask;

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        // Let presentation complete first (e.g. close dialogs) before the trees visibly rebuild.
        if (isFirstPresent && _routeLoading is { } initialLoad)
        {
            await initialLoad;
            // Cleared after awaiting, so InitialLoad reports a completed task from then on and the
            // load is awaited only once.
            _routeLoading = null;
        }

        if (isFirstPresent)
        {
            // Runs only after the first load, so resolver access starts working against a loaded
            // page.
            _resolverAccess.OnFirstPresented();
        }

        if (!isFirstPresent)
        {
            // Only on a later presentation, which is when the page returns from the report that
            // may have sent a closing message.
            await FollowReportLine();
        }
    }

    public override ValueTask OnRouteReleased()
    {
        // Makes release idempotent: a second call returns before anything is cancelled or disposed
        // twice.
        if (_isReleased)
        {
            return ValueTask.CompletedTask;
        }

        _isReleased = true;
        _flopSolveWatch?.Cancel();
        _customSolveWait.Cancel();
        // The session exists only after a first presentation, so it may be null here. It is nulled
        // so it cannot be ended twice.
        if (_activitySessionId is { } activitySessionId)
        {
            _activityDurationTracker.EndActivity(activitySessionId);
            _activitySessionId = null;
        }

        StopResolveCooldownTimer();
        StopResolveAutoCloseTimer();
        // Detached before Release so that no IsLocked change raised during release reaches this
        // view model.
        _resolverAccess.PropertyChanged -= OnResolverAccessChanged;
        _resolverAccess.Release();
        TurnHeatmap.Dispose();
        CustomSolves.Dispose();
        _librarySolver?.Dispose();
        PokerTableModel.Dispose();
        CancelTeltetecHand();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Flags are read once here, so the Is*Enabled gates do not follow flag changes made after
    /// construction. User settings supply the starting display choices, with a fallback to the
    /// first option whenever a saved value is not offered.
    /// </summary>
    public SimBrowserViewModel(
        ISimManagerFactory simManagerFactory,
        Belrirel.Ui.Shared.Dialogs.IInteractionService interactionService,
        Belrirel.Ui.Features.Shared.Services.IClipboardService clipboardService,
        ISoundPlayer soundPlayer,
        ILauncherService launcherService,
        IMessenger messenger,
        Microsoft.Extensions.Logging.ILogger<SimBrowserViewModel> logger,
        Belrirel.Ui.Shared.Analytics.IAnalyticsReporter analyticsReporter,
        Belrirel.Ui.Shared.Analytics.IActivityDurationTracker activityDurationTracker,
        Belrirel.Ui.Utilities.AvatarService avatarService,
        Belrirel.Ui.Utilities.PaywallService paywallService,
        Belrirel.Ui.Utilities.UserSessions.UserSessionManager userSessionManager,
        LoginViewModel loginViewModel,
        Belrirel.Ui.Features.Shared.Services.PreflopNodeNavigationTreeCache preflopNodeNavigationTreeCache,
        Belrirel.Ui.Shared.FeatureFlags.FeatureFlagService featureFlags,
        ITurnReportService turnReportService,
        ISimResolverService simResolverService,
        CustomSolveSizingStore sizingStore,
        ICustomSolveService customSolveService,
        IFlopSolveService flopSolveService)
    {
        // Each gated feature pairs an on flag with an org-only flag. The Is*Enabled properties
        // combine each pair with IsOrganizationMember.
        _isAggregatedReportFlagOn = featureFlags.IsEnabled("reports.aggregated");
        _isAggregatedReportOrgOnly = featureFlags.IsEnabled("reports.aggregated.org-only");
        _isTurnReportFlagOn = featureFlags.IsEnabled("reports.turn");
        _isTurnReportOrgOnly = featureFlags.IsEnabled("reports.turn.org-only");
        _isFlopSolverFlagOn = featureFlags.IsEnabled("solver.flop");
        _isFlopSolverOrgOnly = featureFlags.IsEnabled("solver.flop.org-only");
        _simManagerFactory = simManagerFactory;
        _simManager = _simManagerFactory.Create();
        _interactionService = interactionService;
        _clipboardService = clipboardService;
        _launcherService = launcherService;
        _logger = logger;
        _analyticsReporter = analyticsReporter;
        _activityDurationTracker = activityDurationTracker;
        _avatarService = avatarService;
        _paywallService = paywallService;
        _userSessionManager = userSessionManager;
        _loginViewModel = loginViewModel;
        _preflopNodeNavigationTreeCache = preflopNodeNavigationTreeCache;

        _simResolverService = simResolverService;
        _sizingStore = sizingStore;
        _customSolveService = customSolveService;
        _customSolveWait = new CustomSolveWait(customSolveService);
        _flopSolveService = flopSolveService;
        CustomSolves = new CustomSolvesListModel(
            flopSolveService,
            OpenListedSolve,
            CancelListedSolve,
            StartSolveFromList,
            OnSolveRenamed,
            logger,
            null);

        // Organization members get an Included capability without a paywall read, and everyone
        // else reads the "solver.flops.daily" capability. The last delegate reads
        // IsSimResolverEnabled lazily, so the gate in force at call time is used.
        _resolverAccess = new SimResolverAccessState(
            ct => _userSessionManager.HasOrganizationMemberRole()
                ? Task.FromResult(new CapabilityRead(CapabilityAccess.Included, null!))
                : _paywallService.ReadCapabilityAsync("solver.flops.daily", ct),
            ct => _paywallService.ShowCapabilityPaywallAsync(PaywallReason.SimResolver, "solver.flops.daily", ct),
            _paywallService.CatchUpLaggingTokenAsync,
            () => (_userSessionManager.GetUserId(), GlobalValues.ActiveApiUri),
            () => IsSimResolverEnabled,
            _logger);
        // Forwards IsLocked changes as IsSimResolverLocked. The handler is removed in
        // OnRouteReleased.
        _resolverAccess.PropertyChanged += OnResolverAccessChanged;
        _teltetecHandBuilder = new Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder.TeltetecHandBuilder(_interactionService);
        Messenger = messenger;
        // The heatmap navigates through GoToTurnCard and turns a report error into a turn-report
        // paywall request.
        TurnHeatmap = new TurnHeatmapViewModel(
            turnReportService,
            logger,
            GoToTurnCard,
            error => _paywallService.ShowPaywall(PaywallRequest.ForError(PaywallReason.TurnReport, error)));

        // Create PokerTableModel without auto-reveal cards (controlled by navigation selection)
        PokerTableModel = new PokerTableModel(true, UserConfig.Settings.Animation.IsEnabled, soundPlayer);
        Navigation = new NodeNavigationModel
        {
            ShowTooltip = true,
            ShowGeometricBetSizes = UserConfig.Settings.Browser.ShowGeometricBetSizes,
            NodeSelectedCommand = GoToNodeFromUiCommand,
            SelectionAlertCommand = ShowSelectionAlertCommand,
            ToggleTeltetecDecisionNodeCommand = ToggleTeltetecDecisionPointCommand,
            PreflopFrequencySource = new PreflopFrequencySource(ComputePreflopFrequenciesAsync),
        };
        // Keeps the navigation model's range display in step with the filtered range model each
        // time RangeDisplay replaces it.
        RangeDisplay.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(RangeDisplay.FilteredRangeModel))
            {
                Navigation.RangeDisplay = RangeDisplay?.FilteredRangeModel;
            }
        };

        // Handlers are attached before the options are set, so a pick made on either surface that
        // shares a group updates the matching Selected* property.
        RangeDisplayHeights.SelectionRequested += option => SelectedRangeDisplayHeight = option;
        RoundingFactors.SelectionRequested += option => SelectedRoundingFactor = option;
        MatrixDisplayModes.SelectionRequested += option => SelectedMatrixDisplayMode = option;

        RangeDisplayHeights.SetOptions(RangeDisplayHeightOptions);
        RoundingFactors.SetOptions(RoundingFactorOptions);
        MatrixDisplayModes.SetOptions(MatrixDisplayModeOptions);

        var initialDisplayHeight = UserConfig.Settings.Browser.RangeDisplayHeight;
        // If the saved value is not among the options, the first option is used; for example, a
        // saved rounding factor of 15 is not in 0, 5, 10 or 25, so 0% is selected.
        SelectedRangeDisplayHeight = RangeDisplayHeightOptions.FirstOrDefault(x => x == initialDisplayHeight)
                                     ?? RangeDisplayHeightOptions.First();

        var initialRoundingFactor = UserConfig.Settings.Browser.StrategyRoundingFactor;
        SelectedRoundingFactor = RoundingFactorOptions.FirstOrDefault(x => x == initialRoundingFactor)
                                 ?? RoundingFactorOptions.First();
        // Range is not offered in MatrixDisplayModeOptions, so a saved Range mode is shown as
        // Strategy.
        var initialDisplayMode = UserConfig.Settings.Browser.MatrixDisplayMode == MatrixDisplayMode.Range
            ? MatrixDisplayMode.Strategy
            : UserConfig.Settings.Browser.MatrixDisplayMode;
        SelectedMatrixDisplayMode = MatrixDisplayModeOptions.FirstOrDefault(x => x == initialDisplayMode)
                                    ?? MatrixDisplayModeOptions.First();
    }

    public float ResolveTargetAccuracy { get; } = 0.3f;

    [ObservableProperty]
    private ObservableCollection<SimLibrary> _simLibraries = [];

    public NodeNavigationModel Navigation { get; }

    /// <summary>
    /// Each gate is off inside a custom solve, needs its flag on, and also needs organization
    /// membership when the org-only flag is set. For example, flag on and org-only on gives true
    /// only for members.
    /// </summary>
    public bool IsAggregatedReportEnabled => !IsInCustomSolve && _isAggregatedReportFlagOn && (!_isAggregatedReportOrgOnly || IsOrganizationMember);

    public bool IsTurnReportEnabled => !IsInCustomSolve && _isTurnReportFlagOn && (!_isTurnReportOrgOnly || IsOrganizationMember);

    /// <summary>Whether the sim resolver is available (flag + org gate). While a hand is being built out from
    /// the Teltetec handbuilder, no other feature can be in use, so this is forced off regardless of the flag.</summary>
    public bool IsSimResolverEnabled => !IsTeltetecHandBuilderActive && _isFlopSolverFlagOn && (!_isFlopSolverOrgOnly || IsOrganizationMember);

    /// <summary>
    /// Mirrors the access state; its change notification is raised by OnResolverAccessChanged.
    /// </summary>
    public bool IsSimResolverLocked => _resolverAccess.IsLocked;

    private readonly Dictionary<AbsolutePosition, List<string>> _playersCards = new();
    private readonly HashSet<string> _resolvedNodeIds = [];

    private void OnResolverAccessChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SimResolverAccessState.IsLocked))
            OnPropertyChanged(nameof(IsSimResolverLocked));
    }

    protected override void OnAuthChanged(Supabase.Gotrue.Constants.AuthState state)
        => _resolverAccess.OnAuthChanged(state);

    /// <summary>
    /// The gates above depend on these three properties, so a change to any of them re-raises all
    /// six derived names. The re-raised names are outside the filter, so the re-raising does not
    /// recurse.
    /// </summary>
    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.PropertyName is not (nameof(IsOrganizationMember) or nameof(ActiveCustomSolve) or nameof(IsTeltetecHandBuilderActive)))
            return;
        OnPropertyChanged(nameof(IsAggregatedReportEnabled));
        OnPropertyChanged(nameof(IsTurnReportEnabled));
        OnPropertyChanged(nameof(IsSimResolverEnabled));
        OnPropertyChanged(nameof(IsFlopSolveButtonVisible));
        OnPropertyChanged(nameof(IsEditFlopSolveButtonVisible));
        OnPropertyChanged(nameof(IsCustomSolvesTabVisible));
    }

    [ObservableProperty]
    private Belrirel.AvaloniaControls.RangeViews.RangeDisplay _rangeDisplay = new();

    /// <summary>
    /// The board string drives both the dead cards and the resolve preview, so both are refreshed
    /// with it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(BoardDeadCards)), NotifyPropertyChangedFor(nameof(ResolveBoardPreview))]
    private string _boardCards = "";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SimPickerTitle))]
    private string _simFolderName = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SimPickerSubtitle))]
    private string _simLibraryShortName = string.Empty;

    [ObservableProperty]
    private string _pokerSimName = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(PlaySelectedBoardText)), NotifyPropertyChangedFor(nameof(IsShowingTurnSizes)), NotifyPropertyChangedFor(nameof(ResolveBoardMode))]
    private Street _currentStreet = Street.Preflop;

    public OnDemandSolveConfig OnDemandSolveConfig { get; set; } = Belrirel.Ui.Shared.UserConfiguration.UserConfig.Settings.Browser.OnDemandSolveConfig;

    /// <summary>
    /// Range-display height choices, shared between the full-screen Range Settings page and
    /// the preflop inline settings row. The two surfaces observe the same group, so a choice
    /// made in either is reflected in the other.
    /// </summary>
    public SelectionOption<RangeDisplayHeight>[] RangeDisplayHeightOptions { get; } =
    [
        new(RangeDisplayHeight.Actual, "Actual"),
        new(RangeDisplayHeight.Normalized, "Normalized"),
        new(RangeDisplayHeight.FullHeight, "Full height"),
    ];

    public SelectionGroup<RangeDisplayHeight> RangeDisplayHeights { get; } = new();

    public SelectionOption<MatrixDisplayMode>[] MatrixDisplayModeOptions { get; } =
    [
        new(MatrixDisplayMode.Strategy, "Frequency"),
        new(MatrixDisplayMode.StrategyAndEv, "EVs"),
    ];

    public SelectionGroup<MatrixDisplayMode> MatrixDisplayModes { get; } = new();

    public SelectionOption<int>[] RoundingFactorOptions { get; } =
    [
        new(0, "0%"),
        new(5, "5%"),
        new(10, "10%"),
        new(25, "25%"),
    ];

    public SelectionGroup<int> RoundingFactors { get; } = new();

    /// <summary>
    /// The listener is registered before navigating so that a closing message sent by the report is
    /// not missed. If navigation does not happen, both the breadcrumb and the listener are undone.
    /// </summary>
    [RelayCommand]
    async Task OpenReport()
    {
        if (PokerSim == null || Navigator is null || !await PassReportGateAsync(PaywallReason.AggregatedReports))
        {
            return;
        }

        BreadcrumbLabel = "Sim Browser";
        ListenForReportLine();

        var report = await Navigator.TryNavigateTo(
            NavigationRequestMessage.AggregatedReport(PokerSim.Id, CurrentNodeId));
        if (!report.HasNavigated)
        {
            BreadcrumbLabel = null;
            StopListeningForReportLine();
        }
    }

    private void ListenForReportLine()
    {
        var messenger = Messenger;
        // Skips registering again when a listener already exists for this recipient, because the
        // messenger rejects a duplicate registration.
        if (messenger is null || messenger.IsRegistered<AggregatedReportClosingMessage>(this))
        {
            return;
        }

        // Only the latest closing message is kept. The static lambda reaches the view model
        // through the recipient argument instead of capturing it.
        messenger.Register<SimBrowserViewModel, AggregatedReportClosingMessage>(this, static (recipient, message) =>
        {
            recipient._pendingReportLine = message;
        });
    }

    private void StopListeningForReportLine()
    {
        var messenger = Messenger;
        if (messenger is null)
        {
            return;
        }

        messenger.Unregister<AggregatedReportClosingMessage>(this);
    }

    /// <summary>
    /// Follows the report line shown when this page returns: walks to the node the line was
    /// tapped at, matching the board rather than just the branch, so one tapped from any node
    /// on the line lands exactly there.
    /// </summary>
    private async Task FollowReportLine()
    {
        // Unregistered first, so no later message can overwrite the line being followed.
        StopListeningForReportLine();

        var closing = _pendingReportLine;
        if (closing == null || PokerSim == null)
        {
            return;
        }

        // Cleared before any navigation, so a captured line is followed at most once even if the
        // walk fails.
        _pendingReportLine = null;

        // Null means no node on the sim matches the tapped line and board, so the page stays where
        // it is.
        var target = ReportLineLocator.NodeIdFor(PokerSim.PostflopSimInfos, CurrentNodeId, closing.Line, closing.Board);
        if (target == null)
        {
            return;
        }

        var targetBoard = NodeId.GetBoardCards(target);
        // When the first three board cards match, the target shares the current flop and can be
        // reached inside the trees already shown.
        if (targetBoard.Take(3).SequenceEqual(NodeId.GetBoardCards(CurrentNodeId).Take(3)))
        {
            await WalkToReportNode(target);
            return;
        }

        // Clearing first makes the assignment raise a change even when BoardCards already holds
        // the target board string, because an unchanged value raises nothing.
        BoardCards = "";
        BoardCards = string.Join("", targetBoard);
        // Old street trees are emptied so they are not shown under the loader while the new
        // board's nodes load.
        Navigation.FlopNodes = Array.Empty<NodeNavigationNode>();
        Navigation.TurnNodes = Array.Empty<NodeNavigationNode>();
        Navigation.RiverNodes = Array.Empty<NodeNavigationNode>();
        ShowNavigationLoader = true;
        try
        {
            await WalkToReportNode(target);
        }
        finally
        {
            // In a finally block so the loader is hidden even when a navigation step throws.
            ShowNavigationLoader = false;
        }
    }

    /// <summary>
    /// Walks the parent chain one step at a time, the way the table navigates, so each
    /// predecessor refreshes the timeline and node arrows and overlays the required card.
    /// </summary>
    private async Task WalkToReportNode(string target)
    {
        // Counts the leading segments shared with the current node. For example, from "r:0:a:b" to
        // "r:0:a:c:d" the count is 3, so the walk goes to "r:0:a", then "r:0:a:c", then
        // "r:0:a:c:d".
        var segments = target.Split(':');
        var shared = CurrentNodeId.Split(':').Zip(segments).TakeWhile(pair => pair.First == pair.Second).Count();
        // The current node already runs through the whole target, for example "r:0:a:b" to
        // "r:0:a", so the target is reached in one step.
        if (shared == segments.Length)
        {
            await GoToNode(target);
            return;
        }

        var nodeId = string.Join(':', segments[..shared]);
        // Moves up to the common ancestor only when the page is not already there. A failed step
        // ends the walk at the last node reached.
        if (nodeId != CurrentNodeId && !await GoToNode(nodeId, skipBranchRestore: true))
        {
            return;
        }

        for (var i = shared; i < segments.Length; i++)
        {
            nodeId = nodeId + ":" + segments[i];
            // Intermediate steps skip branch restore and only the final node restores it; in the
            // example above, "r:0:a:c" skips it and "r:0:a:c:d" does not.
            if (!await GoToNode(nodeId, skipBranchRestore: i < segments.Length - 1))
            {
                return;
            }
        }
    }

    /// <summary>The turn report for the flop this sim continues from.</summary>
    public TurnHeatmapViewModel TurnHeatmap { get; }

    /// <summary>Opens the turn report on this line's flop chance node.</summary>
    [RelayCommand]
    async Task OpenTurnReport()
    {
        if (PokerSim == null)
        {
            return;
        }

        if (TurnHeatmap.IsVisible)
        {
            TurnHeatmap.Close();
            return;
        }

        if (!await PassReportGateAsync(PaywallReason.TurnReport))
        {
            return;
        }

        // Nowhere on the line to open the report from, so go to this line's flop chance node.
        if (TurnLine.FromNodeId(CurrentNodeId) is null && !await GoToLineTurnNode())
        {
            return;
        }

        UpdateTurnHeatmap();
        TurnHeatmap.Open();
    }

    /// <summary>
    /// Both the aggregated and turn reports draw on the same "reports.aggregated.daily" capability;
    /// only the paywall reason differs.
    /// </summary>
    private Task<bool> PassReportGateAsync(PaywallReason reason)
        => _paywallService.PassCapabilityGateAsync(reason, "reports.aggregated.daily");

    /// <summary>
    /// Goes to this line's flop chance node, from where the turn report opens, dealing
    /// the featured card.
    /// </summary>
    private async Task<bool> GoToLineTurnNode()
    {
        // Needs both a chance node and a turn card. Without either, the method returns false and
        // the report stays closed.
        var chanceNodeId = Navigation.TurnChanceNodeId;
        if (chanceNodeId is null || string.IsNullOrEmpty(Navigation.TurnCard))
        {
            return false;
        }

        IsShowingBoardSelector = false;

        // The outcome of GoToNode is not used directly. Success is judged by whether the node
        // reached is on a turn line.
        await GoToNode(TurnLine.LineNodeId(chanceNodeId, Navigation.TurnCard, ""));
        return TurnLine.FromNodeId(CurrentNodeId) is not null;
    }

    /// <summary>
    /// Points the turn report at the line's flop chance node, keeping what it shows.
    /// </summary>
    private void UpdateTurnHeatmap()
    {
        // Skipped while a turn line is being walked, so intermediate nodes do not repoint the
        // report.
        if (_isWalkingTurnLine)
        {
            return;
        }

        // With no game state, a big-blind size of 0 is passed.
        TurnHeatmap.Update(
            PokerSim?.Id,
            CurrentNodeId,
            GetHeadsUpSeats(CurrentNodeId),
            _gameState?.BbInChips ?? 0f);
    }

    /// <summary>
    /// The two seats still in the hand, when it is heads-up.
    /// </summary>
    private HeadsUpSeats? GetHeadsUpSeats(string nodeId)
    {
        // Null for any preflop node or when no solver is loaded, and also when the solver returns
        // no in-position and out-of-position pair for the node.
        if (_solver is null || NodeId.GetStreet(nodeId) == Street.Preflop)
        {
            return null;
        }

        if (_solver.GetIpOopPositions(nodeId) is not var (ip, oop))
        {
            return null;
        }

        // The solver yields the in-position seat first, but HeadsUpSeats takes the out-of-position
        // seat first, so the order is swapped here.
        return new HeadsUpSeats(oop, ip);
    }
}
