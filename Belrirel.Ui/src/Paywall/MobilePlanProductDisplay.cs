using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Display data for one mobile paywall plan card: the store product plus the
/// UI text shown for it.
/// </summary>
public sealed record MobilePlanProductDisplay(
    Belrirel.Ui.Shared.AppStore.Models.Product Product,
    string Title,
    string TrialDescription,
    string PriceDescription,
    string Badge,
    string? SavingsDescription = null,
    // Sale / regular price pair, carried when a sale is active for this plan.
    string? SaleFormattedPrice = null,
    string? RegularFormattedPrice = null,
    string? SaleOfferId = null,
    string? SaleOfferToken = null,
    string? SalePriceDescription = null,
    // Plan key of this card.
    string? PlanKey = null,
    // Offer token of the regular (non-sale) offer.
    string? RegularOfferToken = null,
    // Promotion shown on the card, if any.
    Belrirel.Ui.Shared.Paywall.PromotionDisplayModel? Promotion = null,
    // Redeem URL of the sale offer, if any.
    string? SaleRedeemUrl = null,
    // True when SaleOfferToken belongs to a trial offer.
    bool SaleOfferIsTrialVariant = false)
{
    /// <summary>
    /// Id and Price come straight from the store product. Id also decides the cadence used by
    /// EffectivePeriodPrice.
    /// </summary>
    public string Id => Product.Id;
    public string Price => Product.Price;

    /// <summary>What the card body says the plan costs: the sale price
    /// line when a sale is active, the ordinary price line otherwise.</summary>
    public string EffectivePriceDescription => SalePriceDescription ?? PriceDescription;

    /// <summary>
    /// Both null and empty count as no sale. Example: with SaleFormattedPrice "$4.99", Price
    /// "$9.99" and RegularFormattedPrice null, StruckRegularPrice falls back to "$9.99" and
    /// EffectivePrice is "$4.99".
    /// </summary>
    public bool HasSalePrice => !string.IsNullOrEmpty(SaleFormattedPrice);

    /// <summary>The regular price as shown when struck through; null when no
    /// sale is active.</summary>
    public string? StruckRegularPrice => HasSalePrice ? RegularFormattedPrice ?? Price : null;

    /// <summary>The per-period price as it actually stands: the sale price
    /// while a sale is active, the regular price otherwise.</summary>
    public string EffectivePrice => HasSalePrice ? SaleFormattedPrice! : Price;

    /// <summary>The effective price formatted per period of the plan's
    /// cadence.</summary>
    public string EffectivePeriodPrice =>
        Belrirel.Ui.Shared.StripePayments.Models.SubscriptionCadenceClassifier
            .Classify(Id, Title)
            .PerPeriod(EffectivePrice);
}
