using Poker.Enums;

namespace Belrirel.Core.Scoring;

/// <summary>
/// Class containing all the information about a player's decision. We track these across training spots so that we can calculate a "summary" score for a hand.
/// </summary>
public record SpotDecisionMetrics
{
    public required Street Street { get; init; }

    public required float PotSizeBb { get; init; }

    public required double Accuracy { get; init; }

    /// <summary>
    /// EV lost in big blinds; DecisionRater rejects negative values.
    /// </summary>
    public required decimal EvDiffBb { get; init; }

    /// <summary>
    /// Solver's play frequency for the action, from 0 to 1; below 0.005 counts as outside the
    /// strategy.
    /// </summary>
    public required float SolverFrequency { get; init; }

    /// <summary>
    /// Stack size for the whole hand; DrillScoring uses the first decision's value for the
    /// handicap.
    /// </summary>
    public required float HandStackSizeBb { get; init; }

    public required float DecisionStackSizeBb { get; init; }

    public required bool IsMainAction { get; init; }

    public required bool IsRngAction { get; init; }
}
