using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// History tab of the Drill Insights hub — the analogue of the post-session Hand History insights but
/// period-filtered (7 / 14 / 30 days or all-time) and grouped by day, each day overview mirroring a post-session
/// view. The All-Time view fetches in windows of <see cref="WindowDays"/> days with a "Load More" tail so a long
/// history never loads in one giant query. Drill-hand rows are written by the cloud sync; offline,
/// or before the first sync, there are simply no rows and the empty state shows.
/// </summary>
[PageRoute("insights-drill-history", typeof(RouteState), typeof(DrillHistoryInsightsView))]
public sealed partial class DrillHistoryInsightsViewModel : PageViewModelBase
{
    private readonly IDrillInsightsService _insightsService;
    private readonly PlayerInsightsSettings _settings;
    private readonly IInteractionService _interactionService;
    private readonly ILogger<DrillHistoryInsightsViewModel> _logger;

    /// <summary>Cloud sync service; its history coverage is refreshed before every range load.</summary>
    public ICloudSyncService CloudSync { get; }

    private bool _isSyncingFromSettings;
    private DateOnly _rangeStart;
    private DateOnly _rangeEnd;
    private int _loadedDays;
    // Bumped each time a range is applied. A load that finds it changed when its answer comes back
    // belongs to an older range or reload and applies nothing, so it can't overwrite a newer one.
    private int _loadVersion;

    [ObservableProperty] private IReadOnlyList<InsightsRangeOption> _rangeOptions;
    [ObservableProperty] private string _rangeSubtitle = "Last 30 days of drill sessions";
    [ObservableProperty] private int _selectedRangeIndex;
    [ObservableProperty] private bool _canLoadMore;
    [ObservableProperty] private string _emptyText = string.Empty;
    [ObservableProperty] private bool _hasRows;
    [ObservableProperty] private bool _isCustomRange;
    [ObservableProperty] private DateOnly _customStart;
    [ObservableProperty] private DateOnly _customEnd;

    [ObservableProperty] private string _performanceTitle = "Performance";
    [ObservableProperty] private double _performanceProgress;
    [ObservableProperty] private string _performanceScore;
    [ObservableProperty] private ScoreTone _performanceTone;
    [ObservableProperty] private string _performanceTrend;
    [ObservableProperty] private bool _hasTrend;
    [ObservableProperty] private bool _trendIsPositive;
    [ObservableProperty] private string _drillCountDisplay;
    [ObservableProperty] private string _bestDisplay;
    [ObservableProperty] private string _evLossDisplay;
    [ObservableProperty] private string _streakDisplay;

    /// <summary>Day cards of the current range window, newest first. Created once.</summary>
    public ObservableCollection<DrillDayRowViewModel> Rows { get; } = [];

    /// <summary>Current (UTC) date — used by the custom date-range picker's Maximum.</summary>
    public DateOnly Today { get; } = DateOnly.FromDateTime(DateTime.UtcNow);

    /// <summary>Upper bound for the custom range start (it can't be after the end date). Null = unbounded.</summary>
    public DateOnly? CustomStartMax => CustomEnd;

    /// <summary>Lower bound for the custom range end (it can't be before the start date). Null = unbounded.</summary>
    public DateOnly? CustomEndMin => CustomStart;

    /// <summary>The drill-hand history is fetched in windows of this many days; "Load More" pulls the next.</summary>
    private static int WindowDays => 500;

    public DrillHistoryInsightsViewModel(
        IMessenger messenger,
        IDrillInsightsService insightsService,
        PlayerInsightsSettings settings,
        IInteractionService interactionService,
        ICloudSyncService cloudSync,
        ILogger<DrillHistoryInsightsViewModel> logger)
    {
        Messenger = messenger;
        _insightsService = insightsService;
        _settings = settings;
        _interactionService = interactionService;
        CloudSync = cloudSync;
        _logger = logger;

        BreadcrumbLabel = "History";

        // Backing fields are assigned directly here, so the change handlers (persist and reload)
        // don't run during construction.
        _rangeOptions = InsightsDateRange.BuildOptions(IsSubscribed);
        _selectedRangeIndex = (int)InsightsDateRange.EffectivePreset(settings, IsSubscribed);
        _customStart = DateOnly.FromDateTime(settings.CustomRangeStart);
        _customEnd = DateOnly.FromDateTime(settings.CustomRangeEnd);
        _isCustomRange = IsSubscribed
            && settings.DateRangePreset == InsightsDateRangePreset.Custom;

        GlobalMessenger.Register<CloudSyncCompletedMessage>(this, OnCloudSyncCompleted);
    }

