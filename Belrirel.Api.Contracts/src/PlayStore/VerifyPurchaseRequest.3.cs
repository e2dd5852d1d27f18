namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Request to verify a Google Play purchase token
/// </summary>
/// <param name="PurchaseToken">The purchase token from Google Play (required if TransactionReceipt is not provided)</param>
/// <param name="SubscriptionId">The subscription ID</param>
/// <param name="TransactionReceipt">The transaction receipt from RevenueCat Google Play Billing plugin (alternative to PurchaseToken)</param>
public record VerifyPurchaseRequest(
    string? PurchaseToken,
    string SubscriptionId,
    string? TransactionReceipt = null
);
