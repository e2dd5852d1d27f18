namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Request to get an App Store promotional offer signature
/// </summary>
public record PromotionalOfferSignatureRequest(
    string ProductId,
    string OfferId
);