    /// <summary>The date-range preset that's actually in effect — mirrors the guard in
    /// <see cref="InsightsDateRange.ResolveDateRange"/> and drives the subtitle and titles.</summary>
    private InsightsDateRangePreset EffectivePreset => InsightsDateRange.EffectivePreset(_settings, IsSubscribed);

    public override async ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        // Must run before ApplyRange: the custom-range subtitle is built from the
        // CustomStart/CustomEnd properties, not from the settings, so stale values would give a
        // stale subtitle.
        SyncFromSettings();
        // Each presentation recomputes the whole Drill Insights view — including the coverage
        // refresh, so it fires on every swipe-back/forward onto this page too.
        await ApplyRange(token);
    }

    /// <summary>Resyncs the view-model state (picker range, custom bounds) with <see cref="_settings"/> —
    /// called before each page presentation, because the picker can mutate the settings between presentations.
    /// Doesn't touch the rows/summary: the caller drives <see cref="ApplyRange"/> separately.</summary>
    private void SyncFromSettings()
    {
        // Setting the properties below fires their change handlers; this flag makes those handlers
        // skip the settings write-back, the save and the reload, so syncing never feeds back into
        // the settings it reads. The finally clears it even if a setter throws.
        _isSyncingFromSettings = true;
        try
        {
            RangeOptions = InsightsDateRange.BuildOptions(IsSubscribed);
            SelectedRangeIndex = (int)EffectivePreset;
            CustomStart = DateOnly.FromDateTime(_settings.CustomRangeStart);
            CustomEnd = DateOnly.FromDateTime(_settings.CustomRangeEnd);
            IsCustomRange = IsSubscribed && _settings.DateRangePreset == InsightsDateRangePreset.Custom;
        }
        finally
        {
            _isSyncingFromSettings = false;
        }
    }

    /// <summary>Reloads the day window after the date range changes. Resets the loaded-tail to one window of
    /// day cards and refetches from the newest end. Failures are caught, logged and reported to the user.</summary>
    private async Task ReloadForRangeChange()
    {
        try
        {
            await ApplyRange();
        }
        catch (Exception e)
        {
            _logger.LogError(
                e,
                "Failed to reload drill insights for the changed date range");
            await _interactionService.AlertAsync(
                "Error",
                "Couldn't update your drill insights for that date range. Please try again.");
        }
    }

    private static void PersistSettings()
    {
        // Fire-and-forget: the settings properties are already updated in memory and the UI reflects
        // them immediately; persist in the background so toggling a day-range preset doesn't block
        // the (synchronous) property-set code path on a disk write.
        _ = UserConfig.SaveSettings();
    }

    [RelayCommand]
    private Task LoadMore()
    {
        // The count grows rather than moving an offset: after one Load More, 500 becomes 1000 and
        // the whole 1000-day span is refetched.
        _loadedDays += WindowDays;
        return LoadDays();
    }

    [RelayCommand]
    private void NavigateBack()
    {
        Messenger?.Send(new NavigateBackMessage());
    }

    [RelayCommand]
    private Task OpenDayDetail(DrillDayRowViewModel row) =>
        DrillDayDetailDialogViewModel.ShowAsync(_interactionService, _insightsService, row);

    /// <summary>Effective range + subtitle. A paid-only preset while unsubscribed falls back to the default.</summary>
    private (DateOnly start, DateOnly end, string subtitle) ResolveRange()
    {
        var (start, end) = InsightsDateRange.ResolveDateRange(_settings, IsSubscribed);
        return (start, end, SubtitleFor(EffectivePreset));
    }

    private string SubtitleFor(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.AllTime => "All drill sessions",
        InsightsDateRangePreset.Last7Days => "Last 7 days of drill sessions",
        InsightsDateRangePreset.Last14Days => "Last 14 days of drill sessions",
        InsightsDateRangePreset.Last30Days => "Last 30 days of drill sessions",
        InsightsDateRangePreset.ThisMonth => "This month's drill sessions",
        InsightsDateRangePreset.Last3Months => "Last 3 months of drill sessions",
        InsightsDateRangePreset.ThisYear => "This year's drill sessions",
        InsightsDateRangePreset.Custom => CustomSubtitle(),
        _ => "Last 30 days of drill sessions",
    };

    /// <summary>
    /// With the invariant culture, month names stay in English whatever the user's locale is, e.g.
    /// "Mar 5, 2024".
    /// </summary>
    private string CustomSubtitle() =>
        $"{CustomStart.ToString("MMM d, yyyy", CultureInfo.InvariantCulture)} – "
        + $"{CustomEnd.ToString("MMM d, yyyy", CultureInfo.InvariantCulture)}";

    /// <summary>
    /// As an async void message handler it has no caller to observe exceptions, so everything is
    /// caught here. A failure is only logged, with no alert, because the user didn't start this
    /// reload.
    /// </summary>
    private async void OnCloudSyncCompleted(object recipient, CloudSyncCompletedMessage message)
    {
        // Only an explicit false skips the reload.
        if (message.DrillHandsChanged is false)
        {
            return;
        }

        try
        {
            await ApplyRange();
        }
        catch (Exception e)
        {
            _logger.LogError(
                e,
                "Failed to reload drill history insights after a cloud sync");
        }
    }

    /// <summary>Recalculates and applies the currently-configured date range — one block
    /// (coverage refresh + subtitle + load) shared by every place that (re)applies the range: settings-sync on
    /// presentation, the date picker, and the cloud-sync refresh.</summary>
    private async Task ApplyRange(CancellationToken token = default)
    {
        // Runs before any state is touched, so if the refresh throws, the subtitle, rows and
        // summary keep their previous values.
        await CloudSync.RefreshHistoryCoverageAsync(token);

        var (start, end, subtitle) = ResolveRange();
        RangeSubtitle = subtitle;
        PerformanceTitle = PerformanceTitleFor(EffectivePreset);
        _rangeStart = start;
        _rangeEnd = end;
        ++_loadVersion;
        // Back to a single window, so a new range starts with one window of day cards however many
        // times Load More was pressed before.
        _loadedDays = WindowDays;                   // reset the loaded window when the range changes
        await LoadSummary(start, end, token);
        await LoadDays(token);
    }

    private async Task LoadSummary(DateOnly start, DateOnly end, CancellationToken token = default)
    {
        // A null summary falls back to a default instance, so every display field is still
        // reassigned and nothing from the previous range lingers.
        var version = _loadVersion;
        var summary = await _insightsService.GetPerformanceSummaryAsync(start, end, _settings.ResolvePreviousDateRange(IsSubscribed), token) ?? new DrillInsightsPerformanceSummary();
        if (version != _loadVersion)
        {
            return;
        }

        PerformanceProgress = summary.Progress;
        PerformanceScore = summary.ScoreDisplay;
        PerformanceTone = summary.ScoreTone;
        // Left empty when there's no trend. HasTrend controls whether it is visible.
        PerformanceTrend = summary.HasTrend ? $"{summary.TrendArrow} {summary.TrendDisplay} {TrendComparisonLabel(EffectivePreset)}" : string.Empty;
        HasTrend = summary.HasTrend;
        TrendIsPositive = summary.TrendIsPositive;
        DrillCountDisplay = $"{summary.DrillCountDisplay}s";
        BestDisplay = summary.BestDisplay;
        EvLossDisplay = $"{summary.AverageEvLossDisplay} /Rep";
        StreakDisplay = $"{summary.StreakDisplay} day";
    }

    private string PerformanceTitleFor(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.AllTime => "All-Time Performance",
        InsightsDateRangePreset.Last7Days => "7-Day Performance",
        InsightsDateRangePreset.Last14Days => "14-Day Performance",
        InsightsDateRangePreset.Last30Days => "30-Day Performance",
        InsightsDateRangePreset.ThisMonth => "This Month's Performance",
        InsightsDateRangePreset.Last3Months => "3-Month Performance",
        InsightsDateRangePreset.ThisYear => "This Year's Performance",
        InsightsDateRangePreset.Custom => "Performance",
        _ => "Performance",
    };

    private static string TrendComparisonLabel(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.ThisMonth => "vs last month",
        InsightsDateRangePreset.ThisYear => "vs last year",
        _ => "vs prev period",
    };

    private async Task LoadDays(CancellationToken token = default)
    {
        // _loadedDays caps how many days are returned, counted from the newest end of the range.
        var version = _loadVersion;
        var result = await _insightsService.GetDailyStatsAsync(_rangeStart, _rangeEnd, _loadedDays, token);
        if (version != _loadVersion)
        {
            return;
        }

        // HasMore from the service alone decides whether Load More is offered.
        CanLoadMore = result.HasMore;

        // The result covers the whole loaded span, not just the new tail, so the list is replaced
        // rather than appended to.
        Rows.Clear();
        foreach (var day in result.Days)
        {
            Rows.Add(new DrillDayRowViewModel(day));
        }

        HasRows = Rows.Count > 0;
        // Set even when rows exist, so the text already matches the preset if a later load comes
        // back empty.
        EmptyText = InsightsDateRange.NoDrillsPlayedText(EffectivePreset);
    }

    // Locked presets are hidden from the list and the custom-range expand is disabled for them,
    // so the UI never sends a paid-only preset here.
    partial void OnSelectedRangeIndexChanged(int value)
    {
        if (_isSyncingFromSettings)
        {
            return;
        }

        // The index is used directly as the preset value, so each option's position must equal its
        // preset's numeric value. SyncFromSettings relies on the same mapping in reverse.
        var picked = (InsightsDateRangePreset)value;
        if (InsightsDateRange.IsPresetLocked(picked, IsSubscribed))
        {
            // Defence-in-depth: if a locked pick somehow reaches here, realign with
            // the last-persisted preset — no clamp-write-back, no notice.
            SyncFromSettings();
            return;
        }

        // Set before the reload, so later custom-date edits see whether the custom range is
        // active.
        IsCustomRange = value == (int)InsightsDateRangePreset.Custom;
        _settings.DateRangePreset = picked;
        PersistSettings();
        // Discarding the task is fine here because ReloadForRangeChange catches and reports its
        // own failures. The reload runs without a cancellation token.
        _ = ReloadForRangeChange();
    }

    partial void OnCustomStartChanged(DateOnly value)
    {
        // CustomEndMin is derived from CustomStart and has no notification of its own. It is
        // raised before the sync guard so the picker bounds also follow values set by
        // SyncFromSettings.
        OnPropertyChanged(nameof(CustomEndMin));
        if (_isSyncingFromSettings)
        {
            return;
        }

        // Stored as midnight of the picked date.
        _settings.CustomRangeStart = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        // Edits are always saved, but they only reload the rows while the custom range is the
        // active preset.
        if (IsCustomRange)
        {
            _ = ReloadForRangeChange();
        }
    }

    partial void OnCustomEndChanged(DateOnly value)
    {
        // CustomStartMax is derived from CustomEnd, so it is raised here for the same reason.
        OnPropertyChanged(nameof(CustomStartMax));
        if (_isSyncingFromSettings)
        {
            return;
        }

        _settings.CustomRangeEnd = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        if (IsCustomRange)
        {
            _ = ReloadForRangeChange();
        }
    }
}
