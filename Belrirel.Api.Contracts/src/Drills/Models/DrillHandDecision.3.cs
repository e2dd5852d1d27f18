/*
 * Contract for one decision within a drilled hand, linked to its hand by DrillHandHistoryId and
 * given an integer DecisionOrder. It holds hero and solver actions, Accuracy, EvDiffBb, a
 * DecisionRating and a BoardSnapshot card list. Its strings default to empty and BoardSnapshot to
 * an empty list.
 */
using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandDecision
{
    public Guid Id { get; set; }
    public Guid DrillHandHistoryId { get; set; }
    public string NodeId { get; set; } = "";
    public string HeroAction { get; set; } = "";
    public string SolverAction { get; set; } = "";
    public decimal EvDiffBb { get; set; }
    public decimal Accuracy { get; set; }
    public DecisionRating ActionRating { get; set; }
    public bool IsIncorrect { get; set; }
    public bool IsFirstAttempt { get; set; }
    public float PotSizeBb { get; set; }
    public float SolverFrequency { get; set; }
    public int DecisionOrder { get; set; }
    public int Rng { get; set; }
    public List<string> BoardSnapshot { get; set; } = new();
}
