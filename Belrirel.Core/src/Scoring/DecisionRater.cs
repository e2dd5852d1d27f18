using Poker.Enums;
using Serilog;

namespace Belrirel.Core.Scoring;

/// <summary>
/// Class that implements the decision rater
/// </summary>
public static class DecisionRater
{
    private const float _brilliantFrequencyThreshold = 0.30f;
    private const float _preflopBlunderPotThreshold = 0.10f;
    private const float _postflopBlunderPotThreshold = 0.10f;

    public static RngDecisionRating Rate(SpotDecisionMetrics metrics)
    {
        var (relativeEvDiff, inSolverStrategy, blunderThreshold) = Prepare(metrics);
        // Arms are tried in order, so an RNG or main action outside the strategy is Unrated before
        // the EV-based Mistake and Blunder arms.
        var decision = (metrics.IsRngAction, metrics.IsMainAction, inSolverStrategy) switch
        {
            (true, _, true) => metrics.SolverFrequency < _brilliantFrequencyThreshold
                ? DecisionRating.Brilliant
                : DecisionRating.Best,
            (true, _, false) or (_, true, false) => DecisionRating.Unrated,
            (_, true, true) => DecisionRating.Good,
            (_, _, true) => DecisionRating.Inaccuracy,
            _ when relativeEvDiff < blunderThreshold => DecisionRating.Mistake,
            _ when relativeEvDiff >= blunderThreshold => DecisionRating.Blunder,
            _ => DecisionRating.Unrated
        };

        // Unrated is logged as an error so that unexpected flag combinations show up in logs.
        if (decision == DecisionRating.Unrated)
        {
            Log.Error("Unrated decision: {Decision}", metrics);
        }

        return new RngDecisionRating(decision,
            decision == DecisionRating.Brilliant ? FindBrilliantMatches(metrics) : Array.Empty<BrilliancyRule>());
    }

    /// <summary>
    /// Rates a decision made without a random number: the majority action is Excellent, another
    /// action in the strategy is Good (Inaccuracy when it is a minority play), and the rest are
    /// Mistake or Blunder by EV lost against the pot.
    /// </summary>
    public static DecisionRating RateWithoutRng(SpotDecisionMetrics metrics)
    {
        var (relativeEvDiff, inSolverStrategy, blunderThreshold) = Prepare(metrics);
        return (metrics.IsMajorityAction, metrics.IsMinorityAction, inSolverStrategy) switch
        {
            (true, _, true) => DecisionRating.Excellent,
            (_, false, true) => DecisionRating.Good,
            (_, true, true) => DecisionRating.Inaccuracy,
            _ when relativeEvDiff < blunderThreshold => DecisionRating.Mistake,
            _ => DecisionRating.Blunder
        };
    }

    /// <summary>
    /// The brilliancy rules a low-frequency call or fold meets. Preflop the pot decides (9 or 13
    /// bb); postflop only the rule for all bet sizes can be told from the metrics, which carry no
    /// bet size.
    /// </summary>
    public static IReadOnlyList<BrilliancyRule> FindBrilliantMatches(SpotDecisionMetrics metrics)
    {
        var isCall = metrics.ChosenActionType == ActionType.Call;
        if (!isCall && metrics.ChosenActionType != ActionType.Fold
            || metrics.SolverFrequency < 0.005f || metrics.SolverFrequency >= _brilliantFrequencyThreshold)
        {
            return Array.Empty<BrilliancyRule>();
        }

        BrilliancyRule? rule = metrics.Street == Street.Preflop
            ? metrics.PotSizeBb >= 13 ? (isCall ? BrilliancyRule.Brilliant_Call_13Bb : BrilliancyRule.Brilliant_Fold_13Bb)
                : metrics.PotSizeBb >= 9 ? (isCall ? BrilliancyRule.Brilliant_Call_9Bb : BrilliancyRule.Brilliant_Fold_9Bb) : null
            : metrics.PotSizeBb >= 66 ? (isCall ? BrilliancyRule.Brilliant_Call_66bb_All_Bet_Sizes : BrilliancyRule.Brilliant_Fold_66bb_All_Bet_Sizes) : null;
        return rule is { } r ? [r] : Array.Empty<BrilliancyRule>();
    }

    /// <summary>
    /// Index of the action played more than half the time, or null when none is.
    /// </summary>
    public static int? FindMajorityPlayIndex(IReadOnlyList<decimal> frequencies)
    {
        var sum = frequencies.Sum();
        for (var i = 0; i < frequencies.Count; i++)
        {
            if (sum > 0 && frequencies[i] / sum > 0.5m)
            {
                return i;
            }
        }

        return null;
    }

    /// <summary>
    /// Indices of actions in the strategy (at least 0.5%) but played less often than the brilliant
    /// threshold.
    /// </summary>
    public static List<int> FindMinorityPlayIndices(IReadOnlyList<decimal> frequencies)
    {
        var sum = frequencies.Sum();
        var result = new List<int>();
        for (var i = 0; i < frequencies.Count; i++)
        {
            var share = sum > 0 ? frequencies[i] / sum : 0;
            if (share >= 0.005m && share < (decimal)_brilliantFrequencyThreshold)
            {
                result.Add(i);
            }
        }

        return result;
    }

    private static (float RelativeEvDiff, bool InSolverStrategy, float BlunderThreshold) Prepare(SpotDecisionMetrics metrics)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan(metrics.EvDiffBb, 0);
        ArgumentOutOfRangeException.ThrowIfLessThanOrEqual(metrics.PotSizeBb, 0f);
        ArgumentOutOfRangeException.ThrowIfLessThan(metrics.SolverFrequency, 0);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(metrics.SolverFrequency, 1);

        // The EV loss is scaled by pot size; PotSizeBb is checked above to be positive, so this
        // never divides by zero.
        var relativeEvDiff = (float)metrics.EvDiffBb / metrics.PotSizeBb;
        // Actions played below half a percent by the solver count as outside its strategy.
        var inSolverStrategy = metrics.SolverFrequency >= 0.005f;
        var blunderThreshold =
            metrics.Street == Street.Preflop
                ? _preflopBlunderPotThreshold
                : _postflopBlunderPotThreshold;
        return (relativeEvDiff, inSolverStrategy, blunderThreshold);
    }
}
