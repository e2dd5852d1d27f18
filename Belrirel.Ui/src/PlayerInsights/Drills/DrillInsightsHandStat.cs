using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// One actual drill hand as it appears in an Insights drill drilldown or capped accuracy sample list.
/// </summary>
public sealed record DrillInsightsHandStat : DrillInsightsStat
{
    /// <summary>
    /// Defaults to empty so WorstRating can enumerate without a null check. Only Scored decisions
    /// feed the worst rating.
    /// </summary>
    public IReadOnlyList<DrillInsightsDecisionStat> Decisions { get; init; } =
        Array.Empty<DrillInsightsDecisionStat>();

    /// <summary>Worst decision-node rating among scored decisions.</summary>
    public Belrirel.Core.Scoring.DecisionRating WorstRating =>
        DecisionRatingOrder.Worst(Decisions.Where(d => d.State == DrillDecisionState.Scored).Select(d => d.Rating));
}
