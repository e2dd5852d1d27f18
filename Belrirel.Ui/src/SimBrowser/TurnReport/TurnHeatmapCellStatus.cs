/*
 * Display state of one turn heatmap cell: dealt, ready or empty.
 */
namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public enum TurnHeatmapCellStatus
{
	Dealt,
	Ready,
	Empty
}
