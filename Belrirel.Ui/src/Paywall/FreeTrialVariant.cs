/*
 * Selects among the three free-trial variants of the paywall.
 */
namespace Belrirel.Ui.Features.Paywall;

public enum FreeTrialVariant
{
	A,
	B,
	C
}
