using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Account;

/// <summary>
/// Features starts empty, so no features serializes as {} rather than null. PlanName is declared
/// non-null but stays null until assigned.
/// </summary>
public class GetSubscriptionStatusResponse
{
    public Dictionary<string, bool> Features { get; set; } = [];
    public string PlanName { get; set; } = null!;
    public string? SubscriptionStatus { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
    public bool HasSubscriptionHistory { get; set; }
    /// <summary>
    /// True if user has ever had a web subscription (Stripe). Users with web history should see Stripe billing portal.
    /// </summary>
    public bool HasWebSubscriptionHistory { get; set; }
    /// <summary>
    /// True if user has ever had an iOS subscription (App Store).
    /// </summary>
    public bool HasIosSubscriptionHistory { get; set; }
    /// <summary>
    /// True if user has ever had an Android subscription (Google Play).
    /// </summary>
    public bool HasAndroidSubscriptionHistory { get; set; }
}
