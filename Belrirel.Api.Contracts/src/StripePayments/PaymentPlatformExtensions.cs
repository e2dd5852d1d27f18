namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Static helpers for converting the typed <see cref="PaymentPlatform"/>
/// enum to and from the lowercase wire values used in API request and
/// response bodies.
/// </summary>
public static class PaymentPlatformExtensions
{
    /// <summary>
    /// The wire value used when <see cref="StripePayments.PaymentPlatform.Stripe"/>
    /// is active.
    /// </summary>
    public const string StripeWireValue = "stripe";

    /// <summary>
    /// The wire value used when <see cref="StripePayments.PaymentPlatform.Android"/>
    /// is active.
    /// </summary>
    public const string AndroidWireValue = "android";

    /// <summary>
    /// The wire value used when <see cref="StripePayments.PaymentPlatform.Ios"/>
    /// is active.
    /// </summary>
    public const string IosWireValue = "ios";

    /// <summary>
    /// Returns the lowercase wire value corresponding to the supplied
    /// platform. e.g. <c>PaymentPlatform.Stripe.ToWireValue()</c> returns
    /// <c>"stripe"</c>.
    /// </summary>
    /// <param name="platform">
    /// The enum value to convert.
    /// </param>
    /// <returns>
    /// The wire value string.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="platform"/> is not a defined
    /// <see cref="StripePayments.PaymentPlatform"/> member. This
    /// protects against silent coercion if a new platform is added to
    /// the enum but this switch has not been updated to handle it.
    /// </exception>
    public static string ToWireValue(this PaymentPlatform platform)
    {
        // An undefined value, such as (PaymentPlatform)42 cast from an integer, throws here
        // instead of producing a wire string. A new enum member therefore needs its own arm, plus
        // a matching case in TryParseWireValue, or round-tripping it will fail.
        return platform switch
        {
            PaymentPlatform.Stripe => StripeWireValue,
            PaymentPlatform.Android => AndroidWireValue,
            PaymentPlatform.Ios => IosWireValue,
            _ => throw new ArgumentOutOfRangeException(
                nameof(platform),
                platform,
                null)
        };
    }

    /// <summary>
    /// Parses the supplied wire value (case-sensitive, lowercase) into
    /// the matching <see cref="PaymentPlatform"/> enum member.
    /// </summary>
    /// <param name="value">
    /// The wire value to parse. Expected to be one of
    /// <see cref="StripeWireValue"/>,
    /// <see cref="AndroidWireValue"/>, or
    /// <see cref="IosWireValue"/>.
    /// </param>
    /// <param name="platform">
    /// When this method returns <see langword="true"/>, contains the
    /// corresponding <see cref="PaymentPlatform"/>. When this method
    /// returns <see langword="false"/>, the value is the default
    /// (<see cref="StripePayments.PaymentPlatform.Stripe"/>) and must
    /// not be relied upon.
    /// </param>
    /// <returns>
    /// <see langword="true"/> when the wire value is recognised,
    /// otherwise <see langword="false"/>.
    /// </returns>
    public static bool TryParseWireValue(string value, out PaymentPlatform platform)
    {
        // Matching is exact and ordinal. "Stripe", " ios" or "IOS" all fall to the default branch,
        // so callers must normalise casing or whitespace before parsing if they want to accept
        // such input.
        switch (value)
        {
            // The cases compare against the same constants ToWireValue emits, so
            // FromWireValue(p.ToWireValue()) returns p for every defined member.
            case StripeWireValue:
                platform = PaymentPlatform.Stripe;
                return true;
            case AndroidWireValue:
                platform = PaymentPlatform.Android;
                return true;
            case IosWireValue:
                platform = PaymentPlatform.Ios;
                return true;
            default:
                // The out value must be assigned on every path. Stripe is used here only because
                // it is the enum default, so the false return, not this value, is what signals an
                // unknown platform.
                platform = PaymentPlatform.Stripe;
                return false;
        }
    }

    /// <summary>
    /// Parses the supplied wire value into a nullable
    /// <see cref="PaymentPlatform"/>, returning <see langword="null"/>
    /// when the value is unrecognised. This lets call sites project
    /// straight from a wire string into the typed enum without an
    /// intermediate <c>out</c> parameter.
    /// </summary>
    /// <param name="value">
    /// The wire value to parse.
    /// </param>
    /// <returns>
    /// The matching enum member, or <see langword="null"/> when the
    /// value is not a recognised wire token.
    /// </returns>
    public static PaymentPlatform? FromWireValue(string value)
    {
        // A null input reaches the switch in TryParseWireValue, matches no case and yields null
        // here rather than throwing, so a missing wire string and an unknown one look the same to
        // callers.
        return TryParseWireValue(value, out PaymentPlatform platform)
            ? platform
            : null;
    }
}
