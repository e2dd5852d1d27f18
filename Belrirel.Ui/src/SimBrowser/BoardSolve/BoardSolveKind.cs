/*
 * Board solve kinds, from standard through the custom variants to a flop solve.
 */
namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

public enum BoardSolveKind
{
	Standard,
	LegacyOnDemand,
	InheritedCustom,
	Custom,
	FlopSolve
}
