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

    public static DecisionRating Rate(SpotDecisionMetrics metrics)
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

        return decision;
    }
}
