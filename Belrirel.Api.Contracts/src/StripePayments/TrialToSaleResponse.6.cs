namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response model for the trial-to-sale conversion endpoint.
/// </summary>
/// <param name="Converted">True when the subscription promotion was applied (or re-applied for an already-converted trial).</param>
public record TrialToSaleResponse(bool Converted);
