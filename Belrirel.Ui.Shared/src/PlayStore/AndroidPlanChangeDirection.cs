/*
 * Direction of an Android plan change: upgrade or downgrade.
 */
namespace Belrirel.Ui.Shared.PlayStore;

public enum AndroidPlanChangeDirection
{
    Upgrade,
    Downgrade
}
