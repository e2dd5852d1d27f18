namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Represents a request to verify and process a Google Play Store purchase.
/// This request is sent from the client app after a user completes a purchase
/// to validate the transaction and activate their subscription.
/// </summary>
public record VerifyPurchaseRequest(string AccessTierId);
