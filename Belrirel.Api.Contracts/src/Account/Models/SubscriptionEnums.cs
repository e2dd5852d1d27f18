/*
 * Subscription origin and billing-state enums; None and Free are zero, so each is the default when
 * unset.
 */
namespace Belrirel.Api.Contracts.Account.Models;

public enum SubscriptionSource
{
    None = 0,
    IxtaNo = 1,
    Stripe = 2,
    AppleAppStore = 3,
    GooglePlay = 4
}

public enum SubscriptionStatus
{
    Free = 0,
    Active = 1,
    PastDue = 2,
    Canceled = 3,
    Paused = 4,
    Trialing = 5
}
