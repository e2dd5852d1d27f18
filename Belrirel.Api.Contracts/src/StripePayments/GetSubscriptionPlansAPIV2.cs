using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using FastEndpoints;
using Belrirel.Core.ApiContracts;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Wire-value helpers for <see cref="PaymentPlatform" />. JSON serialization uses these
/// exact strings, so they are the source of truth on both sides of the contract.
/// </summary>
public static class PaymentPlatformExtensions
{
    /// <summary>Wire value for <see cref="PaymentPlatform.Stripe" />.</summary>
    public const string StripeWireValue = "stripe";

    /// <summary>Wire value for <see cref="PaymentPlatform.Android" />.</summary>
    public const string AndroidWireValue = "android";

    /// <summary>Wire value for <see cref="PaymentPlatform.Ios" />.</summary>
    public const string IosWireValue = "ios";

    /// <summary>Converts a <see cref="PaymentPlatform" /> to its canonical wire string.</summary>
    /// <param name="platform">Typed client platform.</param>
    /// <returns>Stable lowercase wire value.</returns>
    public static string ToWireValue(this PaymentPlatform platform) =>
        platform switch
        {
            PaymentPlatform.Stripe => StripeWireValue,
            PaymentPlatform.Android => AndroidWireValue,
            PaymentPlatform.Ios => IosWireValue,
            _ => throw new ArgumentOutOfRangeException(nameof(platform), platform, null),
        };

    /// <summary>
    /// Tries to parse the canonical wire string into a <see cref="PaymentPlatform" />. Case-sensitive:
    /// only the lowercase wire values above are accepted.
    /// </summary>
    /// <param name="value">Wire value, e.g. <c>"stripe"</c>, <c>"android"</c>, or <c>"ios"</c>.</param>
    /// <param name="platform">Parsed platform when successful.</param>
    /// <returns><see langword="true" /> when <paramref name="value" /> is recognized; otherwise <see langword="false" />.</returns>
    public static bool TryParseWireValue(string value, out PaymentPlatform platform)
    {
        // A string switch on constant cases compares ordinally, so "Stripe", "IOS" or " ios" all
        // fail. A null value matches no case and reaches the default branch. That is why
        // FromWireValue can pass a null value through and get null back rather than an exception.
        switch (value)
        {
            // The cases use the same constants that ToWireValue returns, so every enum member
            // round-trips: ToWireValue then TryParseWireValue gives back the original member.
            // Changing a wire constant changes both directions together. A new enum member needs
            // an arm in both methods, or ToWireValue throws for it and parsing never produces it.
            case StripeWireValue:
                platform = PaymentPlatform.Stripe;
                return true;
            case AndroidWireValue:
                platform = PaymentPlatform.Android;
                return true;
            case IosWireValue:
                platform = PaymentPlatform.Ios;
                return true;
            // Anything that is not one of the three exact lowercase wire values ends up here,
            // including an empty string.
            default:
                // The out parameter must be assigned on every path, so the failure branch falls
                // back to Stripe. Callers must check the return value, because a Stripe result
                // here does not mean the input was "stripe". FromWireValue turns this case into
                // null.
                platform = PaymentPlatform.Stripe;
                return false;
        }
    }

    /// <summary>Parses a wire string to a <see cref="PaymentPlatform" />, or <see langword="null" /> when unrecognized.</summary>
    /// <param name="value">Wire value from a request binding or JSON payload.</param>
    /// <returns>Parsed platform, or <see langword="null" /> when the value is not recognized.</returns>
    public static PaymentPlatform? FromWireValue(string? value) =>
        TryParseWireValue(value!, out PaymentPlatform platform) ? platform : null;
}

/// <summary>
/// V2 subscription plans request with an explicit payment/store platform query parameter.
/// </summary>
public record GetSubscriptionPlansRequestV2 : IBelrirelApiRequest<GetSubscriptionPlansResponseV2>
{
    /// <summary>Client platform requesting plan surfaces (<c>stripe</c>, <c>android</c>, or <c>ios</c>).</summary>
    [QueryParam]
    [Required]
    public string Platform { get; init; } = null!;
}

/// <summary>
/// V2 subscription plans response with platform-aware copy, purchase availability, and usage summaries.
/// </summary>
/// <param name="Tiers">Subscription tiers with platform-aware purchase availability and references.</param>
/// <param name="IsFreeTrialEligible">Whether the current user is eligible for the active promotion trial.</param>
/// <param name="Sale">Active sale surface, or <see langword="null" /> when none. Omitted from JSON when null.</param>
/// <param name="Promotion">Active promotion surface, or <see langword="null" /> when none. Omitted from JSON when null.</param>
/// <param name="Plans">Feature/usage summaries keyed by backend plan. Omitted from JSON when null.</param>
/// <param name="Promotions">Lifetime-eligible promotions on the effective configuration. Omitted from JSON when null.</param>
public record GetSubscriptionPlansResponseV2(
    List<SubscriptionTierV2> Tiers,
    bool IsFreeTrialEligible,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    SubscriptionSaleV2? Sale = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    SubscriptionPromotionV2? Promotion = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    List<PlanSummaryV2>? Plans = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    List<SubscriptionPromotionV2>? Promotions = null
) : IBelrirelApiResponse;

/// <summary>
/// Canonical subscription plan summary with purchase availability and limit breakdown fields.
/// </summary>
/// <param name="Key">Backend plan key (e.g. <c>free</c>, <c>pro</c>, <c>elite</c>).</param>
/// <param name="Name">Human-readable plan name.</param>
/// <param name="Rank">Canonical plan ordering rank.</param>
/// <param name="IsPurchasable">Whether this plan is purchasable through the requesting platform.</param>
/// <param name="Capabilities">Capability limit breakdowns for this plan.</param>
public record PlanSummaryV2(
    string Key,
    string Name,
    int Rank,
    bool IsPurchasable,
    List<PlanCapabilityLimitV2> Capabilities
);

/// <summary>
/// Capability-specific usage limit metadata for a plan.
/// </summary>
/// <param name="Capability">Capability key (e.g. <c>session_number_sends</c>, <c>range_comments</c>).</param>
/// <param name="Unit">Accounting unit (e.g. <c>count</c>, <c>byte</c>).</param>
/// <param name="Window">Limit window (e.g. <c>session</c>, <c>unlimited</c>).</param>
/// <param name="Limit">Numeric limit when applicable; <see langword="null" /> for unlimited capabilities.</param>
public record PlanCapabilityLimitV2(
    string Capability,
    string Unit,
    string Window,
    int? Limit
);
