namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public sealed record DrillInsightsPerformanceSummary(
    int Score,
    double? TrendDelta,
    int DrillCount,
    double BestPlayRate,
    double EvLossBb,
    int StreakDays);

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

public sealed record DrillPerformanceTrend(TrendGranularity Granularity, IReadOnlyList<DrillPerformanceTrendPoint> Points);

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
