namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Response containing App Store promotional offer signature
/// </summary>
public record PromotionalOfferSignatureResponse(
    string OfferId,
    string KeyId,
    string Nonce,
    string Signature,
    string Timestamp
);
