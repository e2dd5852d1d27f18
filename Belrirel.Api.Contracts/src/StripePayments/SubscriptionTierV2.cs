/*
 * Describes one subscription tier as sent to clients: identity, name, base and display prices,
 * trial length, badge and display order, plus optional platform, savings text, sale pricing, plan
 * grouping and store identifiers. The constructor takes the first seven values as required,
 * defaults the rest to null and copies each argument into the init-only property of the same name.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

public class SubscriptionTierV2
{
    /// <summary>
    /// Parameter names match the property names, which lets the deserializer bind JSON properties
    /// to this constructor, since the class has no parameterless one; the trailing parameters are
    /// optional.
    /// </summary>
    public SubscriptionTierV2(string TierId, string Name, decimal BasePrice, decimal DisplayPrice, int TrialLengthDays, string? Badge, int DisplayOrder, PaymentPlatform? Platform = null, string? SavingsDescription = null, decimal? SaleBasePrice = null, decimal? SaleDisplayPrice = null, string? SaleRedeemUrl = null, string? PlanKey = null, int? PlanRank = null, string? StoreProductId = null, Guid? PromotionId = null, string? SaleOfferId = null, string? SaleTrialOfferId = null)
    {
        this.TierId = TierId;
        this.Name = Name;
        this.BasePrice = BasePrice;
        this.DisplayPrice = DisplayPrice;
        this.TrialLengthDays = TrialLengthDays;
        this.Badge = Badge;
        this.DisplayOrder = DisplayOrder;
        this.Platform = Platform;
        this.SavingsDescription = SavingsDescription;
        this.SaleBasePrice = SaleBasePrice;
        this.SaleDisplayPrice = SaleDisplayPrice;
        this.SaleRedeemUrl = SaleRedeemUrl;
        this.PlanKey = PlanKey;
        this.PlanRank = PlanRank;
        this.StoreProductId = StoreProductId;
        this.PromotionId = PromotionId;
        this.SaleOfferId = SaleOfferId;
        this.SaleTrialOfferId = SaleTrialOfferId;
    }

    public string TierId { get; init; }

    /// <summary>
    /// The null! initializer is always overwritten by the constructor and only quiets nullable
    /// warnings.
    /// </summary>
    public string Name { get; init; } = null!;

    public decimal BasePrice { get; init; }

    public decimal DisplayPrice { get; init; }

    public int TrialLengthDays { get; init; }

    public string? Badge { get; init; }

    public int DisplayOrder { get; init; }

    public PaymentPlatform? Platform { get; init; }
    
    public string? SavingsDescription { get; init; }

    /// <summary>
    /// This property and each one after it are left out of the JSON when null, so a tier with no
    /// sale or store mapping has none of those keys; Badge, Platform and SavingsDescription have no
    /// such attribute and are written as null.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public decimal? SaleBasePrice { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public decimal? SaleDisplayPrice { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SaleRedeemUrl { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? PlanKey { get; init; }

    /// <summary>
    /// Ordering hint within a PlanKey group: 1 = monthly, 2 = semiannual, 3 = annual.
    /// Null when the tier has no PlanKey.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? PlanRank { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? StoreProductId { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Guid? PromotionId { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SaleOfferId { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SaleTrialOfferId { get; init; }
}
