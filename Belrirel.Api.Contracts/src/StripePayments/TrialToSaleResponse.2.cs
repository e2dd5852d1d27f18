using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// The primary-constructor value seeds the property, which stays init-only afterwards.
/// </summary>
public class TrialToSaleResponse(bool Converted)
{
    /// <summary>
    /// Indicates whether the trial was successfully converted to a sale/paid subscription.
    /// </summary>
    public bool Converted { get; init; } = Converted;
}
