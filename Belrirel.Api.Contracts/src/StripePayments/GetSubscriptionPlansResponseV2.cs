/*
 * Lists subscription plans for the client; Plans starts empty rather than null.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

public sealed class GetSubscriptionPlansResponseV2
{
    public List<SubscriptionPromotionV2> Plans { get; set; } = [];
}
