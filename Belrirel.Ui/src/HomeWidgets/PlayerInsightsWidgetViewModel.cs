/*
 * Builds the figures for the home-screen player insights widget: a best play rate and a drill
 * count for the current period, a trend against the preceding period of equal length, and seven
 * daily best-play bars. Subscribers get month-to-date figures, and everyone else gets a rolling
 * seven-day window. The first load and every refresh run the same three loads in order under one
 * semaphore. Refreshes come from closed drill sessions, cloud syncs that changed drill hands, auth
 * changes and the refresh command, and each refresh moves CtaState through Refreshing to Ready or
 * Error.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui;
using Belrirel.Ui.Features.Drills.Messages;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.Shared.Messages;
using Microsoft.Extensions.Logging;
using Supabase.Gotrue;

namespace Belrirel.Ui.Features.HomeWidgets;

/// <summary>
/// FillFraction is Count divided by the largest count in the window, so the busiest day is 1.0;
/// counts 2 and 4 give 0.5 and 1.0.
/// </summary>
public sealed record WeeklyBestPlayBar(DateOnly Date, int Count, double FillFraction);

public partial class PlayerInsightsWidgetViewModel : HomeWidgetViewModel
{
    /// <summary>
    /// Window length counts today, so the window starts six days back.
    /// </summary>
    private const int _windowDays = 7;

    /// <summary>
    /// Serialises initial loads and refreshes so only one reload runs at a time.
    /// </summary>
    private readonly SemaphoreSlim _refreshLock = new(1, 1);

    private readonly IDrillInsightsService _insightsService;
    private readonly ILogger<PlayerInsightsWidgetViewModel> _logger;

    [ObservableProperty] private PlayerInsightsWidgetCtaState _ctaState;
    [ObservableProperty] private double? _bestPlayRate;
    [ObservableProperty] private string _bestPlayRateLabel = "This Month";
    [ObservableProperty] private double? _drillsPlayed;
    [ObservableProperty] private bool _hasDrillTrend;
    [ObservableProperty] private bool _drillTrendIsPositive;
    [ObservableProperty] private string? _drillTrendDisplay;
    [ObservableProperty] private string? _drillTrendComparison;
    [ObservableProperty] private ObservableCollection<WeeklyBestPlayBar> _weeklyBestPlays = [];

    public PlayerInsightsWidgetViewModel(
        IMessenger messenger,
        IDrillInsightsService insightsService,
        ILogger<PlayerInsightsWidgetViewModel> logger)
    {
        Messenger = messenger;
        _insightsService = insightsService;
        _logger = logger;
        // Both handlers discard the task returned by RefreshAsync, which catches and logs its own
        // load failures.
        GlobalMessenger.Register<DrillSessionClosedMessage>(this, OnDrillSessionClosed);
        GlobalMessenger.Register<CloudSyncCompletedMessage>(this, OnCloudSyncCompleted);
    }

    private void OnDrillSessionClosed(object recipient, DrillSessionClosedMessage message)
    {
        _ = RefreshAsync();
    }

    private void OnCloudSyncCompleted(object recipient, CloudSyncCompletedMessage message)
    {
        // Syncs that report no change to drill hands are ignored.
        if (message.DrillHandsChanged)
            _ = RefreshAsync();
    }

    public override async Task InitializeAsync()
    {
        // Uses the same lock as RefreshAsync, so a refresh triggered by a message cannot overlap
        // initialization.
        await _refreshLock.WaitAsync();
        try
        {
            await LoadAllAsync();
            CtaState = PlayerInsightsWidgetCtaState.Ready;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to load Player Insights widget data");
            CtaState = PlayerInsightsWidgetCtaState.Error;
        }
        finally
        {
            // Set in finally, so it becomes true even when loading failed and CtaState is Error.
            IsInitialized = true;
            _refreshLock.Release();
        }
    }

    /// <summary>
    /// If one load throws, the later loads are skipped and their properties keep their previous
    /// values.
    /// </summary>
    private async Task LoadAllAsync()
    {
        await LoadBestPlayRateAsync();
        await LoadDrillsPlayedAsync();
        await LoadWeeklyBestPlaysAsync();
    }

    [RelayCommand]
    private async Task RefreshAsync()
    {
        // Concurrent triggers queue on the lock, and each one runs a full reload in turn.
        await _refreshLock.WaitAsync();
        try
        {
            CtaState = PlayerInsightsWidgetCtaState.Refreshing;
            await LoadAllAsync();
            CtaState = PlayerInsightsWidgetCtaState.Ready;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to refresh Player Insights widget data");
            CtaState = PlayerInsightsWidgetCtaState.Error;
        }
        finally
        {
            _refreshLock.Release();
        }
    }

    private async Task LoadBestPlayRateAsync()
    {
        var (rangeStart, rangeEnd) = CurrentPeriod();
        BestPlayRateLabel = IsSubscribed ? "This Month" : "This Week";

        var current = await _insightsService.GetDrillSummaryAsync(rangeStart, rangeEnd);
        // Null when the period has no drills, so no data is kept apart from a genuine 0% rate.
        BestPlayRate = current.DrillCount > 0 ? current.BestPlayRate : null;
    }

    private async Task LoadDrillsPlayedAsync()
    {
        var (rangeStart, rangeEnd) = CurrentPeriod();
        // Same-length earlier period: for a subscriber on day 10 of a month, periodLength is 10,
        // so the comparison covers the last 10 days of the previous month rather than that whole
        // month.
        var periodLength = rangeEnd.DayNumber - rangeStart.DayNumber + 1;
        var previousEnd = rangeStart.AddDays(-1);
        var previousStart = previousEnd.AddDays(-(periodLength - 1));

        var current = await _insightsService.GetDrillSummaryAsync(rangeStart, rangeEnd);
        var previous = await _insightsService.GetDrillSummaryAsync(previousStart, previousEnd);

        DrillsPlayed = current.DrillCount;

        // A trend is shown only when the earlier count is positive, which also avoids dividing by
        // zero.
        if (previous.DrillCount > 0)
        {
            // Example: 15 now against 10 before gives 0.5, shown as "+50% vs"; 5 against 10 shows
            // "-50% vs". An equal count shows "0%" and counts as positive.
            var changeRatio = (double)(current.DrillCount - previous.DrillCount) / previous.DrillCount;
            HasDrillTrend = true;
            DrillTrendIsPositive = changeRatio >= 0;
            DrillTrendDisplay = $"{changeRatio:+0%;-0%;0%} vs";
            DrillTrendComparison = TrendComparisonLabel;
        }
        else
        {
            HasDrillTrend = false;
            DrillTrendDisplay = null;
            DrillTrendComparison = null;
        }
    }

    /// <summary>
    /// Subscribed users see a calendar-month window (month-to-date).
    /// Unsubscribed users see a rolling 7-day window.
    /// </summary>
    private (DateOnly rangeStart, DateOnly rangeEnd) CurrentPeriod()
    {
        // Uses the UTC date, so day and month boundaries follow UTC rather than local time.
        var today = DateOnly.FromDateTime(DateTime.UtcNow);

        if (!IsSubscribed)
            return (today.AddDays(-(_windowDays - 1)), today);

        var startOfMonth = new DateOnly(today.Year, today.Month, 1);
        return (startOfMonth, today);
    }

    private string TrendComparisonLabel => IsSubscribed ? "last month" : "last week";

    private async Task LoadWeeklyBestPlaysAsync()
    {
        var today = DateOnly.FromDateTime(DateTime.UtcNow);
        // The bars always cover the rolling seven days, whatever the subscription.
        var rangeStart = today.AddDays(-(_windowDays - 1));

        var days = await _insightsService.GetBestPlaysByDayAsync(rangeStart, today);

        // Max throws on an empty sequence, hence the guard; a maximum of 0 gives every bar a fill
        // of 0 instead of dividing by zero.
        var maxCount = days.Count > 0 ? days.Max(d => d.BestPlayCount) : 0;
        // Assigning a new collection raises a property change for the whole set rather than
        // per-item changes.
        WeeklyBestPlays = new ObservableCollection<WeeklyBestPlayBar>(
            days.Select(d => new WeeklyBestPlayBar(
                d.Date,
                d.BestPlayCount,
                maxCount == 0 ? 0.0 : (double)d.BestPlayCount / maxCount)));
    }

    protected override void OnAuthChanged(Supabase.Gotrue.Constants.AuthState state)
    {
        _ = RefreshAsync();
    }

    [RelayCommand]
    private void NavigateToInsightsHome()
    {
        Messenger?.Send(NavigationRequestMessage.InsightsLanding);
    }
}
