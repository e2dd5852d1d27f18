using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>
/// Performance analysis over past Teltetec days: historical charts, rotating analysis
/// summary, and a per-day list.
/// </summary>
public partial class TeltetecHistoryInsightsViewModel : ObservableObject
{
    /// <summary>
    /// Nullable, so the bound view must handle an unset value.
    /// </summary>
    [ObservableProperty] private System.Nullable<DateOnly> customEndMin;
    /// <summary>
    /// Last day of a historical (custom) range.
    /// </summary>
    [ObservableProperty] private DateOnly customEndDate;
    /// <summary>0-1; drives the performance trend sparkline.</summary>
    [ObservableProperty] private double performanceProgress;
    /// <summary>
    /// Starts Neutral so the view has a tone before any data is applied.
    /// </summary>
    [ObservableProperty] private TeltetecActivityTone performanceActivityTone = TeltetecActivityTone.Neutral;
    /// <summary>Rotating performance verdict.</summary>
    [ObservableProperty] private string performanceScore;
    /// <summary>Optional headline line above the score.</summary>
    [ObservableProperty] private string performanceTitle;
    [ObservableProperty] private bool hasTrend;
    [ObservableProperty] private bool trendIsPositive;
    [ObservableProperty] private string performanceTrend;
    /// <summary>
    /// These three start as "--", a placeholder shown until real figures are assigned.
    /// </summary>
    [ObservableProperty] private string playedDisplay = "--";
    [ObservableProperty] private string bestScoreDisplay = "--";
    [ObservableProperty] private string streakDisplay = "--";
    [ObservableProperty] private string activitySubtitle;
    [ObservableProperty] private bool isDailyActivity;
    /// <summary>
    /// Both start empty rather than null, so bindings always have a collection.
    /// </summary>
    [ObservableProperty] private ObservableCollection<TeltetecHeatCellViewModel> activityCells = new();
    [ObservableProperty] private ObservableCollection<TeltetecActivityBarViewModel> activityBars = new();
    /// <summary>
    /// Read-only, so updates must assign a new list; only that raises change notification.
    /// </summary>
    [ObservableProperty]
    private IReadOnlyList<TeltetecDayRowViewModel> rows = System.Array.Empty<TeltetecDayRowViewModel>();
    [ObservableProperty]
    private bool canLoadMore;

    /// <summary>
    /// Manual "load more history" step.
    /// </summary>
    public IAsyncRelayCommand LoadMoreCommand { get; }
}
