/*
 * Declares the Sim Browser page view model's state: injected services, solver and navigation-tree
 * references, spot-review and custom-solve context, and the observable properties the view binds
 * to. Five loading flags feed IsLoading and LoadingMessage, and each flag also re-queries
 * ResetLineCommand. The resolve-progress fields combine into IsResolveSolving and CanRetryResolve,
 * and a cooldown timer field sits beside them. Capability flags are readonly and snapshotted at
 * construction. IsSpotReview gives callers compile-time non-null guarantees for the spot fields.
 */
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.SimBrowser;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.Routing;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.UserLogin;
using System.Net.Http;

namespace Belrirel.Ui.Features.SimBrowser;

[PageRoute("sim-browser", typeof(SimBrowserRouteState), typeof(SimBrowserView), null, null)]
public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly ISimManager          _simManager;
    private readonly IInteractionService _interactionService;
    private readonly IClipboardService   _clipboardService;
    
    private readonly ILauncherService _launcherService;
    private readonly ILogger<SimBrowserViewModel> _logger;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly IActivityDurationTracker _activityDurationTracker;

    private readonly AvatarService     _avatarService;
    private readonly PaywallService    _paywallService;
    
    private readonly UserSessionManager _userSessionManager;

    private readonly LoginViewModel               _loginViewModel;
    private readonly PreflopNodeNavigationTreeCache _preflopNodeNavigationTreeCache;
    private readonly ISimResolverService _simResolverService;
    private readonly CustomSolveSizingStore _sizingStore;
    private readonly ICustomSolveService    _customSolveService;
    private readonly CustomSolveWait        _customSolveWait;

    private readonly IFlopSolveService _flopSolveService;
    /// <summary>
    /// Both solver fields start null, and code must handle the case where neither has been assigned
    /// yet.
    /// </summary>
    private LibrarySimBrowserSolver? _librarySolver;
    private ISimBrowserSolver?       _solver;
    private PreflopNodeNavigationTree? _nodeTree;

    private GameState? _gameState;
    private Task?      _routeLoading;

    private bool _isNavigatingNode;
    private AggregatedReportClosingMessage? _pendingReportLine;
    private bool _isWalkingTurnLine;
    private Guid?         _spotSimId;
    private string?       _spotNodeId;
    private SpotReviewContext? _spotReview;
    private Guid?  _routeCustomSolveId;
    private SimResolverSetup? _lastCustomSolveSetup;
    private CustomSolve?      _lastCustomSolveContinues;
    
    /// <summary>
    /// Holds one node list per postflop street as a single nullable tuple, so null means there are
    /// no spot street lists at all. An empty inner list means only that street has no nodes.
    /// </summary>
    private (IReadOnlyList<NodeNavigationNode> Flop, IReadOnlyList<NodeNavigationNode> Turn, IReadOnlyList<NodeNavigationNode> River)? _spotStreetNodes;
    
    /// <summary>Set once during cleanup; blocks all navigation callbacks from reaching the tree.</summary>
    private bool _isReleased;
    
    /// <summary>
    /// Incremented on every new navigation. Background equity tasks check this before
    /// writing results — if a newer navigation has happened, the result is discarded.
    /// </summary>
    private int _equityCalculationVersion;
    
    /// <summary>
    /// This counter is separate from _equityCalculationVersion, so the two counters can advance
    /// independently of each other.
    /// </summary>
    private int _equityHeatmapVersion;
    
    private Guid? _activitySessionId;
   
    private readonly Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder.TeltetecHandBuilder _teltetecHandBuilder;

    /// <summary>
    /// Cache last valid display state to render when guest navigates into rake-only zone.
    /// </summary>
    private GameState? _lastValidStrategyDisplayState;
    
    /// <summary>
    /// The same four attributes are on every loading flag. Setting any one of the five flags raises
    /// change notifications for IsLoading and LoadingMessage and re-evaluates whether
    /// ResetLineCommand can run, so the overlay text and the command state never drift apart.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoading))]
    [NotifyPropertyChangedFor(nameof(LoadingMessage))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private bool _isInitializing;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoading))]
    [NotifyPropertyChangedFor(nameof(LoadingMessage))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private bool _isLoadingPokerSim;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoading))]
    [NotifyPropertyChangedFor(nameof(LoadingMessage))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private bool _isRestoringLine;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoading))]
    [NotifyPropertyChangedFor(nameof(LoadingMessage))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private bool _isAcquiringCustomSolve;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoading))]
    [NotifyPropertyChangedFor(nameof(LoadingMessage))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private bool _isReadingFlopSolveConfig;
    
    [ObservableProperty] private bool _showNavigationLoader;

    [ObservableProperty] private bool _isShowingResolveProgress;
    
    /// <summary>
    /// Only IsResolveSolving is notified here, because it is the only derived property that reads
    /// this flag.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsResolveSolving))]
    private bool _isResolveComplete;
    
    /// <summary>
    /// Raises IsResolveSolving and CanRetryResolve and re-queries RetryResolveCommand, since all
    /// three read this flag.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsResolveSolving))]
    [NotifyPropertyChangedFor(nameof(CanRetryResolve))]
    [NotifyCanExecuteChangedFor(nameof(RetryResolveCommand))]
    private bool _isResolveRateLimited;

    /// <summary>
    /// This is true only while the resolve is neither complete nor rate limited. For example,
    /// complete=false and rateLimited=true gives false, so rate limiting takes the view out of the
    /// solving state.
    /// </summary>
    public bool IsResolveSolving => !IsResolveComplete && !IsResolveRateLimited;
    
    /// <summary>
    /// Changing the countdown value re-evaluates HasResolveCooldown, CanRetryResolve and
    /// RetryResolveCommand, so the retry button turns on as soon as the value reaches zero.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasResolveCooldown))]
    [NotifyPropertyChangedFor(nameof(CanRetryResolve))]
    [NotifyCanExecuteChangedFor(nameof(RetryResolveCommand))]
    private int  _resolveCooldownSeconds;

    [ObservableProperty] private float? _resolveExploitability;
    [ObservableProperty] private float  _resolveProgressFraction;

    /// <summary>
    /// Any value of zero or below counts as no cooldown.
    /// </summary>
    public bool HasResolveCooldown => ResolveCooldownSeconds > 0;
    
    /// <summary>
    /// Retry is allowed only after a rate limit once the countdown has run out. For example, rate
    /// limited with 5 seconds left gives false, and with 0 left gives true.
    /// </summary>
    public bool CanRetryResolve => IsResolveRateLimited && !HasResolveCooldown;

    /// <summary>
    /// This property has no notification of its own; ActiveCustomSolve's attributes raise it.
    /// </summary>
    public bool IsInCustomSolve => ActiveCustomSolve != null;

    /// <summary>
    /// Entering or leaving a custom solve updates five dependent properties and re-queries
    /// ResetLineCommand and OpenStackSizeSelectorCommand, because every one of them reads this
    /// value.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsInCustomSolve))]
    [NotifyPropertyChangedFor(nameof(IsBrowsingFlopSolve))]
    [NotifyPropertyChangedFor(nameof(SimPickerTitle))]
    [NotifyPropertyChangedFor(nameof(SimPickerSubtitle))]
    [NotifyPropertyChangedFor(nameof(ShowStaffOptions))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    [NotifyCanExecuteChangedFor(nameof(OpenStackSizeSelectorCommand))]
    private Belrirel.Ui.Features.SimResolver.Services.CustomSolve? _activeCustomSolve;

    /// <summary>
    /// This property can only be set inside the class, and it raises no change notification when it
    /// is set.
    /// </summary>
    public SimLibrary? CurrentLibrary { get; private set; }

    public PokerSim? PokerSim { get; private set; }

    // Exploitability captured when the solve starts; diff against live value gives
    // the convergence percentage shown on the progress screen.
    private float?               _resolveInitialExploitability;
    /// <summary>
    /// The pot size in chips is stored as a float, next to the initial exploitability captured for
    /// the same resolve.
    /// </summary>
    private float                _resolvePotChips;
    /// <summary>
    /// These timers are nullable, so they exist only while a cooldown or an auto-close is pending.
    /// </summary>
    private DispatcherTimer? _resolveCooldownTimer;
    private DispatcherTimer? _resolveAutoCloseTimer;
    /// <summary>Root-relative node id the active resolve progress screen was entered at.</summary>
    private string? _lastResolveNodeId;

    /// <summary>
    /// This property is declared non-nullable, so the constructor must assign it.
    /// </summary>
    [ObservableProperty] private Belrirel.AvaloniaControls.PokerTableModel _pokerTableModel;
    
    // ------------------------------------------------------------------ //
    // Stats Report feature gate
    // ------------------------------------------------------------------ //

    /// <summary> Backing capability flag — snapshotted from SimResolverCapabilities. </summary>
    private readonly bool _isAggregatedReportFlagOn;

    /// <summary> Backing "organization-only" flag — snapshotted from SimResolverCapabilities. </summary>
    private readonly bool _isAggregatedReportOrgOnly;
    /// <summary>
    /// These four flags follow the aggregated-report pair above. Each pair is an on-flag and an
    /// organization-only flag, and all are fixed once construction ends.
    /// </summary>
    private readonly bool _isTurnReportFlagOn;
    private readonly bool _isTurnReportOrgOnly;
    private readonly bool _isFlopSolverFlagOn;
    private readonly bool _isFlopSolverOrgOnly;

    /// <summary>Shared access evaluation — all capability properties derived from this.</summary>
    private readonly SimResolverAccessState _resolverAccess;

    [ObservableProperty] private bool _isShowingBoardSelector;

    [ObservableProperty] private bool _isShowingBetSizingWizard;
    
    [ObservableProperty] private bool _useOnDemandForNextCard;
    
    /// <summary>
    /// Selecting or clearing the card refreshes HasResolveCard and ResolveBoardPreview, which both
    /// depend on it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasResolveCard))]
    [NotifyPropertyChangedFor(nameof(ResolveBoardPreview))]
    private string? _resolveSelectedCard;

    private SimPickerDialogViewModel? _simPickerDialog;
    
    /// <summary>
    /// Each seat position raises the matching name property, so the labels follow position changes
    /// without manual notification.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OopName))]
    private AbsolutePosition _oopPosition;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IpName))]
    private AbsolutePosition _ipPosition;

    /// <summary>
    /// The display positions are nullable, unlike the seat positions, so a display label can exist
    /// without a position.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IpDisplayName))]
    private AbsolutePosition? _ipDisplayPosition;

    [ObservableProperty] private float?           _ipEv;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OopDisplayName))]
    private AbsolutePosition? _oopDisplayPosition;

    [ObservableProperty] private float?           _oopEv;

    /// <summary>
    /// Equities are doubles, while the EVs above are floats. Null means no value is currently
    /// shown.
    /// </summary>
    [ObservableProperty] private double?        _ipEquity;
    [ObservableProperty] private double?       _oopEquity;
    [ObservableProperty] private HeatmapMode?  _activeHeatmap;
    [ObservableProperty] private SelectionOption<RangeDisplayHeight>? _selectedRangeDisplayHeight;
    [ObservableProperty] private SelectionOption<MatrixDisplayMode>?  _selectedMatrixDisplayMode;
    [ObservableProperty] private SelectionOption<int>?                _selectedRoundingFactor;

	// Cancellation token for the post-submission watcher task.
    private CancellationTokenSource? _flopSolveWatch;
    /// <summary>
    /// Both the flop-solve watcher token and this flag sit outside the observable properties, so
    /// changing them does not update the view.
    /// </summary>
    private bool                      _isCancellingFlopSolve;
    
    [ObservableProperty] private FlopSolveStatusModel? _flopSolveStatus;

    [ObservableProperty] private bool _isAwaitingFlopSolveStrategy;
    
    /// <summary>
    /// This is the logical OR of all five loading flags, so the overlay stays up until every one of
    /// them is cleared.
    /// </summary>
    public bool IsLoading => IsInitializing
                             || IsLoadingPokerSim
                             || IsRestoringLine
                             || IsAcquiringCustomSolve
                             || IsReadingFlopSolveConfig;

    /// <summary>
    /// Organization members see staff options outside a custom solve, or inside one while the
    /// Teltetec hand builder is active. Change notification for this property comes from
    /// ActiveCustomSolve.
    /// </summary>
    public bool ShowStaffOptions => _userSessionManager.HasOrganizationMemberRole()
                                    && (!IsInCustomSolve || IsTeltetecHandBuilderActive);
    
    /// <summary>
    /// The first flag that is true, in this order, picks the text. For example, if
    /// IsLoadingPokerSim and IsRestoringLine are both true, the text is "Loading Strategies". When
    /// no flag is set, the text is empty.
    /// </summary>
    public string LoadingMessage => IsInitializing ? "Initializing New Sim Browser"
        : IsLoadingPokerSim ? "Loading Strategies"
        : IsRestoringLine ? "Restoring Line"
        : IsAcquiringCustomSolve ? "Opening Custom Solve"
        : IsReadingFlopSolveConfig ? "Loading Solve Settings"
        : string.Empty;

    /// <summary>
    /// This reads the hand builder on each access and caches nothing. Because it is not an
    /// observable property, the view refreshes it only when a notification is raised for it.
    /// </summary>
    public bool IsTeltetecHandBuilderActive => _teltetecHandBuilder.IsActive;
    
    /// <summary>
    /// Returns null when no Teltetec hand is current, because of the null-conditional on Current.
    /// </summary>
    public AbsolutePosition? TeltetecHeroPosition => _teltetecHandBuilder.Current?.HeroPosition;

    /// <summary>
    /// A new list is built on every read. It is empty when no Teltetec hand is current.
    /// </summary>
    public IReadOnlyList<string> TeltetecDecisionNodeIds =>
        _teltetecHandBuilder.Current?.Decisions.Select(d => d.NodeId).ToList()
        ?? new List<string>();

    /// <summary>
    /// This always returns the SimBrowser tag, whatever the page state is.
    /// </summary>
    public override NotificationTag? ClaimTag => NotificationTag.SimBrowser;
    
    /// <summary>
    /// After a true result, the attribute lets callers use _spotSimId, _spotNodeId and _spotReview
    /// without null checks. The property tests only _spotReview, so whenever _spotReview is set the
    /// other two fields must be set as well.
    /// </summary>
    [MemberNotNullWhen(true, nameof(_spotSimId), nameof(_spotNodeId), nameof(_spotReview))]
    public bool IsSpotReview => _spotReview is not null;
}
