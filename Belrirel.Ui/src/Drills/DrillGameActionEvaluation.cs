using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Init-only, so each instance is fixed once built.
/// </summary>
public record DrillGameActionEvaluation
{
    public required string ChosenActionLabel { get; init; }
    public string ChosenActionColor { get; init; } = "";
    public required decimal ChosenActionFrequency { get; init; }

    public required string SolverActionLabel { get; init; }
    public string SolverActionColor { get; init; } = "";
    public required decimal Accuracy { get; init; }

    public required decimal EvBbDiff { get; init; }

    /// <summary>
    /// The grade 011's DecisionRater gives the decision; Unrated until rated.
    /// </summary>
    public DecisionRating DecisionRating { get; init; }

    // What DrillDecisionEvaluator reports besides: the options compared (the table colours them),
    // the brilliancies found, the hero's strategy at the node and the metrics the hand score reads.
    public DrillStrategyOption ChosenOption { get; init; } = null!;
    public DrillStrategyOption SolverOption { get; init; } = null!;
    public IReadOnlyList<BrilliancyRule> BrilliantMatches { get; init; } = [];
    public IReadOnlyList<BrilliancyRule> BrilliantOpportunities { get; init; } = [];
    public IReadOnlyList<DrillHeroStrategyOption> HeroStrategy { get; init; } = [];
    public SpotDecisionMetrics? DecisionMetrics { get; init; }
    public RngMode RngMode { get; init; }
}
