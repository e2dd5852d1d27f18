/*
 * Answers whether an introductory offer applies, with a reason string for ineligibility.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record CheckIntroOfferEligibilityResponse(
    bool IsEligible,
    string IneligibilityReason);
