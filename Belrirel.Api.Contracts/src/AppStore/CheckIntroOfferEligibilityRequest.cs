using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Request for checking App Store introductory offer eligibility for a specific product.
/// Used to determine if a user is eligible for free trial/introductory pricing on iOS.
/// Called from the mobile client before initiating an iOS subscription purchase.
/// </summary>
/// <param name="ProductId">The StoreKit product identifier to check eligibility for.</param>
public sealed record CheckIntroOfferEligibilityRequest(string ProductId) : RequestBase;
