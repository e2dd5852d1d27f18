namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Request to check if a user is eligible for an introductory offer on a specific product
/// </summary>
public record CheckIntroOfferEligibilityRequest(string ProductId);
