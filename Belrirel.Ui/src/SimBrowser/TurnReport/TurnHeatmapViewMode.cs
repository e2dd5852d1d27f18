namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// The two presentations styles of the Turn Report grid: the 13x13 heatmap or the ranked bar chart.
/// </summary>
public enum TurnHeatmapViewMode
{
	/// <summary>
	/// Grid is zero and the default view.
	/// </summary>
	Grid,
	Chart
}
