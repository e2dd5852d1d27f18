/*
 * Backs the drills insights page by resolving the saved date-range choice from the player insights
 * settings to a start and end date, then loading a summary, a short daily preview list and an
 * accuracy trend from the drill insights service into bindable properties. When the user changes
 * the range, the choice is written back to settings, saved, and the data is reloaded; reload
 * failures are logged and shown in an alert. A guard flag separates programmatic resyncs from
 * settings from user edits, so resyncs never persist or reload. A completed cloud sync that
 * changed drill hands also triggers a reload, while the stack-up figures and bars are fixed
 * values.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

[PageRoute("insights-drills", typeof(RouteState), typeof(DrillInsightsView), null, null)]
public partial class DrillInsightsViewModel : PageViewModelBase
{
    /// <summary>
    /// Passed as the row limit to GetDailyStatsAsync, so the preview shows at most this many days.
    /// </summary>
    private const int PreviewRowCount = 5;

    public string StackUpPlayers { get; } = "3,200 players";
    public string StackUpPercentile { get; } = "Top 29%";
    public string StackUpYou { get; } = "75%";
    public string StackUpAverage { get; } = "68%";
    public string StackUpTop { get; } = "85%";
    public ICloudSyncService CloudSync { get; }

    /// <summary>
    /// Built once per instance from the fixed height table in BuildMockDistribution.
    /// </summary>
    public IReadOnlyList<StackUpBar> StackUpBars { get; } = BuildMockDistribution();

    /// <summary>
    /// Picker bounds that keep start on or before end; each is re-raised from the change handler of
    /// the opposite date.
    /// </summary>
    public DateOnly? CustomStartMax => CustomEnd;
    public DateOnly? CustomEndMin => CustomStart;

    [ObservableProperty] private IReadOnlyList<InsightsRangeOption> _rangeOptions;
    [ObservableProperty] private int _selectedRangeIndex;
    [ObservableProperty] private bool _isCustomRange;
    [ObservableProperty] private DateOnly _customStart;
    [ObservableProperty] private DateOnly _customEnd;

    [ObservableProperty] private bool _hasDrills;
    [ObservableProperty] private string _drillCountDisplay = "0";
    [ObservableProperty] private string _bestDisplay = "0%";
    [ObservableProperty] private string _evLossDisplay = "0 bb";

    [ObservableProperty] private bool _hasPreviewRows;
    [ObservableProperty] private string _previewEmptyText = string.Empty;
    public ObservableCollection<DrillDayRowViewModel> PreviewRows { get; } = [];

    [ObservableProperty] private IReadOnlyList<double?> _performancePoints = Array.Empty<double?>();
    [ObservableProperty] private IReadOnlyList<string> _performanceLabels = Array.Empty<string>();
    [ObservableProperty] private bool _hasTrend;
    [ObservableProperty] private bool _trendIsPositive;
    [ObservableProperty] private string _trendDisplay;
    [ObservableProperty] private string _trendSubtitle = "% of correct decisions";

    /// <summary>
    /// Captured once in UTC at construction and not refreshed afterwards.
    /// </summary>
    public DateOnly Today { get; } = DateOnly.FromDateTime(DateTime.UtcNow);

    private readonly IDrillInsightsService _insightsService;
    private readonly PlayerInsightsSettings _settings;
    private readonly IInteractionService _interactionService;
    private readonly ILogger<DrillInsightsViewModel> _logger;
    /// <summary>
    /// True only while SyncFromSettings runs, so the generated change handlers skip persisting and
    /// reloading.
    /// </summary>
    private bool _isSyncingFromSettings;

    public DrillInsightsViewModel(
        IMessenger messenger,
        IDrillInsightsService insightsService,
        PlayerInsightsSettings settings,
        IInteractionService interactionService,
        ICloudSyncService cloudSync,
        ILogger<DrillInsightsViewModel> logger)
    {
        Messenger = messenger;
        _insightsService = insightsService;
        _settings = settings;
        _interactionService = interactionService;
        CloudSync = cloudSync;
        _logger = logger;
        BreadcrumbLabel = "Drills";
        // Assigning backing fields rather than properties keeps the generated change handlers from
        // running during construction.
        _rangeOptions = InsightsDateRange.BuildOptions(IsSubscribed);
        _selectedRangeIndex = (int)InsightsDateRange.EffectivePreset(settings, IsSubscribed);
        _customStart = DateOnly.FromDateTime(settings.CustomRangeStart);
        _customEnd = DateOnly.FromDateTime(settings.CustomRangeEnd);
        _isCustomRange = IsSubscribed && settings.DateRangePreset == InsightsDateRangePreset.Custom;

        // Only drill-hand changes from a cloud sync reload the page; see OnCloudSyncCompleted.
        GlobalMessenger.Register<CloudSyncCompletedMessage>(this, OnCloudSyncCompleted);
    }

    /// <summary>
    /// An async void handler, so every exception is caught and logged here rather than escaping to
    /// the messenger.
    /// </summary>
    private async void OnCloudSyncCompleted(object recipient, CloudSyncCompletedMessage message)
    {
        if (!message.DrillHandsChanged)
            return;
        try
        {
            await ApplyRange();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to reload drill insights after a cloud sync");
        }
    }

    /// <summary>
    /// Re-evaluated on each read, so it follows both the settings and the current subscription
    /// state.
    /// </summary>
    private InsightsDateRangePreset EffectivePreset => InsightsDateRange.EffectivePreset(_settings, IsSubscribed);

    public override async ValueTask OnRoutePresenting(
        bool isFirstPresent,
        CancellationToken token = default)
    {
        // Resyncs the controls first, since settings or subscription state may have changed while
        // the page was away.
        SyncFromSettings();
        await ApplyRange(token);
    }

    private void SyncFromSettings()
    {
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

    /// <summary>
    /// Runs without a cancellation token; on failure the error is logged and the user is alerted,
    /// leaving the previous figures in place.
    /// </summary>
    private async Task ReloadForRangeChange()
    {
        try
        {
            await ApplyRange();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to reload drill insights for the changed date range");
            await _interactionService.AlertAsync(
                "Error",
                "Couldn't update your drill insights for that date range. Please try again.");
        }
    }

    private static void PersistSettings()
        => UserConfig.SaveSettings();

    private async Task ApplyRange(CancellationToken token = default)
    {
        var (start, end) = _settings.ResolveDateRange(IsSubscribed);
        // The summary and trend requests start before the preview is awaited, so all three service
        // calls run at the same time.
        var summaryTask = _insightsService.GetPerformanceSummaryAsync(start, end, null, token);
        var trendTask = _insightsService.GetPerformanceTrendAsync(start, end, token);

        await LoadPreview(start, end, token);

        var summary = await summaryTask;
        var trend = await trendTask;

        // A zero drill count hides the drill figures; the display strings are still updated.
        HasDrills = summary.DrillCount > 0;
        DrillCountDisplay = summary.DrillCount.ToString("N0");
        BestDisplay = summary.BestPercent.ToString("N0") + "%";
        EvLossDisplay = summary.EvLossDisplay;

        // Points and labels come from the same sequence in the same order, so index i of each
        // refers to the same point; null accuracies are kept.
        PerformancePoints = trend.Points.Select(p => p.Accuracy).ToList();
        PerformanceLabels = trend.Points.Select(p => p.Label).ToList();
        HasTrend = trend.HasData;
        // With no direction, the trend is shown as not positive and the summary text is displayed
        // unchanged.
        if (trend.DirectionDisplay is null)
        {
            TrendIsPositive = false;
            TrendDisplay = trend.SummaryDisplay;
            TrendSubtitle = "% of correct decisions over time";
        }
        else
        {
            // An up arrow at the start marks an improving trend. Leading arrows are trimmed from
            // the summary, so the arrow appears once: direction "▲" with summary "▲5%" displays "▲
            // 5%".
            TrendIsPositive = trend.DirectionDisplay.StartsWith('▲');
            TrendDisplay = trend.DirectionDisplay + " " + trend.SummaryDisplay.TrimStart('▲', '▼');
            TrendSubtitle = trend.SummaryDisplay;
        }
    }

    private async Task LoadPreview(DateOnly start, DateOnly end, CancellationToken token)
    {
        var activities = await _insightsService.GetDailyStatsAsync(start, end, PreviewRowCount, token);
        // The list is cleared and refilled in service order, so rows from an earlier range never
        // remain.
        PreviewRows.Clear();
        foreach (var day in activities.Days)
            PreviewRows.Add(new DrillDayRowViewModel(day));

        HasPreviewRows = PreviewRows.Count > 0;
        // Set from the effective preset even when rows exist, so the text is ready whenever the
        // list is empty.
        PreviewEmptyText = InsightsDateRange.NoDrillsPlayedText(EffectivePreset);
    }

    /// <summary>
    /// The index is cast directly to the preset enum, so the order of the range options must match
    /// the enum values.
    /// </summary>
    partial void OnSelectedRangeIndexChanged(int value)
    {
        if (_isSyncingFromSettings)
            return; // syncing from settings is a programmatic change, not the user's

        if (InsightsDateRange.IsPresetLocked((InsightsDateRangePreset)value, IsSubscribed))
        {
            // A locked option is showing as selected (a lapsed subscriber's preset we kept at
            // a free tier). Snap the popup label back without persisting or reloading — never
            // silently switch their choice to a different range.
            SyncFromSettings();
            return;
        }

        // Index 7 is the custom preset here; picking it shows the custom date pickers.
        IsCustomRange = value == 7;
        _settings.DateRangePreset = (InsightsDateRangePreset)value;
        PersistSettings();
        // Fire-and-forget; ReloadForRangeChange handles its own errors.
        _ = ReloadForRangeChange();
    }

    partial void OnCustomStartChanged(DateOnly value)
    {
        // Raised before the guard so the end picker's lower bound also updates during a resync.
        OnPropertyChanged(nameof(CustomEndMin));
        if (_isSyncingFromSettings)
            return;
        // Stored as midnight on that date.
        _settings.CustomRangeStart = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        // Outside custom mode the date is saved for later use but does not change the loaded data.
        if (IsCustomRange) _ = ReloadForRangeChange();
    }

    partial void OnCustomEndChanged(DateOnly value)
    {
        OnPropertyChanged(nameof(CustomStartMax));
        if (_isSyncingFromSettings)
            return;
        // Mirrors OnCustomStartChanged for the end date.
        _settings.CustomRangeEnd = value.ToDateTime(TimeOnly.MinValue);
        PersistSettings();
        if (IsCustomRange) _ = ReloadForRangeChange();
    }

    [RelayCommand]
    private void NavigateBack()
        => Messenger?.Send(new NavigateBackMessage());

    [RelayCommand]
    private void ViewDrillHistory()
        => Messenger?.Send(NavigationRequestMessage.DrillHistoryInsights);

    [RelayCommand]
    private Task OpenDayDetail(DrillDayRowViewModel row)
        => DrillDayDetailDialogViewModel.ShowAsync(_interactionService, _insightsService, row);

    [RelayCommand]
    private void StartDrill()
        => Messenger?.Send(NavigationRequestMessage.DrillsLanding);

    /// <summary>
    /// Scales each height by the largest height (175), so the tallest bar is 1.0; for example 140
    /// becomes 0.8. The second argument is true only for index 12, whose height of 145 gives about
    /// 0.83.
    /// </summary>
    private static IReadOnlyList<StackUpBar> BuildMockDistribution()
    {
        double[] heights = [25, 35, 50, 70, 95, 120, 140, 155, 168, 175, 170, 158,
            145, 125, 100, 80, 60, 45, 30, 20];
        var max = heights.Max();
        return heights.Select((h, i) => new StackUpBar(h / max, i == 12)).ToList();
    }
}
