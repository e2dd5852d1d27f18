using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Platform rules shared by the paywall, plans page, and confirmation view. They centralise what
/// each payment platform may change, so a store subscription shows where it is managed instead of
/// being treated as a failed Stripe request.
/// </summary>
public static class PlanManagement
{
    public static readonly Uri AppStoreSubscriptions = new("https://apps.apple.com/account/subscriptions");
    public static readonly Uri GooglePlaySubscriptions = new("https://play.google.com/store/account/subscriptions");

    /// <summary>
    /// Checked in order iOS, Android, Stripe. A device that is none of them gives null.
    /// </summary>
    public static PaymentPlatform? DevicePlatform(bool isIos, bool isAndroid, bool isStripePlatform)
        => isIos ? PaymentPlatform.Ios
            : isAndroid ? PaymentPlatform.Android
            : isStripePlatform ? PaymentPlatform.Stripe
            : null;

    /// <summary>
    /// Whether this platform may confirm a change for this plan. Any other pairing of billing
    /// provider and device is read-only.
    /// </summary>
    public static bool IsChangeableHere(GetAccountPlanResponse plan, PaymentPlatform? device)
        => plan.CanChangeFromThisPlatform && (plan.ManagementProvider, device) switch
        {
            (PlanManagementProvider.Stripe, PaymentPlatform.Stripe) => true,
            (PlanManagementProvider.AppStore, PaymentPlatform.Ios) => true,
            (PlanManagementProvider.GooglePlay, PaymentPlatform.Android) => true,
            _ => false
        };

    /// <summary>
    /// Stripe, and any provider without a store page, give null. Callers then have no external page
    /// to point to.
    /// </summary>
    public static Uri? StoreManagementUri(PlanManagementProvider provider) => provider switch
    {
        PlanManagementProvider.AppStore => AppStoreSubscriptions,
        PlanManagementProvider.GooglePlay => GooglePlaySubscriptions,
        _ => null
    };
}
