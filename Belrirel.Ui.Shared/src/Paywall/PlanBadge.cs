/*
 * Badge shown for a plan; None is the default.
 */
namespace Belrirel.Ui.Shared.Paywall;

public enum PlanBadge
{
    None,
    Pro,
    Max
}
