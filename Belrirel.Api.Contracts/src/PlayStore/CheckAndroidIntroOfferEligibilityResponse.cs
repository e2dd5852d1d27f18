using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Response containing Google Play introductory offer eligibility status.
/// Indicates whether the user qualifies for free trial or introductory pricing on Android.
/// </summary>
/// <param name="IsEligible">
/// True if the user is eligible for an introductory offer;
/// false if they already used one or Google Play eligibility is unavailable.
/// </param>
public sealed class CheckAndroidIntroOfferEligibilityResponse(bool IsEligible) : ResponseBase;
