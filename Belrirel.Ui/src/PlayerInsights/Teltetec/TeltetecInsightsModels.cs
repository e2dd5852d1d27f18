using System;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>One calendar day's Teltetec outcome.</summary>
public sealed record TeltetecDayStat(
    DateOnly Date,
    bool Played,
    int Score,
    int HandsCorrect,
    int HandsTotal,
    Guid TeltetecId = default,
    bool CountsTowardsStreak = false,
    bool HasProgress = false)
{
    /// <summary>
    /// Follows Played alone, so a day that has HasProgress set but wasn't played reports no
    /// activity.
    /// </summary>
    public bool HasActivity => Played;
}

/// <summary>This period's headline score with the trend, played-day count, best recorded day and longest streak.</summary>
public sealed record TeltetecPerformanceSummary(
    int Score,
    double? TrendDelta,
    int PlayedCount,
    int TotalDays,
    int BestScore,
    int StreakDays,
    bool IsUnavailable = false);

/// <summary>A slice of the player's Teltetec timeline, most recent day first.</summary>
public sealed record TeltetecHistory(IReadOnlyList<TeltetecDayStat> Days, bool HasMore, bool IsUnavailable = false);
