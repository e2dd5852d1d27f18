namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Request to link a Google Play purchase token to the authenticated user
/// </summary>
public record LinkSubscriptionRequest(
    string PurchaseToken,
    string SubscriptionId
);
