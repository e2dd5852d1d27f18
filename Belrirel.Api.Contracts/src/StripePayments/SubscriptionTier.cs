namespace Belrirel.Api.Contracts.StripePayments;
/// <summary>
/// Represents a subscription tier available for purchase.
/// </summary>
public record SubscriptionTier(
    string TierId,
    string Name,
    decimal BasePrice,
    decimal DisplayPrice,
    int TrialLengthDays,
    string Badge,
    int DisplayOrder,
    string? Platform = null);
