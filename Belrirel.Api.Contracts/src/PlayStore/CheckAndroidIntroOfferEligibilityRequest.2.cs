namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Request to check if a user is eligible for an introductory offer on a specific product
/// </summary>
public record CheckAndroidIntroOfferEligibilityRequest(string ProductId);
