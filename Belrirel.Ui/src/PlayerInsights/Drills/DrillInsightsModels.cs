using System.Globalization;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public sealed record DrillInsightsPerformanceSummary(
    int Score,
    double? TrendDelta,
    int DrillCount,
    double BestPlayRate,
    double EvLossBb,
    int StreakDays)
{
    /// <summary>An empty summary: no drills, no trend.</summary>
    public DrillInsightsPerformanceSummary() : this(0, null, 0, 0, 0, 0) { }

    /// <summary>The score as a 0..1 fill for the progress ring.</summary>
    public double Progress => Score / 100.0;

    public string ScoreDisplay => Score.ToString(CultureInfo.CurrentCulture);

    /// <summary>None without drills; otherwise the tone of the score as a rate.</summary>
    public ScoreTone ScoreTone => DrillCount > 0 ? (Score / 100.0).ToScoreTone() : ScoreTone.None;

    /// <summary>A trend needs a previous window with entries (TrendDelta set).</summary>
    public bool HasTrend => TrendDelta is not null;
    public bool TrendIsPositive => TrendDelta > 0;
    public string TrendArrow => TrendDelta < 0 ? "▼" : "▲";

    /// <summary>The change in accuracy points, unsigned: 0.05 gives "5%".</summary>
    public string TrendDisplay => $"{Math.Abs(TrendDelta ?? 0):0%}";

    /// <summary>"12 Rep"; the page adds the plural.</summary>
    public string DrillCountDisplay => $"{DrillCount:N0} Rep";
    public string BestDisplay => BestPlayRate.ToString("0%");
    public string AverageEvLossDisplay => $"{EvLossBb:0.##} bb";
    public string StreakDisplay => StreakDays.ToString(CultureInfo.CurrentCulture);

    /// <summary>The best-play rate in percent, e.g. 0.75 gives 75.</summary>
    public double BestPercent => BestPlayRate * 100;

    /// <summary>"1.5 bb", "2 bb".</summary>
    public string EvLossDisplay => $"{EvLossBb:0.##} bb";
}

public sealed record DrillInsightsRangeSummary(
    int DrillCount,
    double BestPlayRate,
    double EvLossBb);

public sealed record DrillDayActivity(
    DateOnly Date,
    int DrillCount,
    double BestPlayRate,
    double EvLossBb)
{
    /// <summary>
    /// A zero or negative count counts as no activity.
    /// </summary>
    public bool HasActivity => DrillCount > 0;
}

public sealed record DrillDailyActivities(IReadOnlyList<DrillDayActivity> Days, bool HasMore);

public sealed record DrillPerformanceTrendPoint(string Label, double? Accuracy);

public sealed record DrillPerformanceTrend(TrendGranularity Granularity, IReadOnlyList<DrillPerformanceTrendPoint> Points)
{
    private IReadOnlyList<double> Accuracies => Points.Where(p => p.Accuracy is not null).Select(p => p.Accuracy!.Value).ToList();

    /// <summary>True when at least one bucket has an accuracy.</summary>
    public bool HasData => Accuracies.Count > 0;

    /// <summary>
    /// ▲ or ▼ for the change from the first bucket with data to the last; null with fewer than two
    /// such buckets or no change.
    /// </summary>
    public string? DirectionDisplay => Accuracies is { Count: > 1 } a && Math.Round(a[^1] - a[0], 2) != 0
        ? (a[^1] > a[0] ? "▲" : "▼")
        : null;

    /// <summary>
    /// The change in points from the first bucket with data, e.g. "▲5% since Jan"; the latest
    /// accuracy ("72%") with a single bucket, "—" with none.
    /// </summary>
    public string SummaryDisplay
    {
        get
        {
            var a = Accuracies;
            if (a.Count == 0) return "—";
            if (a.Count == 1) return $"{a[0]:0%}";
            var since = Points.First(p => p.Accuracy is not null).Label;
            return $"{DirectionDisplay}{Math.Abs(a[^1] - a[0]):0%} since {since}";
        }
    }
}

public sealed record DrillDayBestPlays(DateOnly Date, int BestPlayCount);

public static class ScoreToneExtensions
{
    /// <summary>
    /// Rate is a fraction, not a percent: 0.75 gives Average and 0.8 gives Excellent. NaN matches
    /// neither threshold and falls to Poor.
    /// </summary>
    public static ScoreTone ToScoreTone(this double rate) => rate switch
    {
        >= 0.8 => ScoreTone.Excellent,
        >= 0.6 => ScoreTone.Average,
        _ => ScoreTone.Poor,
    };
}
