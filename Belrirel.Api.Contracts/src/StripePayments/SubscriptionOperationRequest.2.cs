namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Generic operation request carrying the target plan amount. Used by Update, Pause, and Resume.
/// </summary>
public record SubscriptionOperationRequest(string? TargetAmount = null);
