using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// V2 of <see cref="SubscriptionPromotion"/>. Adds per-campaign copy
/// overrides and an optional <see cref="DiscountCycles"/> count. New
/// optional members are appended at the end so legacy callers that
/// construct the record positionally continue to compile.
/// </summary>
/// <param name="Id">
/// Stable identifier of the promotion campaign. Clients can persist
/// this to dedupe banner views across app launches.
/// </param>
/// <param name="Name">
/// Human-readable label e.g. "Black Friday 2026".
/// </param>
/// <param name="StartsAt">
/// When the campaign becomes active.
/// </param>
/// <param name="EndsAt">
/// UTC timestamp at which the campaign ends. Used by clients to render
/// a countdown banner (e.g. "ends in 14:32") and to schedule an
/// in-app reminder notification.
/// </param>
/// <param name="PercentOff">
/// Discount magnitude in percent (e.g. <c>75</c> for 75% off). Omitted
/// from the serialized payload when not set.
/// </param>
/// <param name="DiscountCycles">
/// The number of billing cycles the discount applies for. <see langword="null"/>
/// means no cycle count is specified. Mainly used to power app-side
/// copy ("Save 50% on your first 3 months").
/// </param>
/// <param name="Headline">
/// Optional override for the banner headline (e.g.
/// "40% off your first month"). Clients fall back to a generated
/// string when omitted.
/// </param>
/// <param name="BuyNowCta">
/// Optional override for the plain Buy CTA label. Clients fall back to
/// their default copy when omitted.
/// </param>
/// <param name="TrialCta">
/// Optional override for the plain Trial CTA label.
/// </param>
/// <param name="TrialWithSaleCta">
/// Optional override for the Trial-with-sale CTA label.
/// </param>
/// <param name="SwitchToSaleCta">
/// Optional override for the banner's switch-to-sale CTA.
/// </param>
/// <param name="Terms">
/// Optional fine print surfaced under the banner ("Discount applies to
/// your first N months"). Plain-text so each platform can style it
/// its own way.
/// </param>
public record SubscriptionPromotionV2(
    Guid Id,
    string Name,
    DateTimeOffset StartsAt,
    DateTimeOffset EndsAt,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] decimal? PercentOff = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] int? DiscountCycles = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? Headline = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? BuyNowCta = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? TrialCta = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? TrialWithSaleCta = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? SwitchToSaleCta = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? Terms = null);
