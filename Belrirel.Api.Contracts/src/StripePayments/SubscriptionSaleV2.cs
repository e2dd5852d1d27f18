using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;
/// <summary>
/// Represents a limited-time sale applied to a subscription product (V2 system).
/// </summary>
public record SubscriptionSaleV2(
    string Name,
    DateTimeOffset EndsAt,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    decimal? PercentOff = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    decimal? AmountOff = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? Currency = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? Duration = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    long? DurationInMonths = null);
