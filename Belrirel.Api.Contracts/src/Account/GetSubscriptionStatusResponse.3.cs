/*
 * Subscription status reply sent to clients. Status starts at None and IsValid at false, so a
 * response left unfilled reads as no valid subscription. The trial, offer and pricing fields stay
 * null unless set, and ExpiresDate is a string rather than a DateTime.
 */
using Belrirel.Server.Subscriptions.Enums;

namespace Belrirel.Api.Contracts.Account;

public class GetSubscriptionStatusResponse
{
    public string? SubscriptionId { get; set; }
    public SubscriptionStatus Status { get; set; } = SubscriptionStatus.None;
    public bool IsValid { get; set; } = false;
    public string? ExpiresDate { get; set; }
    public bool? IsTrial { get; set; }
    public bool? IsIntroOffer { get; set; }
    public string? PromotionId { get; set; }
    public string? OfferType { get; set; }
    public string? TransactionType { get; set; }
    public string? PriceId { get; set; }
    public string? DisplayPrice { get; set; }
    public string? BundlePrice { get; set; }
    public string? Platform { get; set; }
}
