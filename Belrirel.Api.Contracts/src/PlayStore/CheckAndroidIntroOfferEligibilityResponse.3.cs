/*
 * Answers an intro-offer eligibility check with a single flag.
 */
namespace Belrirel.Api.Contracts.PlayStore;

public class CheckAndroidIntroOfferEligibilityResponse
{
    public bool IsEligible { get; set; }
}
