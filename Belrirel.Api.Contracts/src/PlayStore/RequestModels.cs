/*
 * Request and response bodies for Play Store purchases: verifying or linking a purchase by product
 * id and token, and asking whether a token is eligible for an introductory offer.
 */
using Belrirel.Api.Contracts.PlayStore.Models;

namespace Belrirel.Api.Contracts.PlayStore;

public class VerifyPurchaseRequest
{
    public string? ProductId { get; set; }
    public string? PurchaseToken { get; set; }
}

public class CheckAndroidIntroOfferEligibilityRequest
{
    /// <summary>
    /// The parameterless constructor allows creating the object first and setting PurchaseToken
    /// afterwards.
    /// </summary>
    public CheckAndroidIntroOfferEligibilityRequest() { }

    public CheckAndroidIntroOfferEligibilityRequest(string purchaseToken)
    {
        PurchaseToken = purchaseToken;
    }

    public string PurchaseToken { get; set; }
}

public class CheckAndroidIntroOfferEligibilityResponse
{
    public bool IsEligible { get; set; }

}

public class LinkSubscriptionRequest
{
    public string? ProductId { get; set; }
    public string? PurchaseToken { get; set; }
}
