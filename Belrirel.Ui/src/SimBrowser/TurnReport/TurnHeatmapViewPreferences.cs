namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// Session-only memory for the turn matrix view: which heatmap mode and chart grouping were last used,
/// kept in memory only.
/// </summary>
public sealed class TurnHeatmapViewPreferences
{
    /// <summary>The process-wide preferences shared by every turn-matrix panel instance.</summary>
    public static TurnHeatmapViewPreferences Session { get; } = new();

    /// <summary>
    /// Both start at their enum's default value in each process; nothing here keeps them after the
    /// process ends.
    /// </summary>
    public TurnHeatmapViewMode ViewMode { get; set; }

    public TurnHeatmapChartGrouping ChartGrouping { get; set; }
}
