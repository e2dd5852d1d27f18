/*
 * View models for a Teltetec history-insights screen. The bar and heat-cell items carry ready-made
 * display values. The screen model holds the column counts, the range choice and the custom
 * start-date state for binding. The dashboard service is injected, but back navigation is looked
 * up from App.Services each time NavigateBackCommand is read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.PlayerInsights;
using Belrirel.Ui.Shell;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

public sealed class TeltetecActivityBarViewModel
{
    public string ScoreText { get; init; } = string.Empty;
    public double BarHeight { get; init; }
    public TeltetecActivityTone ActivityTone { get; init; }
    public string Label { get; init; } = string.Empty;
    /// <summary>
    /// True when SubLabel is neither null nor empty, so a whitespace-only label still counts as
    /// present.
    /// </summary>
    public bool HasSubLabel => !string.IsNullOrEmpty(SubLabel);
    public string SubLabel { get; init; } = string.Empty;
}

public sealed class TeltetecHeatCellViewModel
{
    public TeltetecActivityTone ActivityTone { get; init; }
    public bool HasScore { get; init; }
    public bool IsBlank { get; init; }
    public string Text { get; init; } = string.Empty;
}

public sealed partial class TeltetecHistoryInsightsViewModel : ObservableObject
{
    private readonly IPlayerInsightsDashboardService _dashboardService;

    public TeltetecHistoryInsightsViewModel(IPlayerInsightsDashboardService dashboardService)
    {
        _dashboardService = dashboardService;
    }

    [ObservableProperty]
    public partial int ActivityColumns { get; set; }

    [ObservableProperty]
    public partial int ActivityColumnsCompact { get; set; }

    /// <summary>
    /// Builds a new command on every read and yields null when no navigation service is registered.
    /// The navigation task is discarded rather than awaited.
    /// </summary>
    public IRelayCommand? NavigateBackCommand => App.Services.GetService<IShellNavigationService>() is { } nav
        ? new RelayCommand(() => _ = nav.NavigateBackAsync())
        : null;

    public IReadOnlyList<string> RangeOptions { get; } =
    [
        "Last 1 month",
        "Last 2 weeks",
        "Last week",
        "Last Hour",
        "Custom Date Range"
    ];

    [ObservableProperty]
    public partial int SelectedRangeIndex { get; set; }

    [ObservableProperty]
    public partial bool IsCustomDateRange { get; set; }

    [ObservableProperty]
    public partial DateOnly CustomStartDate { get; set; }

    [ObservableProperty]
    public partial DateOnly? CustomStartMax { get; private set; }

    /// <summary>
    /// Set once per instance from the UTC clock, so it can differ from the local date and stays
    /// fixed after midnight passes.
    /// </summary>
    public DateOnly Today { get; } = DateOnly.FromDateTime(DateTime.UtcNow);
}
