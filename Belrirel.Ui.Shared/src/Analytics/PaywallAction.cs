/*
 * Paywall steps and outcomes reported through ReportPaywallActivity, including plan switches and
 * iOS sale attachment.
 */
namespace Belrirel.Ui.Shared.Analytics;

public enum PaywallAction
{
    Opened,
    SelectedLogin,
    SubscriptionSelected,

    FreeTrialInitiated,
    Closed,

    SwitchCompleted,
    SwitchFailed,
    SwitchTerminal,

    IosSaleAttachFailed,
    IosSaleAttachCompleted,
    SaleOfferNotListed,
    ProductsLoaded,
    PromotionViewed
}
