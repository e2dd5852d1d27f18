/*
 * Value a turn heatmap shows: strategy, EV or equity.
 */
namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public enum TurnHeatmapMetric
{
	Strategy,
	Ev,
	Equity
}
