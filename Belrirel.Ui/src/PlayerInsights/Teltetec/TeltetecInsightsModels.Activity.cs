/*
 * Defines the records for one page of activity history and maps an integer score onto a four-step
 * tone and its display label.
 */
using System.Collections.Generic;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;


public sealed record TeltetecHistoryPage(
    TeltetecPerformanceSummary Summary,
    TeltetecActivity Activity,
    TeltetecHistory History);


public sealed record TeltetecActivity(
    TeltetecActivityInterval Interval,
    IReadOnlyList<TeltetecDayStat> Days,
    IReadOnlyList<TeltetecActivityBucket> Buckets);


public sealed record TeltetecActivityBucket(
    string Label,
    bool HasData,
    int Score,
    string? SubLabel = null);


public static class TeltetecActivityToneExtensions
{
    /// <summary>
    /// Thresholds are inclusive lower bounds: 100 and above is Perfect, 80–99 Good, 60–79 Fair, and
    /// anything lower, including negatives, Poor; for example, 85 gives Good.
    /// </summary>
    public static TeltetecActivityTone ToTeltetecActivityTone(this int score) =>
        score >= 100
            ? TeltetecActivityTone.Perfect
            : score >= 80
                ? TeltetecActivityTone.Good
                : score >= 60
                    ? TeltetecActivityTone.Fair
                    : TeltetecActivityTone.Poor;

    /// <summary>
    /// Any tone outside the three named ones maps to Poor.
    /// </summary>
    public static string ToRatingLabel(this TeltetecActivityTone activityTone) =>
        activityTone switch
        {
            TeltetecActivityTone.Perfect => "Perfect",
            TeltetecActivityTone.Good => "Good",
            TeltetecActivityTone.Fair => "Fair",
            _ => "Poor"
        };
}
