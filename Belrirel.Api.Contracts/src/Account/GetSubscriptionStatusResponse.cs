using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Account;

/// <summary>
/// Features defaults to an empty dictionary, so it is not null when the payload omits it.
/// </summary>
public sealed class GetSubscriptionStatusResponse
{
    /// <summary>Raw subscription-status surface (any active status, including trialing and grace-period active states).</summary>
    public Dictionary<string, bool> Features { get; init; } = new();

    /// <summary>Users with access (paid + trialing + active grace). Matches the Stripe billing portal CTA.</summary>
    public bool HasPaidAccess { get; init; }

    /// <summary>Subscription access is currently within the non-renewal grace window.</summary>
    public bool IsScheduledForCancellation { get; init; }

    /// <summary>
    /// Sent separately from IsScheduledForCancellation; neither flag is derived from the other in
    /// this type.
    /// </summary>
    public bool ScheduledToRenew { get; init; }

    public bool IsTrialing { get; init; }

    /// <summary>Raw Stripe subscription status string, e.g. "trialing", "active", "canceled". Null when no Stripe subscription is linked.</summary>
    public string? StripeStatus { get; init; }
}
