/*
 * Answers an intro-offer eligibility check with two flags, both false by default.
 */
namespace Belrirel.Api.Contracts.AppStore;

public class CheckIntroOfferEligibilityResponse
{
    public bool IsEligible { get; set; }

    public bool CompatibilityMode { get; set; }
}
