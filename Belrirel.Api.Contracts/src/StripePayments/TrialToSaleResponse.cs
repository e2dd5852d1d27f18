namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Clients must check SessionUrl for null before navigating to it.
/// </summary>
public sealed class TrialToSaleResponse
{
    /// <summary>The URL of the paid checkout session initiated from a free trial, or <see langword="null"/> if no such session exists.</summary>
    public string? SessionUrl { get; init; }
}
