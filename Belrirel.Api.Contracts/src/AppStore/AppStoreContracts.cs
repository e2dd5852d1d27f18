using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.AppStore.Models;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Nullable; the JWS being present is not enforced here.
/// </summary>
public class CheckIntroOfferEligibilityRequest
{
    /// <summary>
    /// AppTransaction JWS from StoreKit 2, serves as idenitifer for their apple id
    /// </summary>
    [JsonPropertyName("appTransactionJws")]
    public string? AppTransactionJws { get; set; }
}

/// <summary>
/// Nullable, so null stays distinct from an explicit false.
/// </summary>
public class CheckIntroOfferEligibilityResponse
{
    /// <summary>
    /// Whether the user is eligible for the one-time intro offer. True if never taken advantage of a trial, false otherwise.
    /// </summary>
    [JsonPropertyName("isEligible")]
    public bool? IsEligible { get; set; }
}
