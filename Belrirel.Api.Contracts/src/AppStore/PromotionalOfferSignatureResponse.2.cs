using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Response containing a signed JWS for an App Store promotional offer.
/// </summary>
public class PromotionalOfferSignatureResponse
{
    /// <summary>
    /// The signed JWS to include in the StoreKit purchase request.
    /// </summary>
    [JsonPropertyName("signedPromotionalOfferJws")]
    public required string SignedPromotionalOfferJws { get; set; }
}
