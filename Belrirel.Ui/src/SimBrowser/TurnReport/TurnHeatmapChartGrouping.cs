/*
 * Whether the turn heatmap chart groups cards by suit or by rank.
 */
namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public enum TurnHeatmapChartGrouping
{
	Suits,
	Ranks
}
