/*
 * Reports whether the caller has an active subscription, with optional per-key entitlement flags,
 * subscription details and a message.
 */
using Belrirel.Api.Contracts.StripePayments.Models;

namespace Belrirel.Api.Contracts.Account;

public class GetSubscriptionStatusResponse
{
    public bool HasActiveSubscription { get; set; }

    public Dictionary<string, bool>? Entitlements { get; set; }

    public UserSubscription? Subscription { get; set; }

    public string? Message { get; set; }
}
