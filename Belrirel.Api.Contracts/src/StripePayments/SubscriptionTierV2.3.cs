using System.Text.Json.Serialization;
using Poker;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response model for V2 subscription tier information.
/// </summary>
/// <param name="TierId">Unique identifier for the tier.</param>
/// <param name="Name">Display name of the tier.</param>
/// <param name="BasePrice">Base price for this tier.</param>
/// <param name="DisplayPrice">Display price (may include discounts).</param>
/// <param name="TrialLengthDays">Trial period length in days.</param>
/// <param name="Badge">Badge to display for this tier.</param>
/// <param name="DisplayOrder">Display order for sorting.</param>
/// <param name="Platform">The payment platform for this tier, or <see langword="null"/> for cross-platform (web) tiers.</param>
/// <param name="SavingsDescription">Optional savings description, e.g., "Save 17%".</param>
/// <param name="SaleBasePrice">Sale promotion base price, or <see langword="null"/> when not on sale.</param>
/// <param name="SaleDisplayPrice">Sale promotion display price (accounting for trial length), or <see langword="null"/> when not on sale.</param>
/// <param name="SaleRedeemUrl">URL to redeem the sale, or <see langword="null"/> when not on sale.</param>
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
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? SaleRedeemUrl = null);
