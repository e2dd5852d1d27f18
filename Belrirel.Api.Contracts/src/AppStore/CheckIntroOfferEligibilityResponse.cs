using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Response containing App Store introductory offer eligibility status for a specific product.
/// Indicates whether the user qualifies for free trial or introductory pricing on iOS.
/// Used by mobile clients to display appropriate messaging and purchase options.
/// </summary>
/// <param name="IsEligible">True if the user is eligible for an introductory offer; false if they are not (1:1 subscription restriction).</param>
public sealed class CheckIntroOfferEligibilityResponse(bool IsEligible) : ResponseBase;
