/*
 * Describes a time-boxed subscription promotion as sent over the wire. Only the id, name and start
 * and end times are required. Every other value is optional: discount terms, display text for the
 * different purchase paths, a plan key and duration settings. Each optional value is declared
 * again as a property so that a null value is dropped from the JSON instead of being written as
 * null.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// The optional parameters default to null, so a caller passes only what a promotion uses. For
/// example, a promotion built with PercentOff: 20m and no AmountOff serializes a percent field and
/// omits the amount and currency.
/// </summary>
public record SubscriptionPromotionV2(
    Guid Id,
    string Name,
    DateTimeOffset StartsAt,
    DateTimeOffset EndsAt,
    decimal? PercentOff = null,
    int? DiscountCycles = null,
    string? Headline = null,
    string? BuyNowCta = null,
    string? TrialCta = null,
    string? TrialWithSaleCta = null,
    string? SwitchToSaleCta = null,
    string? Terms = null,
    string? PlanKey = null,
    decimal? AmountOff = null,
    string? Currency = null,
    string? Duration = null,
    long? DurationInMonths = null)
{
    // Optional fields are left out of the wire payload when they are null.
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public decimal? PercentOff { get; init; } = PercentOff;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? DiscountCycles { get; init; } = DiscountCycles;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Headline { get; init; } = Headline;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? BuyNowCta { get; init; } = BuyNowCta;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? TrialCta { get; init; } = TrialCta;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? TrialWithSaleCta { get; init; } = TrialWithSaleCta;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SwitchToSaleCta { get; init; } = SwitchToSaleCta;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Terms { get; init; } = Terms;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? PlanKey { get; init; } = PlanKey;

    /// <summary>
    /// Nothing here requires Currency when AmountOff is set, and nothing stops PercentOff and
    /// AmountOff from both being set.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public decimal? AmountOff { get; init; } = AmountOff;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Currency { get; init; } = Currency;

    /// <summary>
    /// Duration and DurationInMonths are independent; the record does not check that they agree.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Duration { get; init; } = Duration;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public long? DurationInMonths { get; init; } = DurationInMonths;
}
