using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Shared.StripePayments.Models;

/// <summary>
/// A Stripe subscription tier as the paywall shows it: the catalogue row plus the sale that is
/// live for it. The sale fields are null when no sale applies.
/// </summary>
public sealed record SubscriptionTierModel(
    string TierId,
    string Name,
    decimal DisplayPrice,
    int TrialLengthDays,
    string Badge,
    int DisplayOrder,
    string? SavingsDescription,
    decimal? SaleDisplayPrice,
    string? SaleRedeemUrl,
    string PlanKey,
    int? PlanRank,
    decimal BasePrice,
    decimal? SaleBasePrice,
    string? SaleDuration,
    PromotionDisplayModel? Promotion)
{
    public bool HasTrial => TrialLengthDays > 0;

    public bool HasSalePrice => SaleDisplayPrice is not null;

    /// <summary>The renewal period, read from the tier's id and name.</summary>
    public SubscriptionCadence Cadence => SubscriptionCadenceClassifier.Classify(TierId, Name);

    /// <summary>What each renewal bills, e.g. "$9.99/mo": the sale's price while a sale applies.</summary>
    public string RecurringPriceText => Cadence.PerPeriod((SaleBasePrice ?? BasePrice).ToString("C"));

    /// <summary>A sale that runs for a stated duration, after which the base price is billed.</summary>
    public bool HasLimitedSale => SaleBasePrice is not null && !string.IsNullOrEmpty(SaleDuration);
}
