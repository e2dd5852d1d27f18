namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Response indicating whether a user is eligible for an introductory offer
/// </summary>
/// <param name="Eligible">True if the user has never used the intro offer for this product</param>
/// <param name="ProductId">The product ID that was checked</param>
public record CheckAndroidIntroOfferEligibilityResponse(bool Eligible, string ProductId);
