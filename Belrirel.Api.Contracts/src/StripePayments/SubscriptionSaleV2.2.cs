using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// V2 payload of an active sale event. The wire-format equivalent of
/// <see cref="SubscriptionSale"/> with optional discount details
/// appended at the end, so legacy callers that construct the
/// record positionally continue to compile.
/// </summary>
/// <param name="Name">
/// Name supplied when the sale was created.
/// </param>
/// <param name="EndsAt">
/// UTC timestamp at which the sale ends. Used by clients to render a
/// countdown banner.
/// </param>
/// <param name="PercentOff">
/// Discount magnitude in percent off (e.g. <c>10</c> for 10% off).
/// Omitted from the serialized payload when not set.
/// </param>
/// <param name="AmountOff">
/// Discount magnitude in minor currency units of <see cref="Currency"/>.
/// Omitted from the serialized payload when not set.
/// </param>
/// <param name="Currency">
/// Currency code in lowercase (e.g. <c>usd</c>). Omitted from the
/// serialized payload when not set.
/// </param>
/// <param name="Duration">
/// Coupon duration mode. Omitted from the serialized payload when not
/// set.
/// </param>
/// <param name="DurationInMonths">
/// Number of months the sale discount applies for when the sale is
/// coupon-backed. Consumers can use this to show upcoming renewal
/// prices after the sale discount stops applying.
/// </param>
public record SubscriptionSaleV2(
    string Name,
    DateTimeOffset EndsAt,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] decimal? PercentOff = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] decimal? AmountOff = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? Currency = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? Duration = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] long? DurationInMonths = null);
