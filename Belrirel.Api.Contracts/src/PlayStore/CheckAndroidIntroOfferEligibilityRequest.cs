using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Request for checking Google Play introductory offer eligibility.
/// Indicates whether the user qualifies for free trial or introductory pricing on Android.
/// </summary>
public sealed class CheckAndroidIntroOfferEligibilityRequest : RequestBase;
