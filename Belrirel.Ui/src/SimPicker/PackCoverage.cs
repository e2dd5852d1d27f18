/*
 * Whether a sim pack covers all flops or preflop only.
 */
namespace Belrirel.Ui.Features.SimPicker;

public enum PackCoverage
{
	AllFlops,
	PreflopOnly
}
