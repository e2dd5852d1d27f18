using Belrirel.Core.Scoring;
using Poker.Enums;

namespace Belrirel.Core.Tests;

public class ScoringTests
{
    /// <summary>
    /// The defaults describe a river call into a 10bb pot with a 100bb hand stack. RandomNumber is
    /// set, as 50, only for RNG actions.
    /// </summary>
    private static SpotDecisionMetrics Metrics(float frequency, decimal evDiff = 0, bool rng = false, bool main = false,
        bool majority = false, ActionType action = ActionType.Call, Street street = Street.River, float pot = 10) => new()
    {
        Street = street, PotSizeBb = pot, Accuracy = null, RandomNumber = rng ? 50 : null, EvDiffBb = evDiff,
        SolverFrequency = frequency, HandStackSizeBb = 100, DecisionStackSizeBb = 80, IsMainAction = main,
        IsRngAction = rng, IsMajorityAction = majority, IsMinorityAction = false, ActionCount = 3,
        HasMajorityAction = majority, HasMinorityAction = false, TimeToDecision = TimeSpan.Zero,
        ChosenActionType = action, HeroMadeHandValue = null, HeroDrawHandValue = null,
        NonLosingOptionCount = 1, BestVsSecondBestEvDiffBb = 0
    };

    [Fact]
    public void RngDecisionIsBrilliantBelowThirtyPercentAndBestAtIt()
    {
        // At 0.29 an RNG call is Brilliant, and with a 70bb pot it matches only the 66bb call
        // rule. At exactly 0.30 it drops to Best.
        var brilliant = DecisionRater.Rate(Metrics(0.29f, rng: true, pot: 70));
        Assert.Equal(DecisionRating.Brilliant, brilliant.Rating);
        Assert.Equal([BrilliancyRule.Brilliant_Call_66bb_All_Bet_Sizes], brilliant.BrilliantMatches);
        Assert.Equal(DecisionRating.Best, DecisionRater.Rate(Metrics(0.30f, rng: true)).Rating);
        Assert.Equal(DecisionRating.Good, DecisionRater.Rate(Metrics(0.6f, main: true)).Rating);
        // At a frequency this small (0.004) an RNG play is Unrated rather than Brilliant.
        Assert.Equal(DecisionRating.Unrated, DecisionRater.Rate(Metrics(0.004f, rng: true)).Rating);
    }

    [Fact]
    public void LossOfATenthOfThePotOutsideTheStrategyIsABlunderAndLessIsAMistake()
    {
        // EV loss is judged against the pot. 1bb of a 10bb pot is a tenth and a Blunder; 0.99bb,
        // just under a tenth, is a Mistake.
        Assert.Equal(DecisionRating.Blunder, DecisionRater.RateWithoutRng(Metrics(0, evDiff: 1m)));
        Assert.Equal(DecisionRating.Mistake, DecisionRater.RateWithoutRng(Metrics(0, evDiff: 0.99m)));
        Assert.Equal(DecisionRating.Excellent, DecisionRater.RateWithoutRng(Metrics(0.7f, majority: true)));
        // A zero pot can't scale the EV loss, so Rate rejects it.
        Assert.Throws<ArgumentOutOfRangeException>(() => DecisionRater.Rate(Metrics(0.5f, pot: 0)));
    }

    [Fact]
    public void MajorityAndMinorityPlaysAreFoundFromFrequencies()
    {
        Assert.Equal(1, DecisionRater.FindMajorityPlayIndex([0.2m, 0.6m, 0.2m]));
        // An even 0.5/0.5 split has no majority play, so the index is null.
        Assert.Null(DecisionRater.FindMajorityPlayIndex([0.5m, 0.5m]));
        // The two 0.2 plays at indices 0 and 2 count as minority plays; 0.001 is too small to
        // count.
        Assert.Equal([0, 2], DecisionRater.FindMinorityPlayIndices([0.2m, 0.6m, 0.2m, 0.001m]));
    }

    [Fact]
    public void HandScoreUsesHandicapStreakBonusAndFloor()
    {
        // With a 50bb hand stack and 10 as the second argument the handicap is 0.1. Accuracy comes
        // through as 0.8.
        var info = DrillScoring.CalculateHandScore([Metrics(0.5f, evDiff: 0.5m) with { Accuracy = 0.8, HandStackSizeBb = 50 }], 10);
        Assert.Equal(0.1, info.Handicap, 6);
        Assert.Equal(0.8, info.HandAccuracy, 6);
        // Handicap plus streak bonus minus EV loss: 0.1 + 0.2 - 0.5 = -0.2.
        Assert.Equal(0.1 + 0.2 - 0.5, DrillScoring.GetScoreFromScoreInfo(info), 6);
        // An EV loss of 5 would push the score far below zero, so it is floored at -1.
        Assert.Equal(-1.0, DrillScoring.GetScoreFromScoreInfo(new DrillHandScoreInfo { Handicap = 0.1, EvDiff = 5 }), 6);
        // Accuracy of 0.995 extends the streak, 0.8 holds it, and 0.79 resets it to zero.
        Assert.Equal(4, DrillScoring.UpdateStreak(3, 0.995));
        Assert.Equal(3, DrillScoring.UpdateStreak(3, 0.8));
        Assert.Equal(0, DrillScoring.UpdateStreak(3, 0.79));
    }

    [Fact]
    public void LeaderboardHandAddsRatingsAndKeepsTheStreakBonusOnlyWhenEveryDecisionKeepsIt()
    {
        // Two RNG decisions, on the flop at 0.29 and on the river at 0.5, add up to 8 and keep the
        // 1.5 hand bonus. A count of 1 leaves the multiplier at 1.
        var kept = LeaderboardScorer.ScoreHand([Metrics(0.29f, rng: true, street: Street.Flop), Metrics(0.5f, rng: true, street: Street.River)], 1);
        Assert.Equal(8.0, kept.AccruedScore, 6);
        Assert.Equal(1.5, kept.HandBonus, 6);
        Assert.Equal(1.0, kept.VolumeMultiplier, 6);

        // Losing 2bb on a 10bb pot is a Blunder: it breaks the bonus back to 1 and zeroes the
        // score. A count of 100,000 scales the multiplier down to 0.1.
        var broken = LeaderboardScorer.ScoreHand([Metrics(0.7f, majority: true, street: Street.Turn), Metrics(0, evDiff: 2m)], 100_000);
        Assert.Equal(0.0, broken.AccruedScore, 6);
        Assert.Equal(1.0, broken.HandBonus, 6);
        Assert.Equal(0.1, broken.VolumeMultiplier, 6);
        // A zero accrued score stays zero overall.
        Assert.Equal(0.0, LeaderboardScorer.ComputeOverallScore(broken, 1), 6);
    }
}
