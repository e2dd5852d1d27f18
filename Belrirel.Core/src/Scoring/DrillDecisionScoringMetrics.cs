/*
 * Carries the accuracy and EV difference computed for one drill decision.
 */
namespace Belrirel.Core.Scoring
{
    public record DrillDecisionScoringMetrics(double Accuracy, double EvDiff);
}
