/*
 * Drives a home-screen leaderboard widget. It loads the leaderboard sim libraries, picks a
 * selection, fetches the current user's best score and rank for that selection, and for
 * unsubscribed users fetches free-play limits, then derives a call-to-action state from the
 * results. Full refreshes go through RefreshAsync (from InitializeAsync, Tick or the command),
 * while selection changes and closed drill sessions run the narrower
 * RefreshSelectedLeaderboardAsync; both share one single-slot semaphore. Global messages about
 * completed drills and usage updates adjust the remaining-plays count without a server call.
 * Refresh steps set _hasActiveError and _lastPerformance, and RefreshCtaState reads them to choose
 * the state.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Results;
using Belrirel.Ui.Features.Drills.Messages;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class LeaderboardWidgetViewModel : HomeWidgetViewModel
{
    [ObservableProperty]
    private LeaderboardWidgetCtaState _ctaState;

    /// <summary>
    /// Setting BestScore also notifies BestScoreDisplay. Magnitudes under 1 print with up to two
    /// decimals (0.456 gives "0.46"); larger values are rounded with group separators in the
    /// current culture (1234.7 gives "1,235" in en-US).
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(BestScoreDisplay))]
    private double? _bestScore;

    [ObservableProperty]
    private int? _bestRank;
    [ObservableProperty]
    private double? _weeklyScoreDifference;

    [ObservableProperty]
    private int? _weeklyRankDifference;

    /// <summary>
    /// The list is replaced whole rather than mutated, because only assignment raises the
    /// HasLeaderboards notification.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasLeaderboards))]
    private List<LeaderboardOption> _leaderboards = [];

    [ObservableProperty]
    private LeaderboardOption? _selectedLeaderboard;

    /// <summary>
    /// Holds a UTC instant. Tick also compares it with the clock to start a refresh once it has
    /// passed.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(DrillResetCountdownDisplay))]
    private DateTime? _cooldownReset;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(FreeDrillsRemainingDisplay))]
    private int? _freeDrillsRemaining;

    [ObservableProperty] bool _isSubscribed;

    //These are computed and should not be set explicitly
    public string? BestScoreDisplay => BestScore is null ? null :
        Math.Abs(BestScore.Value) < 1
            ? BestScore.Value.ToString("0.##")
            : BestScore.Value.ToString("N0");
    /// <summary>
    /// Null means no count is known. Logged-out and subscribed users get null from RefreshUsage,
    /// and every full refresh clears the value while it loads.
    /// </summary>
    public string? FreeDrillsRemainingDisplay => FreeDrillsRemaining switch
    {
        null => null,
        0 => "No drills remaining",
        1 => "One drill remaining",
        _ => $"{FreeDrillsRemaining} drills remaining"
    };
    public string? DrillResetCountdownDisplay => FormatDrillResetCountdownDisplay(CooldownReset);
    public bool HasLeaderboards => Leaderboards.Count > 0;

    private readonly ISimManager _simManager;
    private readonly ICloudDrillService _cloudDrillService;
    private readonly IUsageLimitsService _usageLimitsService;
    private readonly UserSessionManager _userSessionManager;
    private readonly PaywallService _paywallService;
    private readonly ILogger<LeaderboardWidgetViewModel> _logger;

	/// <summary>
	/// Set by each refresh step and read by RefreshCtaState; while it is true, the Error state wins
	/// over every other state.
	/// </summary>
	private bool _hasActiveError;
	/// <summary>
	/// Null when the selected leaderboard has no entry for the user (a 404) or nothing is selected;
	/// RefreshCtaState then shows ZeroHandsPlayed.
	/// </summary>
	private BestLeaderboardPerformance? _lastPerformance;
	/// <summary>
	/// Replaced on each user selection change, so a newer selection cancels the refresh of the
	/// previous one.
	/// </summary>
	private CancellationTokenSource? _selectedLeaderboardChangeCts;
    /// <summary>
    /// Allows one refresh at a time. RefreshAsync skips if the semaphore is held, while selection
    /// refreshes wait for it.
    /// </summary>
    private readonly SemaphoreSlim _refreshLock = new(1, 1);
    private readonly TimeSpan _refreshInterval = TimeSpan.FromMinutes(15);
	/// <summary>
	/// While true, assigning SelectedLeaderboard does not start a selection refresh.
	/// </summary>
	private bool _suppressSelectedLeaderboardRefresh;
	private DateTime? _nextRefreshTime;

	public LeaderboardWidgetViewModel(
		ISimManager simManager,
		ICloudDrillService cloudDrillService,
		IUsageLimitsService usageLimitsService,
		UserSessionManager userSessionManager,
		PaywallService paywallService,
		ILogger<LeaderboardWidgetViewModel> logger)
	{
		_simManager = simManager;
		_cloudDrillService = cloudDrillService;
		_usageLimitsService = usageLimitsService;
		_userSessionManager = userSessionManager;
		_paywallService = paywallService;
		_logger = logger;

        GlobalMessenger.Register<DrillCompletedMessage>(this, OnDrillCompleted);
        GlobalMessenger.Register<DrillSessionClosedMessage>(this, OnDrillSessionClosed);
        GlobalMessenger.Register<LeaderboardUsageUpdatedMessage>(this, OnLeaderboardUsageUpdated);
    }
    private void OnDrillCompleted(object recipient, DrillCompletedMessage message)
    {
		// Counts down locally only when a count is known, clamping at zero: 1 becomes 0, and 0
		// stays 0.
		if (FreeDrillsRemaining.HasValue && message.Type == Core.Drills.Models.DrillType.Leaderboard)
			FreeDrillsRemaining = Math.Max(0, FreeDrillsRemaining.Value - 1);
    }

	private void OnLeaderboardUsageUpdated(object recipient, LeaderboardUsageUpdatedMessage message)
	{
		if (IsSubscribed)
			return;

		// Negative server counts are clamped to zero, and the CTA is recomputed so that zero shows
		// the cooldown state.
		FreeDrillsRemaining = Math.Max(0, message.RemainingPlays);
		RefreshCtaState();
	}

	private void OnDrillSessionClosed(object recipient, DrillSessionClosedMessage message)
	{
		// Reacts only after initialization, and only to leaderboard sessions for the currently
		// selected library.
		if (!IsInitialized || SelectedLeaderboard?.Id != message.SimLibraryId || message.DrillType != Core.Drills.Models.DrillType.Leaderboard)
			return;

        // Pushes the periodic refresh back a full interval, because this refresh already fetches
        // fresh data.
        _nextRefreshTime = DateTime.UtcNow.Add(_refreshInterval);
        // Uses no token, so a later selection change cannot cancel it. refreshUsage re-reads the
        // remaining plays after the session.
        _ = RefreshSelectedLeaderboardAsync(CancellationToken.None, refreshUsage: true);
	}

    partial void OnSelectedLeaderboardChanged(LeaderboardOption? value)
    {
        // Skips changes made during initialization and programmatic assignments, because
        // RefreshAsync fetches performance itself.
        if (!IsInitialized || _suppressSelectedLeaderboardRefresh)
            return;

        _selectedLeaderboardChangeCts?.Cancel();
        _selectedLeaderboardChangeCts?.Dispose();
        _selectedLeaderboardChangeCts = new CancellationTokenSource();
        _ = RefreshSelectedLeaderboardAsync(_selectedLeaderboardChangeCts.Token);
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // IsInitialized is set in finally, so even a failed first load lets later selection
            // changes and messages take effect.
            await RefreshCommand.ExecuteAsync(null);
        }
        finally
        {
            IsInitialized = true;
        }
    }

    [RelayCommand]
    private async Task RefreshAsync()
    {
        // A zero timeout returns false at once if another refresh holds the lock, so overlapping
        // Tick calls are dropped rather than queued.
        if (!await _refreshLock.WaitAsync(0))
            return;

        try
        {
            _hasActiveError = false;
            CtaState = LeaderboardWidgetCtaState.Refreshing;

            IsSubscribed = _userSessionManager.HasValidSubscription();

            BestScore = null;
            BestRank = null;
            FreeDrillsRemaining = null;
            CooldownReset = null;

            // On failure _hasActiveError is already true, and the finally block still turns that
            // into the Error state.
            if (!await RefreshLeaderboardLibraries())
                return;

            // Matches by Id, because the rebuilt list holds new LeaderboardOption instances.
            var resolvedSelection = SelectedLeaderboard is null
                ? null
                : Leaderboards.FirstOrDefault(x => x.Id == SelectedLeaderboard.Id);

            // Falls back to the saved previous leaderboard id, then to the first entry; an empty
            // list leaves the selection null.
            resolvedSelection ??= (Leaderboards.FirstOrDefault(x =>
                x.Id == Belrirel.Ui.Shared.UserConfiguration.UserConfig.Settings.Drills.PreviousLeaderboardSimLibraryId)
                ?? Leaderboards.FirstOrDefault());

            // Reference comparison means a selection with the same Id is still swapped for its
            // instance in the new list.
            if (!ReferenceEquals(SelectedLeaderboard, resolvedSelection))
            {
                // Without this, the change handler would queue a second performance fetch behind
                // the lock this method holds.
                _suppressSelectedLeaderboardRefresh = true;
                try
                {
                    SelectedLeaderboard = resolvedSelection;
                }
                finally
                {
                    _suppressSelectedLeaderboardRefresh = false;
                }
            }

            await RefreshSelectedLeaderboardPerformance(CancellationToken.None);
            await RefreshUsage();
        }
        catch (Exception error)
        {
            _logger.LogError(error, "Failed to refresh leaderboard widget");
            _hasActiveError = true;
        }
        finally
        {
            // Runs even on failure, so a failed refresh is retried after the interval.
            _nextRefreshTime = DateTime.UtcNow.Add(_refreshInterval);
            RefreshCtaState();
            _refreshLock.Release();
        }
    }

    private async Task<bool> RefreshLeaderboardLibraries()
    {
        var simLibrariesResult = await _simManager.GetLeaderboardSimLibraries();
        if (simLibrariesResult.IsError)
        {
            _hasActiveError = true;
            return false;
        }

        // Any selection change raised while the list is swapped is kept from starting its own
        // refresh.
        _suppressSelectedLeaderboardRefresh = true;
        Leaderboards = simLibrariesResult.Value.Select(library => new LeaderboardOption(library)).ToList();
        _suppressSelectedLeaderboardRefresh = false;
        return true;
    }

	private async Task RefreshSelectedLeaderboardAsync(CancellationToken cancellationToken, bool refreshUsage = false)
	{
        // Waits instead of skipping, so a selection made during a full refresh is fetched after
        // that refresh completes.
        await _refreshLock.WaitAsync(cancellationToken);
        try
        {
            CtaState = LeaderboardWidgetCtaState.Refreshing;

            await RefreshSelectedLeaderboardPerformance(cancellationToken);

            if (refreshUsage)
                await RefreshUsage();
        }
        catch (OperationCanceledException)
        {
            // A newer selection triggered a refresh that superseded this one.
        }
        catch (Exception error)
        {
            _logger.LogError(error, "Failed to refresh selected leaderboard performance");
            _hasActiveError = true;
        }
        finally
        {
            RefreshCtaState();
            _refreshLock.Release();
        }
	}

	private async Task RefreshSelectedLeaderboardPerformance(CancellationToken cancellationToken)
	{
        // Cleared first so values from a previously selected leaderboard do not remain if the
        // fetch fails or finds nothing.
        _lastPerformance = null;
        BestScore = null;
        BestRank = null;

        if (SelectedLeaderboard is null)
        {
            _hasActiveError = false;
            return;
        }

        var performanceResult = await _cloudDrillService.GetCurrentUserLeaderboardPlayer(
            SelectedLeaderboard.Id,
            cancellationToken);

        if (performanceResult.IsError)
        {
            // A 404 means the user has no entry on this leaderboard, which is treated as no plays
            // rather than an error.
            if (performanceResult.Error.StatusCode == HttpStatusCode.NotFound)
            {
                _hasActiveError = false;
                return;
            }

            _hasActiveError = true;
            return;
        }

        _lastPerformance = new BestLeaderboardPerformance(
            SelectedLeaderboard.Id,
            performanceResult.Value.Score,
            performanceResult.Value.Rank);

        BestScore = performanceResult.Value.Score;
        BestRank = performanceResult.Value.Rank;
	    _hasActiveError = false;
	}

	private async Task<bool> RefreshUsage()
    {
        // Logged-out users get no usage numbers. Subscribed users skip the service call, because
        // they have no free limit.
        if (!_userSessionManager.IsLoggedIn)
        {
            FreeDrillsRemaining = null;
            CooldownReset = null;
            return false;
        }

        if (IsSubscribed)
        {
            FreeDrillsRemaining = null;
            CooldownReset = null;
            return true;
        }

        var usageResult = await _usageLimitsService.GetFreeUsageLimits();
        if (usageResult.IsError)
        {
            _hasActiveError = true;
            return false;
        }

        // A missing LeaderboardDrills entry leaves both values null.
        var leaderboardUsage = usageResult.Value.Features.FirstOrDefault(x =>
            x.Feature == Api.Contracts.UsageLimits.FreeLimitedFeature.LeaderboardDrills);

        FreeDrillsRemaining = leaderboardUsage?.Remaining;
        CooldownReset = leaderboardUsage?.ResetTimeUtc;
        return true;
    }

    /// <summary>
    /// Checks run in priority order. For example, a user with a score and 0 remaining gets
    /// FreeUsageCooldown; a null count skips that check, because `is &lt;= 0` is false for null.
    /// </summary>
    private void RefreshCtaState()
    {
        if (_hasActiveError)
        {
            CtaState = LeaderboardWidgetCtaState.Error;
            return;
        }

        if (_lastPerformance is null)
        {
            CtaState = LeaderboardWidgetCtaState.ZeroHandsPlayed;
            return;
        }

        if (FreeDrillsRemaining is <= 0)
        {
            CtaState = LeaderboardWidgetCtaState.FreeUsageCooldown;
            return;
        }

        if (SelectedLeaderboard is not null)
        {
            CtaState = LeaderboardWidgetCtaState.DrillReady;
            return;
        }

        // Reached only when a performance is held while no leaderboard is selected.
        CtaState = LeaderboardWidgetCtaState.Error;
    }

    [RelayCommand]
    private async Task GoToLeaderboardDrills()
    {
        NavigationRequestMessage.LeaderboardDrills(SelectedLeaderboard?.SimLibrary.Id).Send();
    }

    [RelayCommand]
    private async Task ShowLeaderboardPaywall()
    {
        // A false result leaves everything unchanged. Otherwise the subscription is re-read, usage
        // is cleared, and the user is sent to the drills.
        if (!await _paywallService.ShowPaywall(PaywallReason.MistakesExceeded))
            return;

        IsSubscribed = _userSessionManager.HasValidSubscription();
        FreeDrillsRemaining = null;
        CooldownReset = null;
        RefreshCtaState();
        await GoToLeaderboardDrills();
    }

    public override void Tick()
    {
        // Comparisons with a null DateTime? are false, so a missing reset time or schedule never
        // triggers a refresh.
        if (CooldownReset < DateTime.UtcNow || _nextRefreshTime < DateTime.UtcNow)
            _ = RefreshAsync();

        //Trigger DrillResetCountdownDisplay update every tick when remaining drills == 0
        if (!IsSubscribed && FreeDrillsRemaining == 0)
            OnPropertyChanged(nameof(DrillResetCountdownDisplay));
    }
    /// <summary>
    /// Shows time left as hh:mm:ss, with a minus sign once the reset has passed: 90 seconds ago
    /// gives "-00:01:30", and 2h5m ahead gives "02:05:00". hh shows only the hours component, so
    /// whole days are not shown.
    /// </summary>
    private string? FormatDrillResetCountdownDisplay(DateTime? cooldownReset)
    {
        if (!cooldownReset.HasValue)
            return null;

        var cooldownRemaining = cooldownReset.Value - DateTime.UtcNow;
        var durationRemaining = cooldownRemaining.Duration();
        var sign = cooldownRemaining < TimeSpan.Zero ? "-" : "";
        return $"{sign}{durationRemaining:hh\\:mm\\:ss}";
    }
}
