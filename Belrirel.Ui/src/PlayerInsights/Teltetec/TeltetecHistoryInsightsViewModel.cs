#pragma warning disable MVVMTK0045 // AOT-NOTE: ObservableProperty is the codebase standard; XAML uses standard binding

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>
/// Insights page for Teltetec history — a date range with a Teltetec-score
/// performance summary, an activity heatmap, and the day-by-day list.
/// </summary>
[PageRoute("insights-teltetec-history", typeof(RouteState), typeof(TeltetecHistoryInsightsView))]
public partial class TeltetecHistoryInsightsViewModel : PageViewModelBase
{
    /// <summary>The date range presets, bound to the view's dropdown.</summary>
    public IReadOnlyList<string> RangeOptions => InsightsDateRange.Options;

    /// <summary>
    /// Number of days added to the list by each "Load more" step.
    /// </summary>
    private static int WindowDays => 500;

    /// <summary>
    /// Upper bound for a custom start date: nothing after the end date.
    /// </summary>
    public DateOnly? CustomStartMax => CustomEndDate;

    /// <summary>
    /// Lower bound for a custom end date: nothing before the start date.
    /// </summary>
    public DateOnly? CustomEndMin => CustomStartDate;

    readonly ITeltetecInsightsService _insightsService;
    readonly PlayerInsightsSettings _settings;
    readonly IInteractionService _interactionService;
    readonly ILogger<TeltetecHistoryInsightsViewModel> _logger;

    /// <summary>
    /// Set while SyncFromSettings copies the settings into the properties. The change handlers then
    /// skip saving and reloading and only update the state derived from the values.
    /// </summary>
    bool _isSyncingFromSettings;
    DateOnly _rangeStart;
    DateOnly _rangeEnd;
    int _loadedDays;
    int _loadVersion;
    [ObservableProperty]
    private int _selectedRangeIndex;

    /// <summary>
    /// Whether at least one more history page can be loaded.
    /// </summary>
    [ObservableProperty]
    private bool _canLoadMore;

    /// <summary>
    /// Whether the latest range load has finished.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoadMoreCommand))]
    private bool _isPageLoaded;

    /// <summary>Whether the selected preset is exactly the custom date range (bound by OneWay).</summary>
    [ObservableProperty]
    private bool _isCustomDateRange;

    /// <summary>
    /// The first day of the custom range — bound TwoWay to the "from" DatePicker.
    /// </summary>
    [ObservableProperty]
    private DateOnly _customStartDate;

    /// <summary>
    /// The last day of the custom range — bound TwoWay to the "to" DatePicker.
    /// </summary>
    [ObservableProperty]
    private DateOnly _customEndDate;

    /// <summary>
    /// The performance card's heading and figures, filled in once the
    /// range resolves.
    /// </summary>
    [ObservableProperty]
    private string _performanceTitle = "Performance";

    [ObservableProperty]
    private double _performanceProgress;

    [ObservableProperty]
    private string _performanceScore;

    [ObservableProperty]
    private TeltetecActivityTone _performanceActivityTone;

    [ObservableProperty]
    private string? _performanceTrend;

    [ObservableProperty]
    private bool _hasTrend;

    [ObservableProperty]
    private bool _trendIsPositive;

    [ObservableProperty]
    private string? _playedDisplay;

    [ObservableProperty]
    private string _bestScoreDisplay;

    [ObservableProperty]
    private string _streakDisplay;

    /// <summary>
    /// Header of the activity card — it names what the chart is averaging
    /// and how, which changes with the range's bucket size.
    /// </summary>
    [ObservableProperty]
    private string _activitySubtitle = "Teltetec scores per day";

    /// <summary>
    /// Whether the activity card shows the calendar grid ("per day"; bound OneWay).
    /// </summary>
    [ObservableProperty]
    private bool _isDailyActivity = true;

    /// <summary>
    /// Column counts for the bar chart's regular and compact layouts.
    /// </summary>
    [ObservableProperty]
    private int _activityColumns = 1;

    [ObservableProperty]
    private int _activityColumnsCompact = 1;

    /// <summary>The heatmap cells: a leading pad so the first row
    /// lines up on its real weekday, then a cell per day.</summary>
    public ObservableCollection<TeltetecHeatCellViewModel> ActivityCells { get; } = new ObservableCollection<TeltetecHeatCellViewModel>();

