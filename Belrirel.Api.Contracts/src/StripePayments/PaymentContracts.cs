/*
 * Converts CheckoutIntentV2 to and from JSON, reading a name string or a number and writing the
 * name when one exists; the records carry checkout requests and their session or portal URLs.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

public sealed class CheckoutIntentV2Converter : JsonConverter<CheckoutIntentV2>
{
    /// <summary>
    /// String tokens are matched by name and number tokens are cast straight to the enum; any other
    /// token, such as null, throws JsonException.
    /// </summary>
    public override CheckoutIntentV2 Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) => reader.TokenType switch
    {
        JsonTokenType.String => FromWireName(reader.GetString()),
        JsonTokenType.Number => (CheckoutIntentV2)reader.GetInt32(),
        _ => throw new JsonException($"Cannot read {nameof(CheckoutIntentV2)} from a {reader.TokenType} token."),
    };

    public override void Write(
        Utf8JsonWriter writer,
        CheckoutIntentV2 value,
        JsonSerializerOptions options)
    {
        // Named members are written as strings, e.g. TrialWithSale as "trialWithSale"; unnamed
        // values fall back to a number, which Read takes back through its Number branch.
        var wireName = ToWireName(value);
        if (wireName is not null)
        {
            writer.WriteStringValue(wireName);
            return;
        }

        writer.WriteNumberValue((int)value);
    }

    /// <summary>
    /// Matching ignores case, so "TRIALWITHSALE" gives TrialWithSale; "default", null and unknown
    /// names all fall back to Default instead of throwing.
    /// </summary>
    private static CheckoutIntentV2 FromWireName(string? value)
    {
        if (string.Equals(value, "trial", StringComparison.OrdinalIgnoreCase))
        {
            return CheckoutIntentV2.Trial;
        }

        if (string.Equals(value, "trialWithSale", StringComparison.OrdinalIgnoreCase))
        {
            return CheckoutIntentV2.TrialWithSale;
        }

        return CheckoutIntentV2.Default;
    }

    private static string? ToWireName(CheckoutIntentV2 value) => value switch
    {
        CheckoutIntentV2.Default => "default",
        CheckoutIntentV2.Trial => "trial",
        CheckoutIntentV2.TrialWithSale => "trialWithSale",
        _ => null,
    };
}

public record CreateCheckoutSessionRequest(
    string? Email,
    string TierId,
    string SuccessUrl,
    string CancelUrl,
    CheckoutIntentV2 Intent = CheckoutIntentV2.Default
);

public record CreateCheckoutSessionExternalRequest(
    string Email,
    string TierId,
    string SuccessUrl,
    string CancelUrl,
    bool AllowCoupon,
    string? Coupon
);

public record CreateCheckoutSessionExternalResponse(
    string SessionUrl
);

public record CreateCheckoutSessionResponse(
    string SessionUrl
);

public record CreateBillingPortalSessionResponse(
    string PortalUrl
);
