/*
 * Declares checkout-intent and payment-platform enums; CheckoutIntentV2 uses its own JSON
 * converter, while PaymentPlatform serializes as lowercase strings.
 */
namespace Belrirel.Api.Contracts.StripePayments;

[System.Text.Json.Serialization.JsonConverter(typeof(CheckoutIntentV2Converter))]
public enum CheckoutIntentV2
{
    Default,
    Trial,
    TrialWithSale,
}

[System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter<PaymentPlatform>))]
public enum PaymentPlatform
{
    [System.Text.Json.Serialization.JsonStringEnumMemberName("stripe")]
    Stripe = 0,

    [System.Text.Json.Serialization.JsonStringEnumMemberName("android")]
    Android = 1,

    /// <summary>
    /// Ios has no explicit number, so it takes 2 after Android.
    /// </summary>
    [System.Text.Json.Serialization.JsonStringEnumMemberName("ios")]
    Ios,
}