    /// <summary>
    /// One averaged bucket per week or quarter, bar heights bound OneWay
    /// (rebuilt on refresh). The daily range renders <see cref="ActivityCells"/> instead.
    /// </summary>
    public ObservableCollection<TeltetecActivityBarViewModel> ActivityBars { get; } = new ObservableCollection<TeltetecActivityBarViewModel>();

    /// <summary>The day rows, bound OneWay to the list (replaced per load).</summary>
    [ObservableProperty]
    private IReadOnlyList<TeltetecDayRowViewModel> _rows = [];

    /// <summary>
    /// Today (UTC).
    /// </summary>
    public DateOnly Today { get; } = DateOnly.FromDateTime(DateTime.UtcNow);

    /// <summary>
    /// Initialises the view-model and restores the persisted range.
    /// </summary>
    public TeltetecHistoryInsightsViewModel(
        IMessenger messenger,
        ITeltetecInsightsService insightsService,
        PlayerInsightsSettings settings,
        IInteractionService interactionService,
        ILogger<TeltetecHistoryInsightsViewModel> logger)
    {
        Messenger = messenger;
        _insightsService = insightsService;
        _settings = settings;
        _interactionService = interactionService;
        _logger = logger;
        BreadcrumbLabel = "Teltetec history";
        // Restore the filter the player last used — assigning the backing
        // fields skips the change-notification side effects (saving the
        // settings and reloading the range).
        _selectedRangeIndex = (int)settings.DateRangePreset;
        _customStartDate = DateOnly.FromDateTime(settings.CustomRangeStart);
        _customEndDate = DateOnly.FromDateTime(settings.CustomRangeEnd);
        _isCustomDateRange = settings.DateRangePreset == InsightsDateRangePreset.Custom;
    }

    /// <summary>
    /// Loads the Teltetec range query on first present. Returning from a
    /// child route re-syncs the filters and refreshes in the background.
    /// </summary>
    public override async ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        // Keep the range filters in sync with the settings even if the page is
        // already loaded (e.g. when the main dashboard changes the settings).
        SyncFromSettings();

