/*
 * Modes the paywall opens in, covering standard purchase, trials, plan changes, billing management
 * and authentication.
 */
namespace Belrirel.Ui.Shared.Paywall;

public enum PaywallLaunchMode
{
    Standard,
    TrialAtRegularPrice,
    TrialWithSale,
    SwitchToSale,
    Upgrade,
    PlanChange,
    AccountPlanSwitch,
    Authentication,
    Downgrade,
    ManageBilling,
    PlanManagement,
    PrePaywall,
    ResubscribeRequired,
    SingleProduct,
    SubscriptionSelection
}
