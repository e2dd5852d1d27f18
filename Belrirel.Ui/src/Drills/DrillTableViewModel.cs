/*
 * Drives one drill session page. Rehydrate copies the route state into fields and normalises it,
 * and RunSessionAsync then either replays a saved snapshot or loops: wait while sitting out, load
 * the next drill, play it to the end. Completed hands go into DrillGameHistories, and every change
 * to that collection rebuilds SessionDetail from those hands plus the live hand. OnRouteReleased
 * sets _hasSessionEnded and completes any sit-out wait so the loop can exit, then cancels tracked
 * token sources, disposes the table and game, and announces the closed session.
 * _drillConfiguration stays null until Rehydrate sets it.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Poker;
using Poker.Solvers.UniversalSolver;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities.UserSessions;
using Belrirel.Ui.Features.Drills.Messages;
using System.Collections.ObjectModel;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Core;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Microsoft.EntityFrameworkCore;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.AvaloniaControls.SoundPlayer;
using Microsoft.Extensions.Logging;
using Belrirel.Core.Drills;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Shared.Analytics;
using System.Text.Json.Nodes;
using Belrirel.Api.Contracts.Drills;
using Avalonia.Threading;
using Avalonia;
using Microsoft.Extensions.DependencyInjection;
using Avalonia.Platform;

namespace Belrirel.Ui.Features.Drills;

[PageRoute("drill", typeof(DrillTableRouteState), typeof(DrillTableView))]
public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    private readonly DrillGameFactory _drillGameFactory;
    private readonly IInteractionService _interactionService;
    private readonly AvatarService _avatarService;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<DrillTableViewModel> _logger;
    private readonly ICloudDrillService _cloudDrillService;
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly PaywallService _paywallService;

    private DrillType _drillType;
    private DrillConfiguration _drillConfiguration = null!;
    /// <summary>
    /// Null unless the route state carried more than one rotation configuration; see Rehydrate.
    /// </summary>
    private List<DrillConfiguration>? _rotationConfigurations;
    /// <summary>
    /// Keeps this default instance when the route state supplies no session configuration.
    /// </summary>
    private DrillSessionConfiguration _sessionConfiguration = new();
    private OpponentDrillBehavior _opponentDrillBehavior = new();
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly IActivityDurationTracker _activityDurationTracker;
    private readonly IDrillHistorySyncService _drillHistorySyncService;
    /// <summary>
    /// Activity id held so OnRouteReleased can end that activity exactly once and then clear it.
    /// </summary>
    private Guid? _activitySessionId;
    private readonly double _actionTimeoutDuration = 14d;
    /// <summary>
    /// Set by OnRouteReleased; RunSessionAsync checks it before each step so the loop stops after
    /// release.
    /// </summary>
    private bool _hasSessionEnded;
    /// <summary>
    /// Reentrancy flag: while true, another call to RunSessionAsync returns at once instead of
    /// starting a second loop.
    /// </summary>
    private bool _sessionLoopRunning;
    /// <summary>
    /// Created lazily by WaitForSitBackInAsync and completed by OnRouteReleased to free a loop
    /// parked on sit-out.
    /// </summary>
    private TaskCompletionSource? _sitBackInTcs;
    private GameState _gameState;
    private bool _isCurrentHandScoreSubmitted;
    private DateTime _heroActionStartTime;
    private CancellationTokenSource? _heroDecisionCts;
    private TaskCompletionSource<LowFrequencyDecision>? _lowFreqDecisionTcs;
    private int _randomizerCount;
    /// <summary>
    /// Cancelled, disposed and nulled in OnRouteReleased.
    /// </summary>
    private CancellationTokenSource? _currentHandCts;
    [ObservablePropertyAttribute]
    private PokerTableModel _pokerTable = null!;
    [ObservablePropertyAttribute]
    private LastActionResult? _lastActionResult;

    /// <summary>
    /// Together with _hasRevealedRedecidingSpot this decides IsDecisionSpoilered, so both notify
    /// that property for bindings.
    /// </summary>
    [ObservablePropertyAttribute]
    [NotifyPropertyChangedFor(nameof(IsDecisionSpoilered))]
    private bool _isRedecidingSpot;

    [ObservablePropertyAttribute]
    [NotifyPropertyChangedFor(nameof(IsDecisionSpoilered))]
    private bool _hasRevealedRedecidingSpot;
    [ObservablePropertyAttribute]
    private int _randomNumber;
    [ObservablePropertyAttribute]
    private float _callPriceInBb;
    [ObservablePropertyAttribute]
    private ObservableCollection<PlayerStrategyOption> _playerActionOptions = new();
    [ObservablePropertyAttribute]
    private List<PlayerStrategyOption> _betRaiseOptions = new();
    [ObservablePropertyAttribute]
    private RangeDisplay _rangeDisplay = new();

    /// <summary>
    /// Any change to the game count re-queries whether SitBackInCommand can execute.
    /// </summary>
    [ObservablePropertyAttribute]
    [NotifyCanExecuteChangedFor(nameof(SitBackInCommand))]
    private int _gamesCount;
    [ObservablePropertyAttribute]
    private decimal _avgEvDiff;
    [ObservablePropertyAttribute]
    private decimal _avgAccuracy;
    [ObservablePropertyAttribute]
    private bool _isSessionEnding;
    [ObservablePropertyAttribute]
    private bool _isSittingOutNextHand;
    [ObservablePropertyAttribute]
    private bool _isSittingOut;

    [ObservablePropertyAttribute]
    private bool _showSittingOutSection;

    [ObservablePropertyAttribute]
    private bool _showDice;

    /// <summary>
    /// SitOutScore mirrors this value for leaderboard drills, so it is re-announced with it.
    /// </summary>
    [ObservablePropertyAttribute]
    [NotifyPropertyChangedFor(nameof(SitOutScore))]
    private float _currentScore;

    [ObservablePropertyAttribute]
    private float? _latestHandScore;
    [ObservablePropertyAttribute]
    private int _currentStreak;

    [ObservablePropertyAttribute]
    private bool _isSessionPanelOpen;

    [ObservablePropertyAttribute]
    private DrillDecisionDetailViewModel? _activeDecisionDetail;

    [ObservablePropertyAttribute]
    private int _bestStreak;

    [ObservablePropertyAttribute]
    [NotifyPropertyChangedFor(nameof(SitOutScore))]
    private bool _isLeaderboardDrill;

    [ObservablePropertyAttribute]
    private bool _isShowing0FreqPlayError;

    [ObservablePropertyAttribute]
    private bool _isShowing0FreqPlayErrorLeaderboard;

    [ObservablePropertyAttribute]
    private bool _isInLearningMode;

    [ObservablePropertyAttribute]
    private List<string> _lastHeroCards = new();
    
    [ObservablePropertyAttribute]
    private string _lastHeroCardString = "";
    
    [ObservablePropertyAttribute]
    private List<string> _lastBoardCards = new();

    [ObservablePropertyAttribute]
    private bool _isDrillLoading;

    [ObservablePropertyAttribute]
    private PlayerStrategyOption? _selectedBetOption;

    [ObservablePropertyAttribute]
    private string _solverRanges = string.Empty;

    [ObservablePropertyAttribute]
    private float _biggestStack;

    [ObservablePropertyAttribute]
    private bool _hasStackSizeChanged;

    [ObservablePropertyAttribute]
    private bool _handHasNoPostflopSolutions;

    [ObservablePropertyAttribute]
    private bool _isInitialLoad = true;

    [ObservablePropertyAttribute]
    private DrillSessionState _sessionState;

    [ObservablePropertyAttribute]
    private DrillPosthandViewModel? _activePosthandDialog;

    private const string StartDrillErrorMessage = "An error occurred while starting a new drill.";

    /// <summary>
    /// Every completed hand from this drill session. Feeds <see cref="SessionDetail"/>.
    /// </summary>
    public ObservableCollection<DrillGameHistory> DrillGameHistories { get; } = new();

    /// <summary>
    /// The data the session panel renders — the session's completed drill hands plus the
    /// in-progress hand. Kept in step via <see cref="RefreshSessionDetail"/>.
    /// </summary>
    public DrillDayDetailViewModel SessionDetail { get; } = new()
    {
        ShowsDaySummary = false,
        ShowsHandMeta = true,
        ShowsBackLink = false,
        ShowsDecisionSimLink = false,
        ShowsStrategy = true,
        ShowsHandStats = true,
        UsesStreetCards = true,
    };

    /// <summary>
    /// Uses the detail's context title only while decisions are shown; otherwise "Session". The
    /// constructor re-raises this when either source property changes.
    /// </summary>
    public string SessionTitle => SessionDetail.ContextTitle is { } context && SessionDetail.IsShowingDecisions
        ? context
        : "Session";

    public bool IsHotkeyTooltipVisible => true;

    /// <summary>
    /// When the drill session began; passed to the session detail.
    /// </summary>
    private DateTime _sessionStartedAtUtc = DateTime.UtcNow;

    public DrillTableViewModel(
        DrillGameFactory drillGameFactory,
        ISoundPlayer soundPlayer,
        IInteractionService interactionService,
        IMessenger messenger,
        AvatarService avatarService,
        UserSessionManager userSessionManager,
        ICloudDrillService cloudDrillService,
        ILogger<DrillTableViewModel> logger,
        IDbContextFactory<LocalDbContext> dbContextFactory,
        PaywallService paywallService,
        IAnalyticsReporter analyticsReporter,
        IActivityDurationTracker activityDurationTracker,
        IDrillHistorySyncService drillHistorySyncService)
    {
        _drillGameFactory = drillGameFactory;
        _interactionService = interactionService;
        _avatarService = avatarService;
        _userSessionManager = userSessionManager;
        _logger = logger;
        _cloudDrillService = cloudDrillService;
        _dbContextFactory = dbContextFactory;
        _paywallService = paywallService;
        _activityDurationTracker = activityDurationTracker;
        _analyticsReporter = analyticsReporter;
        _drillHistorySyncService = drillHistorySyncService;
        Messenger = messenger;
        // The animation flag is read from user settings once, here; later settings changes do not
        // reach this table instance.
        PokerTable = new PokerTableModel(true, UserConfig.Settings.Animation.IsEnabled, soundPlayer);

        // Any add, remove or reset of the history rebuilds the session panel, so appending a
        // finished hand refreshes it without a separate call.
        DrillGameHistories.CollectionChanged += (_, _) => RefreshSessionDetail();
        // SessionTitle is computed from these two SessionDetail properties, so their change
        // notifications are forwarded as a SessionTitle change.
        SessionDetail.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName is nameof(DrillDayDetailViewModel.IsShowingDecisions)
                or nameof(DrillDayDetailViewModel.ContextTitle))
            {
                OnPropertyChanged(nameof(SessionTitle));
            }
        };
    }

    private void RefreshSessionDetail()
    {
        // Rebuilds the whole panel snapshot each time from the history, the live hand, the drill
        // type name and the start time; the last argument is the inverse of IsDecisionSpoilered.
        SessionDetail.Apply(DrillSessionDetailFactory.Create(
            DrillGameHistories, LiveHand(), SessionScenario, _sessionStartedAtUtc,
            !IsDecisionSpoilered));
    }

    /// <summary>
    /// The in-progress hand, or null — null once the session has ended, while the hand has no
    /// hero decisions yet, and once the hand is already in the session history.
    /// </summary>
    private DrillGameHistory? LiveHand()
    {
        // A null game or a history with no hero actions both fall out as null through the pattern
        // match.
        if (_hasSessionEnded || _drillGame?.GetHistory() is not { HeroActions.Count: > 0 } live)
            return null; // an idle hand has no decisions yet — nothing to show or sim
        // A hand already in the history is no longer live.
        return DrillGameHistories.Any(h => ReferenceEquals(h, live)) ? null : live;
    }

    /// <summary>Scenario key passed to the session detail.</summary>
    private string SessionScenario => _drillType.ToString();

    /// <summary>
    /// Whether the active decision should be masked from the player. A redecided spot stays
    /// spoilered until it has been revealed.
    /// </summary>
    public bool IsDecisionSpoilered =>
        IsRedecidingSpot && !HasRevealedRedecidingSpot;

    /// <summary>
    /// Leaderboard score to show on the sit-out card. Exposed only for leaderboard drills;
    /// null for every other drill.
    /// </summary>
    public float? SitOutScore => IsLeaderboardDrill ? CurrentScore : null;

    /// <summary>The replay snapshot to play back instead of generating a first hand, if any.</summary>
    private DrillReplaySnapshot? _pendingReplaySnapshot;

    private bool _replayFailed;

    private DrillGame? _drillGame;

    /// <summary>
    /// Cleanup runs in one try block, so an exception skips the remaining steps; both failure kinds
    /// are only logged and the closed message below is still sent.
    /// </summary>
    public override ValueTask OnRouteReleased()
    {
        try
        {
            if (_activitySessionId.HasValue)
            {
                _activityDurationTracker.EndActivity(_activitySessionId.Value);
                _activitySessionId = null;
            }

            _drillGameFactory.StopPrefetch();

            _currentHandCts?.Cancel();
            _currentHandCts?.Dispose();
            _currentHandCts = null;
            // Set before the sit-out wait is released so the resumed loop sees the session as
            // ended and breaks.
            _hasSessionEnded = true; // stop the session loop
            _sitBackInTcs?.TrySetResult(); // release a sit-out wait
            // ConcurrentDictionary enumeration tolerates concurrent edits; sources already
            // cancelled are just disposed, and the set is emptied afterwards.
            foreach (var cts in _activeCts.Keys)
            {
                if (!cts.IsCancellationRequested) cts.Cancel();
                cts.Dispose();
            }
            _activeCts.Clear();

            PokerTable.Dispose();
            _drillGame?.Dispose();
            _heroDecisionCts?.Cancel();
            _heroDecisionCts?.Dispose();
            _heroDecisionCts = null;
            ActivePosthandDialog?.TryCancel();
            ActivePosthandDialog = null;
            ActiveDecisionDetail?.TryCancel();
            ActiveDecisionDetail = null;

            SessionState = DrillSessionState.Completed;
        }
        catch (ObjectDisposedException)
        {
            _logger.LogDebug("DrillTableViewModel already disposed during cleanup");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during DrillTableViewModel cleanup");
        }

        // Only sent when Rehydrate has set a configuration, and it is sent even if the cleanup
        // above threw.
        if (_drillConfiguration != null)
        {
            GlobalMessenger.Send(new DrillSessionClosedMessage
            {
                DrillType = _drillType,
                SimLibraryId = _drillConfiguration.SimLibraryId
            });
        }

        return ValueTask.CompletedTask;
    }

    public bool CanRehydrate(RouteState state) => state is DrillTableRouteState;

    public ValueTask Rehydrate(RouteState state)
    {
        // Direct cast; the router is expected to have checked CanRehydrate first.
        var s = (DrillTableRouteState)state;
        _drillType = s.DrillType;
        IsLeaderboardDrill = _drillType == DrillType.Leaderboard;
        _drillConfiguration = s.Configuration;
        // A rotation of zero or one entries is dropped, for example a single-item list gives null
        // and play uses _drillConfiguration alone.
        _rotationConfigurations = s.RotationConfigurations is { Count: > 1 } r ? r : null;
        // Unlike the opponent behavior on the next line, a missing session configuration keeps the
        // current value rather than a fresh default.
        _sessionConfiguration = s.SessionConfiguration ?? _sessionConfiguration;
        _opponentDrillBehavior = s.OpponentDrillBehavior ?? new OpponentDrillBehavior();
        // A preflop range holding every combo group is treated as no range.
        foreach (var cfg in _rotationConfigurations ?? ([_drillConfiguration]))
        {
            // Order and duplicates are ignored through the ordinal set: a list naming every combo
            // group, in any order, is replaced in place with an empty list on the configuration
            // object itself.
            if (cfg.PreflopHands is { Count: > 0 } ph
                && ph.ToHashSet(StringComparer.Ordinal).SetEquals(PokerHelper.ComboGroupOrder))
                cfg.PreflopHands = [];
        }
        // Consumed and cleared by RunSessionAsync, so the snapshot is replayed only by the first
        // run.
        _pendingReplaySnapshot = s.ReplaySnapshot;

        return ValueTask.CompletedTask;
    }

    #region Session loop

    /// <summary>
    /// Used as a concurrent set: the byte value is ignored, only the keys matter.
    /// </summary>
    private readonly ConcurrentDictionary<CancellationTokenSource, byte> _activeCts = new();

    /// <summary>
    /// Each source created here is cancelled and disposed by OnRouteReleased unless
    /// RemoveTrackedCts drops it first.
    /// </summary>
    private CancellationTokenSource CreateTrackedCts()
    {
        var cts = new CancellationTokenSource();
        _activeCts.TryAdd(cts, 0);
        return cts;
    }

    private void RemoveTrackedCts(CancellationTokenSource cts) => _activeCts.TryRemove(cts, out _);

    /// <summary>
    /// Stamps the configuration's last-played time in the local database using a short-lived
    /// context; an empty id or an unknown configuration is silently skipped.
    /// </summary>
    private async Task UpdateLastPlayedOnAsync(Guid drillConfigurationId)
    {
        if (drillConfigurationId == Guid.Empty) return;

        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        // ConfigureAwait(false) lets the rest continue off the UI thread, which is fine because
        // only database objects are touched after it.
        var config = await db.DrillConfigs.FindAsync(drillConfigurationId).ConfigureAwait(false);
        if (config is null) return;

        config.LastPlayedOn = DateTime.UtcNow;
        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Runs until the session ends; the finally block clears the reentrancy flag even when a step
    /// throws, so a later call can start again.
    /// </summary>
    private async Task RunSessionAsync()
    {
        if (_sessionLoopRunning) return;
        _sessionLoopRunning = true;
        try
        {
            // Replay path: play back the snapshot, again for as long as a retry is requested.
            if (_pendingReplaySnapshot is { } snapshot)
            {
                // Cleared before playback so the snapshot is used once even if this method is
                // entered again.
                _pendingReplaySnapshot = null;
                bool retry;
                do
                {
                    // Short-circuits: once the session has ended, RunDrillReplay is not called
                    // again; otherwise the same snapshot repeats while a retry is requested.
                    retry = !_hasSessionEnded &&
                            await RunDrillReplay(snapshot) == ReplayOutcome.RetryRequested;
                }
                while (retry);
                // A replay session returns here and never falls into the regular loop below.
                return;
            }

            while (!_hasSessionEnded)
            {
                // Sitting out parks the loop until the player sits back in; release also completes
                // the wait, hence the ended check after it.
                if (IsSittingOut)
                {
                    await WaitForSitBackInAsync();
                    if (_hasSessionEnded) break;
                }

                await LoadNextDrillAsync();
                // Play starts only if the session is still live and a game exists, and only after
                // the table's animator is connected; otherwise the loop goes round again.
                if (!_hasSessionEnded && _drillGame != null)
                {
                    await PokerTable.WaitForAnimatorConnect();
                    await PlayUntilEnd(true);
                }
            }
        }
        finally
        {
            _sessionLoopRunning = false;
        }
    }

    /// <summary>
    /// Completes when the player sits back in or the view is released.
    /// </summary>
    private Task WaitForSitBackInAsync()
    {
        // ??= reuses an existing source, so repeated waits share one task; asynchronous
        // continuations keep the caller of TrySetResult from running the loop inline.
        _sitBackInTcs ??= new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        return _sitBackInTcs.Task;
    }
    #endregion
}
