namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Aggregate day stats plus session rows for a Player Insights drill day.
/// </summary>
public sealed record DrillInsightsDayDetail(
    DrillInsightsDaySummary Summary,
    IReadOnlyList<DrillInsightsSessionStat> Sessions);

/// <summary>
/// Day-level totals that sit beside the session rows. They are stored as given and never recomputed
/// from Sessions here.
/// </summary>
public sealed record DrillInsightsDaySummary(
    double BestPlayRate,
    int DrillCount,
    double EvLossBb);

/// <summary>One scored drill session inside an Insights day.</summary>
public sealed record DrillInsightsSessionStat(
    string Time,
    string Scenario,
    IReadOnlyList<DrillInsightsHandStat> Hands,
    string Key = "");
