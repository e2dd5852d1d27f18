/*
 * Records exchanged with the Stripe payment endpoints, covering plan and trial-to-sale listings,
 * checkout and billing-portal session creation, plan changes and subscription operations; each
 * positional parameter becomes a JSON property.
 */
using Belrirel.Api.Contracts.Entitlement;

namespace Belrirel.Api.Contracts.StripePayments;

public sealed record GetSubscriptionPlansResponseV2(
	List<SubscriptionPromotionV2> SubscriptionPromotions,
	SubscriptionTrialToSaleV2? TrialToSale
);

public sealed record TrialToSaleResponse(
	SubscriptionTrialToSaleV2 TrialToSale
);

/// <summary>
/// PromotionCode defaults to null, so requests may omit it.
/// </summary>
public sealed record CreateCheckoutSessionRequest(
	string PriceId,
	string? PromotionCode = null
);

public sealed record CreateCheckoutSessionResponse(string CheckoutUrl);

public sealed record CreateBillingPortalSessionResponse(string PortalUrl);

public sealed record ChangeSubscriptionPlanRequest(IReadOnlyList<string> PriceIds);

public sealed record SubscriptionOperationRequest(string Action);

public sealed record SubscriptionMutationResponse(
	string Intent,
	string Message,
	string? PaymentIntentClientSecret = null
);
