/*
 * Intro offer eligibility check by Play Store purchase token, returning a plan type and an
 * eligibility flag.
 */
namespace Belrirel.Api.Contracts.PlayStore;

public class CheckAndroidIntroOfferEligibilityRequest
{
    public string PurchaseToken { get; set; } = null!;
}

public class CheckAndroidIntroOfferEligibilityResponse
{
    public string PlanType { get; set; } = null!;
    public bool IsEligible { get; set; }
}
