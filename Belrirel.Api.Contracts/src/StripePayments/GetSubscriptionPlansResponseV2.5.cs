/*
 * Returns subscription plans plus promotion lists keyed by string; both collections start empty
 * and are exposed through read-only interfaces.
 */
using Belrirel.Core.Billing;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

public class GetSubscriptionPlansResponseV2
{
    public IReadOnlyList<SubscriptionPlanV2> Plans { get; set; } = [];
    public IReadOnlyDictionary<string, List<SubscriptionPromotionV2>> Promotions { get; set; } = new Dictionary<string, List<SubscriptionPromotionV2>>();
}
