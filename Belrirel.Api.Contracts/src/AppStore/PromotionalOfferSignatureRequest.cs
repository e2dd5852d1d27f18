using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Request to get a signed JWS for an App Store promotional offer.
/// The backend determines the user's current subscription state and returns
/// the appropriate signed JWS for Apple to validate.
/// </summary>
public class PromotionalOfferSignatureRequest
{
    /// <summary>
    /// The promotion ID to generate a signature for.
    /// </summary>
    [JsonPropertyName("promotionId")]
    public required string PromotionId { get; set; }
}
