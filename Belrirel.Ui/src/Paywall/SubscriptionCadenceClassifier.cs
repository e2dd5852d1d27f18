namespace Belrirel.Ui.Shared.StripePayments.Models;

/// <summary>
/// Reads a product's renewal period from its id and title (e.g. "pro_monthly", "Max Annual",
/// "$62.99/yr"). The id is tried first; Unknown when neither names a period.
/// </summary>
public static class SubscriptionCadenceClassifier
{
    public static SubscriptionCadence Classify(string? id, string? title)
    {
        var fromId = ClassifyText(id);
        return fromId != SubscriptionCadence.Unknown ? fromId : ClassifyText(title);
    }

    private static SubscriptionCadence ClassifyText(string? text)
    {
        if (string.IsNullOrWhiteSpace(text)) return SubscriptionCadence.Unknown;
        var t = text.ToLowerInvariant();
        if (t.Contains("lifetime")) return SubscriptionCadence.Lifetime;
        if (t.Contains("quarter") || t.Contains("3month") || t.Contains("3_month") || t.Contains("3-month")) return SubscriptionCadence.Quarterly;
        if (t.Contains("annual") || t.Contains("year") || t.Contains("yr") || t.Contains("12month") || t.Contains("12_month")) return SubscriptionCadence.Annual;
        if (t.Contains("month") || t.EndsWith("/mo") || t.EndsWith("_mo")) return SubscriptionCadence.Monthly;
        return SubscriptionCadence.Unknown;
    }

    /// <summary>The price per period, e.g. "$9.99/mo" or "$62.99/yr"; the bare price when the
    /// period is unknown.</summary>
    public static string PerPeriod(this SubscriptionCadence cadence, string price) => cadence switch
    {
        SubscriptionCadence.Monthly => $"{price}/mo",
        SubscriptionCadence.Quarterly => $"{price}/quarter",
        SubscriptionCadence.Annual => $"{price}/yr",
        SubscriptionCadence.Lifetime => $"{price} once",
        _ => price,
    };
}
