using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response for getting available subscription plans - V2 with promotion support
/// Includes both regular prices and promotional prices when promotions are active
/// </summary>
public class GetSubscriptionPlansResponseV2
{
    /// <summary>
    /// List of all promotions currently active in the system
    /// </summary>
    public List<SubscriptionPromotionV2>? Promotions { get; set; }
}
