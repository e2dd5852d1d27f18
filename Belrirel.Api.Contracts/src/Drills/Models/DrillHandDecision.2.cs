/*
 * Describes one decision within a stored drill hand, linked to that hand by DrillHandHistoryId and
 * placed by DecisionOrder. Submissions send the same fields, minus the two ids, as
 * SubmitDrillHandDecisionRequest.
 */
using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandDecision
{
    public Guid Id { get; set; }
    public Guid DrillHandHistoryId { get; set; }
    public string NodeId { get; set; } = "";
    public decimal EvDiffBb { get; set; }
    public decimal Accuracy { get; set; }
    public DecisionRating ActionRating { get; set; }
    public string HeroAction { get; set; } = "";
    public string SolverAction { get; set; } = "";
    public bool IsIncorrect { get; set; }
    public bool IsFirstAttempt { get; set; }
    public float PotSizeBb { get; set; }
    public float SolverFrequency { get; set; }
    public int DecisionOrder { get; set; }
    public int Rng { get; set; }
    public List<string> BoardSnapshot { get; set; } = [];
}
