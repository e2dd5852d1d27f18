/*
 * Turns a hand's decision metrics into a score record and then into a numeric score.
 * CalculateHandScore sums EV loss, averages accuracy and derives a handicap from the first
 * decision's hand stack. GetScoreFromScoreInfo adds a streak bonus to that handicap, subtracts the
 * EV loss and never goes below minus ten handicaps. The streak comes in from the caller, which can
 * advance it with UpdateStreak.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Core.Scoring;

public static class DrillScoring
{
    private const double _legacyHandicap = 0.2;

    public static DrillHandScoreInfo CalculateHandScore(
        IEnumerable<SpotDecisionMetrics> decisions,
        int currentStreak
    )
    {
        var metrics = decisions.ToList();

        var evDiff = (double)metrics.Sum(d => d.EvDiffBb);
        var handAccuracy = metrics.Count != 0 ? metrics.Average(d => d.Accuracy) ?? 0 : 0;
        // With no decisions the handicap falls back to 0.2, which is also what a 100 bb stack
        // gives (100 * 0.2 / 100).
        var handicap = metrics.Count == 0 ? _legacyHandicap : CalculateHandicap(metrics[0].HandStackSizeBb);

        return new DrillHandScoreInfo
        {
            EvDiff = evDiff,
            PerfectStreak = currentStreak,
            HandAccuracy = handAccuracy,
            Handicap = handicap,
        };
    }

    private static double CalculateHandicap(float startingStackSize)
    {
        return startingStackSize * _legacyHandicap / 100;
    }

    public static double GetScoreFromScoreInfo(DrillHandScoreInfo scoreInfo)
    {
        var streakBonus = GetBonusForStreak(scoreInfo.PerfectStreak);
        var score = scoreInfo.Handicap + streakBonus - scoreInfo.EvDiff;

        var scoreLowerBound = -scoreInfo.Handicap * 10;
        return Math.Max(score, scoreLowerBound);
    }

    public static int UpdateStreak(int currentStreak, double decisionAccuracy)
    {
        if (decisionAccuracy > 0.99)
        {
            return currentStreak + 1;
        }

        if (decisionAccuracy < 0.8)
        {
            return 0;
        }

        return currentStreak;
    }

    private static double GetBonusForStreak(int streak)
    {
        // The bonus grows by 0.1 for every full five in the streak, so a streak of 12 gives
        // Floor(2.4) * 0.1 = 0.2.
        return Math.Floor(streak / 5.0) * 0.1;
    }
}
