/*
 * Heatmap metric: equity or EV, each for the Oop or the Ip side.
 */
namespace Belrirel.Ui.Features.SimBrowser;

public enum HeatmapMode
{
	EquityOop,
	EquityIp,
	EvOop,
	EvIp,
}
