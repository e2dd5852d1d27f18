using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// A single decision node in the flowchart, tied to a specific postflop decision.
/// Rendered differently depending on the decision's state (see <see cref="State"/>).
/// </summary>
public sealed record DrillInsightsDecisionStat : DrillInsightsStat
{
    /// <summary>
    /// The hero's chosen action for this decision (e.g. <c>CHECK</c>, <c>BET</c>,
    /// <c>FOLD</c>) - the action actually taken in the logged hand.
    /// </summary>
    public required string HeroAction { get; init; }

    /// <summary>
    /// The action the solver prefers for this decision. Empty when not set.
    /// </summary>
    public string SolverAction { get; init; } = "";

    /// <summary>
    /// The rating for this decision node (see <see cref="DecisionRating"/>).
    /// </summary>
    public DecisionRating Rating { get; init; }

    /// <summary>Pot size in big blinds at the moment of this decision.</summary>
    public float PotSizeBb { get; init; }

    /// <summary>
    /// Solver accuracy (0..1) for the hero's chosen action against the range.
    /// </summary>
    public double Accuracy { get; init; }

    /// <summary>
    /// <c>true</c> when this decision was made on the first attempt.
    /// </summary>
    public bool IsFirstAttempt { get; init; }

    /// <summary>
    /// <c>true</c> when this decision was rated incorrect.
    /// </summary>
    public bool IsIncorrect { get; init; }

    /// <summary>
    /// Derived state driving the decision node's rendering.
    /// </summary>
    public DrillDecisionState State =>
        IsFirstAttempt
            ? DrillDecisionState.Scored
            : IsIncorrect ? DrillDecisionState.Rejected : DrillDecisionState.Continued;

    /// <summary>
    /// The hero's range display for this decision.
    /// </summary>
    public PlayerRangeDisplayModel? Strategy { get; init; }

    /// <summary>
    /// The solver bar display for this decision.
    /// </summary>
    public SolverBarModel? SolverBar { get; init; }
}
