/*
 * Describes the subscription plan listing sent as JSON; tiers and trial eligibility are always
 * written, while the optional sale, promotion, plan and promotion-list values are left out when
 * null.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Optional values default to null, so only tiers and eligibility must be given; an empty list is
/// still written.
/// </summary>
public record GetSubscriptionPlansResponseV2(
    List<SubscriptionTierV2> Tiers,
    bool IsFreeTrialEligible,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    SubscriptionSaleV2? Sale = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    SubscriptionPromotionV2? Promotion = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    List<PlanSummaryV2>? Plans = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    List<SubscriptionPromotionV2>? Promotions = null);