        // Only the first present awaits the load with the route's token.
        if (isFirstPresent)
        {
            await ApplyRange(token);
        }
        else
        {
            // Fire-and-forget the refresh: awaiting it would hold up the page
            // transition.
            _ = RefreshOnReturn();
        }
    }

    /// <summary>
    /// Re-fetches the current range in the background when the page is
    /// shown again, so new plays appear without reopening the page —
    /// streaks, totals and the heatmap stay accurate. A stale result is
    /// discarded by the version guard, like any load that's been superseded.
    /// </summary>
    private async Task RefreshOnReturn()
    {
        try
        {
            // No token is passed, so this background refresh isn't cancelled with the route. A
            // failure is only logged, with no alert, because the page still shows the previous
            // data.
            await ApplyRange();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to refresh Teltetec insights on return");
        }
    }

    void SyncFromSettings()
    {
        _isSyncingFromSettings = true;
        // The finally clears the flag even if a setter throws. Otherwise every later change would
        // skip saving and reloading.
        try
        {
            // SelectedRangeIndex triggers OnSelectedRangeIndexChanged, which sets
            // IsCustomDateRange = (value == 7).
            SelectedRangeIndex = (int)_settings.DateRangePreset;
            CustomStartDate = DateOnly.FromDateTime(_settings.CustomRangeStart);
            CustomEndDate = DateOnly.FromDateTime(_settings.CustomRangeEnd);
            IsCustomDateRange = _settings.DateRangePreset == InsightsDateRangePreset.Custom;
        }
        finally
        {
            _isSyncingFromSettings = false;
        }
    }

    partial void OnSelectedRangeIndexChanged(int value)
    {
        // Runs before the sync check, so the custom-range pickers follow the index during a
        // settings sync too.
        IsCustomDateRange = value == (int)InsightsDateRangePreset.Custom;
        if (_isSyncingFromSettings)
        {
            return;
        }

        // The setting is written before the reload because ApplyRange reads the range from the
        // settings.
        _settings.DateRangePreset = (InsightsDateRangePreset)value;
        PersistSettings();
        // Not awaited. ReloadForRangeChange catches its own failures, logs them and alerts the
        // player.
        _ = ReloadForRangeChange();
    }

    partial void OnCustomStartDateChanged(DateOnly value)
    {
        // CustomEndMin is derived from CustomStartDate, so its change is raised by hand. This
        // happens before the sync check so the picker bounds stay right during a sync.
        OnPropertyChanged(nameof(CustomEndMin));
        if (_isSyncingFromSettings)
        {
            return;
        }

        // Saved as midnight of that day. The constructor and SyncFromSettings read the date part
        // back.
        _settings.CustomRangeStart = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        // Custom dates only matter while the custom preset is selected. Editing them under another
        // preset only saves them.
        if (IsCustomDateRange)
        {
            _ = ReloadForRangeChange();
        }
    }

    partial void OnCustomEndDateChanged(DateOnly value)
    {
        OnPropertyChanged(nameof(CustomStartMax));
        if (_isSyncingFromSettings)
        {
            return;
        }

        _settings.CustomRangeEnd = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        if (IsCustomDateRange)
        {
            _ = ReloadForRangeChange();
        }
    }

    async Task ReloadForRangeChange()
    {
        try
        {
            await ApplyRange();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to reload Teltetec insights for the changed date range");
            // Only a user-driven range change alerts on failure. Background refreshes just log.
            await _interactionService.AlertAsync(
                "Error",
                "Couldn't update your Teltetec insights for that date range. Please try again.");
        }
    }

    /// <summary>
    /// Saves the whole user configuration, not only these insights settings.
    /// </summary>
    static void PersistSettings()
    {
        UserConfig.SaveSettings();
    }

    /// <summary>
    /// Fetches the next window of days and appends it to the list.
    /// </summary>
    /// <returns>A task that completes when the operation has finished.</returns>
    [RelayCommand(CanExecute = nameof(IsPageLoaded))]
    private Task LoadMore()
    {
        // The count grows before the fetch. It stays enlarged for later re-fetches of this range
        // until the range changes.
        _loadedDays += WindowDays;
        return LoadHistory();
    }

    /// <summary>
    /// Returns to the insights index.
    /// </summary>
    [RelayCommand]
    private void NavigateBack()
    {
        Messenger?.Send(new NavigateBackMessage());
    }

    /// <summary>
    /// Opens the day's puzzle — played days land on the solved rows, missed
    /// days on the puzzle empty-state; rows without a puzzle id get nothing.
    /// </summary>
    [RelayCommand]
    private void OpenDay(TeltetecDayRowViewModel row)
    {
        // A null row or a row with an empty puzzle id does nothing.
        if (row == null || row.TeltetecId == Guid.Empty)
        {
            return;
        }

        NavigationRequestMessage.TeltetecHomeFromInsights(new TeltetecHomeRouteState
        {
            Id = row.TeltetecId,
            CurrentStep = row.HasActivity ? TeltetecHomePageSteps.Review : TeltetecHomePageSteps.Home,
        }).Send();
    }

    // ------------------------------------------------------------------
    // Loading
    // ------------------------------------------------------------------

    /// <summary>
    /// Snapshots a fetched range and shows it — unless a newer range was
    /// selected while this one was in flight, in which case the stale
    /// result is dropped.
    /// </summary>
    async Task ApplyRange(CancellationToken token = default)
    {
        // The range is resolved from the settings, not from the bound properties. The change
        // handlers must write the settings before they start a reload.
        var (start, end) = InsightsDateRange.ResolveDateRange(_settings);
        var preset = _settings.DateRangePreset;
        var isNewRange = start != _rangeStart || end != _rangeEnd;
        // A changed range starts again at one window of days. Re-fetching the same range keeps the
        // enlarged window. After two "Load more" steps that is 1500 days, so rows already shown
        // stay listed.
        if (isNewRange)
        {
            _loadedDays = WindowDays;
        }

        _rangeStart = start;
        _rangeEnd = end;
        var mode = ActivityModeFor(preset, start, end);

        // Every load bumps this counter, and the value captured here marks this load as the
        // newest. When a later ApplyRange or LoadHistory starts first, this result is dropped and
        // that newer load owns IsPageLoaded.
        var version = ++_loadVersion;
        IsPageLoaded = false;
        try
        {
            var page = await _insightsService.GetHistoryPageAsync(
                start, end, InsightsDateRange.ResolvePreviousDateRange(_settings), mode, _loadedDays, token);
            // The result is stale. Returning here also skips IsPageLoaded in the finally block.
            if (version != _loadVersion)
            {
                return;
            }

            // A failed re-fetch of the range already on screen must not wipe
            // it; a failure when the range changes (e.g. a new custom range
            // with no cached copy) must be visible as an empty state.
            if (page.History.IsUnavailable && !isNewRange)
            {
                return;
            }

            // The title changes only together with the data it names, never for a stale or
            // discarded result.
            PerformanceTitle = PerformanceTitleFor(preset);
            ShowSummary(page.Summary);
            ShowActivity(page.Activity, mode, preset);
            ShowHistory(page.History);
        }
        finally
        {
            // Only the newest load clears the loading state. A superseded load leaves IsPageLoaded
            // false for the newer one to set.
            if (version == _loadVersion)
            {
                IsPageLoaded = true;
            }
        }
    }

    /// <summary>
    /// The performance card: the average score out of 100, the relative change against the
    /// previous window (TrendDelta is a fraction, 0.25 = 25%), played days, best score and streak.
    /// </summary>
    void ShowSummary(TeltetecPerformanceSummary summary)
    {
        PerformanceProgress = summary.Score / 100d;
        PerformanceScore = summary.PlayedCount > 0 ? summary.Score.ToString() : "--";
        PerformanceActivityTone = summary.PlayedCount > 0 ? summary.Score.ToTeltetecActivityTone() : TeltetecActivityTone.None;
        HasTrend = summary.TrendDelta is not null;
        TrendIsPositive = summary.TrendDelta >= 0;
        PerformanceTrend = summary.TrendDelta is { } delta
            ? $"{(delta >= 0 ? "▲" : "▼")} {Math.Abs(delta):0%} {TrendComparisonLabel(_settings.DateRangePreset)}"
            : null;
        PlayedDisplay = $"{summary.PlayedCount}/{summary.TotalDays}";
        BestScoreDisplay = summary.PlayedCount > 0 ? summary.BestScore.ToString() : "--";
        StreakDisplay = $"{summary.StreakDays} day";
    }

    void ShowActivity(TeltetecActivity activity, TeltetecActivityInterval mode, InsightsDateRangePreset preset)
    {
        // The service is expected to fill Days for a daily mode and Buckets otherwise. The
        // null-forgiving reads below rely on that.
        IsDailyActivity = mode == TeltetecActivityInterval.Daily;
        ActivitySubtitle = ActivitySubtitleFor(mode, preset);
        // Clear-then-add mutates the existing collections, so the bound
        // views update from their change notifications.
        ActivityCells.Clear();
        ActivityBars.Clear();
        if (mode == TeltetecActivityInterval.Daily)
        {
            BuildHeatmap(activity.Days!);
            return;
        }

        foreach (var bucket in activity.Buckets!)
        {
            ActivityBars.Add(new TeltetecActivityBarViewModel(bucket));
        }

        // The column counts are capped at a full row (12 regular, 6 compact);
        // fewer buckets than that means fewer columns.
        var count = Math.Max(1, activity.Buckets!.Count);
        // With no buckets the count is still 1, so the grid never has zero columns. For example, 4
        // quarters give 4 regular and 4 compact columns, and 13 weeks give 12 and 6.
        ActivityColumns = Math.Min(count, 12);
        ActivityColumnsCompact = Math.Min(count, 6);
    }

    void BuildHeatmap(IReadOnlyList<TeltetecDayStat> days)
    {
        // An empty range leaves the grid empty, since both collections were already cleared.
        if (days.Count == 0)
        {
            return;
        }

        // Blank cells up to the first day's weekday (Mon = 0 … Sun = 6), so
        // the first row lines up with the week headers above it.
        var leadingBlanks = ((int)days[0].Date.DayOfWeek + 6) % 7;
        // DayOfWeek counts from Sunday = 0, so adding 6 mod 7 shifts to Monday = 0. Sunday gives
        // (0 + 6) % 7 = 6 blanks, Monday gives 0 and Wednesday gives 2.
        for (var i = 0; i < leadingBlanks; i++)
        {
            ActivityCells.Add(TeltetecHeatCellViewModel.Blank);
        }

        foreach (var stat in days)
        {
            ActivityCells.Add(stat.Played
                ? TeltetecHeatCellViewModel.ForScore(stat.Score)
                : TeltetecHeatCellViewModel.Missed);
        }
    }

    /// <summary>
    /// Continues the list at the current range with the enlarged window of days.
    /// </summary>
    async Task LoadHistory()
    {
        var version = ++_loadVersion;
        try
        {
            // No cancellation token. A stale or unavailable answer is ignored below.
            var history = await _insightsService.GetHistoryAsync(_rangeStart, _rangeEnd, _loadedDays);
            // Still the newest range and a live answer: never wipe rows that are
            // on screen over a transient failure.
            if (version == _loadVersion && !history.IsUnavailable)
            {
                ShowHistory(history);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to load more Teltetec history");
        }
    }

    void ShowHistory(TeltetecHistory history)
    {
        CanLoadMore = history.HasMore;
        // The whole list is replaced, not appended. Each fetch asks for every day up to the
        // enlarged count, so "Load more" rebuilds the list from the larger window.
        Rows = history.Days.Select(stat => new TeltetecDayRowViewModel(stat)).ToList();
    }

    /// <summary>
    /// The page's primary heading — it names exactly what the range covers.
    /// </summary>
    static string PerformanceTitleFor(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.AllTime => "All Time",
        InsightsDateRangePreset.Last7Days => "Last 7 Days",
        InsightsDateRangePreset.Last14Days => "Last 14 Days",
        InsightsDateRangePreset.Last30Days => "Last 30 Days",
        InsightsDateRangePreset.ThisMonth => "This Month",
        InsightsDateRangePreset.Last3Months => "Last 3 Months",
        InsightsDateRangePreset.ThisYear => "This Year",
        InsightsDateRangePreset.Custom => "Selected Range",
        _ => "Performance"
    };

    /// <summary>
    /// The phrase naming what the trend badge compares against.
    /// </summary>
    static string TrendComparisonLabel(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.ThisMonth => "vs last month",
        InsightsDateRangePreset.ThisYear => "vs last year",
        _ => "vs last"
    };

    /// <summary>
    /// Averages weekly for the last three months and quarterly for this
    /// year and all time; a custom range goes by its span.
    /// </summary>
    static TeltetecActivityInterval ActivityModeFor(InsightsDateRangePreset preset, DateOnly start, DateOnly end) => preset switch
    {
        InsightsDateRangePreset.Last3Months => TeltetecActivityInterval.Weekly,
        InsightsDateRangePreset.AllTime
            or InsightsDateRangePreset.ThisYear => TeltetecActivityInterval.Quarterly,
        InsightsDateRangePreset.Custom => SpanMode(start, end),
        _ => TeltetecActivityInterval.Daily,
    };

    /// <summary>
    /// How a custom range's days are averaged: daily up to 35 days,
    /// weekly up to 120 days, then quarterly.
    /// </summary>
    static TeltetecActivityInterval SpanMode(DateOnly start, DateOnly end)
    {
        // The count includes both ends, so a single-day range is 1. Thirty-five days stay daily,
        // 36 become weekly, and 121 become quarterly.
        var days = end.DayNumber - start.DayNumber + 1;
        return days <= 35
            ? TeltetecActivityInterval.Daily
            : days <= 120 ? TeltetecActivityInterval.Weekly : TeltetecActivityInterval.Quarterly;
    }

    static string ActivitySubtitleFor(TeltetecActivityInterval interval, InsightsDateRangePreset preset) => interval switch
    {
        TeltetecActivityInterval.Weekly => "Average weekly Teltetec score — last 3 months",
        TeltetecActivityInterval.Quarterly => preset == InsightsDateRangePreset.ThisYear
            ? "Average quarterly Teltetec score — this year"
            : "Average quarterly Teltetec score — all time",
        _ => "Teltetec scores per day — " + DailyRangeLabel(preset),
    };

    /// <summary>
    /// The short phrase naming a daily range, for the activity card's header.
    /// </summary>
    static string DailyRangeLabel(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.Last7Days => "last 7 days",
        InsightsDateRangePreset.Last14Days => "last 14 days",
        InsightsDateRangePreset.Last30Days => "last 30 days",
        InsightsDateRangePreset.ThisMonth => "this month",
        _ => "selected range",
    };
}
