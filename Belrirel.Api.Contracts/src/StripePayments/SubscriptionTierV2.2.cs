using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// A row in the subscription pricing catalog. <c>tierId</c> is the key by which the app
/// looks up this row, and the <c>base*</c>/<c>display*</c> pairs carry the price split
/// between platforms.
/// <para>
/// The optional promotional-fare block
/// (<see cref="SaleBasePrice"/>, <see cref="SaleDisplayPrice"/>, <see cref="SaleRedeemUrl"/>,
/// <see cref="PromotionId"/>, <see cref="SaleOfferId"/>, <see cref="SaleTrialOfferId"/>)
/// plus <see cref="PlanKey"/>/<see cref="PlanRank"/> and <see cref="StoreProductId"/>
/// are nullable and omitted from the JSON when null.
/// </para>
/// </summary>
public record SubscriptionTierV2(
    string TierId,
    string Name,
    decimal BasePrice,
    decimal DisplayPrice,
    int TrialLengthDays,
    string Badge,
    int DisplayOrder,
    PaymentPlatform? Platform = null,
    string? SavingsDescription = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] decimal? SaleBasePrice = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] decimal? SaleDisplayPrice = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? SaleRedeemUrl = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? PlanKey = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] int? PlanRank = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? StoreProductId = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] Guid? PromotionId = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? SaleOfferId = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? SaleTrialOfferId = null);
