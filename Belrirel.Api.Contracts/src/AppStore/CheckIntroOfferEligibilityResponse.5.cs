/*
 * Result of the intro-offer check: an eligibility flag and an ineligibility reason string.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record CheckIntroOfferEligibilityResponse(
    bool IsEligible,
    string IneligibilityReason
);
