namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response reporting whether a trialing subscription was moved from its regular price
/// onto the promotional-fare price.
/// <para>
/// <c>Converted</c> is the single payload field.
/// </para>
/// </summary>
public record TrialToSaleResponse(
    bool Converted);
