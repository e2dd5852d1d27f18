/*
 * Defines the body for submitting one played drill hand: its sim context, hero and board cards,
 * aggregate scores and a list of per-decision results. Each SubmitDrillHandDecisionRequest has the
 * same fields as a stored DrillHandDecision, apart from Id and DrillHandHistoryId.
 * SubmitDrillHandsRequest batches these hands.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandRequest
{
    /// <summary>
    /// Nullable here, while SubmittedDrillHand in the batch response holds a non-nullable
    /// ClientHandId.
    /// </summary>
    public Guid? ClientHandId { get; set; }
    public Guid? SessionId { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public DrillType DrillType { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public string StartingNodeId { get; set; } = "";
    public string EndingNodeId { get; set; } = "";
    public List<string> HeroCards { get; set; } = [];
    public List<string> Board { get; set; } = [];
    /// <summary>
    /// Nullable, unlike HeroCards and Board, which default to empty lists.
    /// </summary>
    public List<string>? VillainCards { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    public decimal? HandScore { get; set; }
    public bool IsIncorrect { get; set; }
    public Street Street { get; set; }
    public DateTime PlayedAt { get; set; }
    public List<SubmitDrillHandDecisionRequest> Decisions { get; set; } = [];
}

public class SubmitDrillHandDecisionRequest
{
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
