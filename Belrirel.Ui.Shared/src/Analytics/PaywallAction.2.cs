/*
 * Steps a user can take on the paywall, as passed to the analytics reporter.
 */
namespace Belrirel.Ui.Shared.Analytics;

public enum PaywallAction
{
    Opened,
    SelectedLogin,
    SubscriptionSelected,
    FreeTrialInitiated,
    Closed
}
