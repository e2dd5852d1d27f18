namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Response containing data needed to construct an SKPaymentDiscount for a promotional offer.
/// iOS uses this data to apply the offer during purchase.
/// </summary>
public record PromotionalOfferSignatureResponse(
    string ProductId,
    string OfferId,
    string KeyId,
    string Nonce,
    long Timestamp,
    string Signature,
    string? ApplicationUsername = null);
