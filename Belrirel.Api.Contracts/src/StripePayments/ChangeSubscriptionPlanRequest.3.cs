namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Changes the plan on an existing Stripe subscription, returned by the backend in a single round trip.
/// </summary>
public record ChangeSubscriptionPlanRequest(
    string? PriceId,
    string? TargetAmount = null);
