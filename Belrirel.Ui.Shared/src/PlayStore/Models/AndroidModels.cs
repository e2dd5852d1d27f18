using System.Collections.Generic;

namespace Belrirel.Ui.Shared.PlayStore.Models;

/// <summary>
/// ProductId is last because of its default. Each offer's own BasePlanId is not checked against
/// this product's BasePlanId.
/// </summary>
public sealed record AndroidSubscriptionProduct(
    string BasePlanId,
    string Title,
    string RegularFormattedPrice,
    IReadOnlyList<AndroidSubscriptionOffer> Offers,
    string ProductId = "belrirel_pro");

/// <summary>
/// One Billing offer for a base plan. <paramref name="HasFreePhase"/> stays <c>null</c> when it is not known
/// whether the offer starts with a free phase.
/// </summary>
public sealed record AndroidSubscriptionOffer(
    string BasePlanId,
    string OfferId,
    string OfferToken,
    string FormattedPaidPrice,
    bool? HasFreePhase = null);

/// <summary>
/// One purchase request. It holds the target base plan, offer and offer token, the replacement behaviour
/// for an existing subscription, and an optional purchaser account id.
/// </summary>
public sealed record AndroidPurchaseRequest(
    string BasePlanId,
    string OfferId,
    string OfferToken,
    AndroidReplacementBehavior Replacement = AndroidReplacementBehavior.None,
    string? PurchaserAccountId = null);
