/*
 * Response record pairing the list of subscription tiers with a free-trial eligibility flag.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

public record GetSubscriptionPlansResponse(
    List<SubscriptionTier> Tiers,
    bool IsFreeTrialEligible
);
