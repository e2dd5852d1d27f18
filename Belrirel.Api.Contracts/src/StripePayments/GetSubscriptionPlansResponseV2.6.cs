using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// V2 of <see cref="GetSubscriptionPlansResponse"/>. Adds sale and
/// sale lifecycle metadata. New optional members are appended at the
/// end so legacy callers that construct the response positionally
/// continue to compile.
/// </summary>
/// <param name="Tiers">
/// The purchasable subscription tiers.
/// </param>
/// <param name="IsFreeTrialEligible">
/// Whether the authenticated user is currently eligible for the free
/// trial. False for anonymous requests and for users who have already
/// used their trial — in either case clients should hide the free
/// trial CTA and show the paid CTA.
/// </param>
/// <param name="Sale">
/// The currently active subscription sale, if any. Clients should
/// render the discounted price and a countdown banner. Omitted from
/// the serialized response when there is no active sale.
/// </param>
/// <param name="Promotion">
/// The currently active subscription promotional campaign, if any.
/// Drives the new-user funnel banner, CTA overrides, and price
/// badges. Independent of <see cref="Sale"/> — a client may be in an
/// active sale, an active promotion, both, or neither. Omitted from
/// the serialized response when there is no active promotion.
/// </param>
public record GetSubscriptionPlansResponseV2(
    List<SubscriptionTierV2> Tiers,
    bool IsFreeTrialEligible,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] SubscriptionSaleV2? Sale = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] SubscriptionPromotionV2? Promotion = null);
