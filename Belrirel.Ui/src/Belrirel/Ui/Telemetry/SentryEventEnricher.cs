using Sentry;

namespace Belrirel.Ui.Telemetry;

/// <summary>
/// Promotes the structured-log properties the app already attaches (<c>PokerSimId</c>,
/// <c>SimLibraryId</c>, <c>DrillType</c>, …) from Sentry event <i>extras</i> to event
/// <i>tags</i>, so Sentry itself can filter, group and break down along those axes —
/// extras are displayed and copied but not searchable or grouped on. Extras are kept
/// as well.
///
/// The promoted keys use the same casing as the structured log properties.
/// </summary>
internal static class SentryEventEnricher
{
    /// <summary>
    /// Keys must match the structured property names exactly, or no tag is set.
    /// </summary>
    private static readonly string[] PromoteToTags =
    {
        "PokerSimId", "SimLibraryId", "TeltetecId", "BundleId",
        "DrillType", "Kind", "StatusCode",
    };

    public static void Enrich(SentryEvent sentryEvent)
    {
        foreach (var key in PromoteToTags)
        {
            // Null values and empty strings are skipped, so no empty tag is ever set. The extra
            // itself stays on the event.
            if (sentryEvent.Extra.TryGetValue(key, out var value) && value is not null)
            {
                var text = value.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    sentryEvent.SetTag(key, text);
                }
            }
        }
    }
}
