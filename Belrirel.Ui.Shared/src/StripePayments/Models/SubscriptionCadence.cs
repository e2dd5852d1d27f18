namespace Belrirel.Ui.Shared.StripePayments.Models;

/// <summary>
/// How often a subscription renews; Unknown when the store does not say.
/// </summary>
public enum SubscriptionCadence
{
    Unknown,
    Monthly,
    Quarterly,
    Annual,
    Lifetime
}

public static class SubscriptionCadenceExtensions
{
    /// <summary>
    /// The renewal period in months, or null for Unknown and Lifetime.
    /// </summary>
    public static int? Months(this SubscriptionCadence cadence) => cadence switch
    {
        SubscriptionCadence.Monthly => 1,
        SubscriptionCadence.Quarterly => 3,
        SubscriptionCadence.Annual => 12,
        _ => null,
    };
}
