/*
 * Contracts for uploading drilled hands in one batch. Each SubmitDrillHandRequest has
 * DrillHandHistory's hand fields except Id, IsSynced, IsDeleted and ServerHandId, and adds a
 * nullable ClientHandId. Its decisions use SubmitDrillHandDecisionRequest, which has
 * DrillHandDecision's fields minus Id and DrillHandHistoryId. The response gives a submitted-hand
 * count and a ServerHandIds list.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandsRequest
{
    /// <summary>
    /// Starts as an empty list rather than null when never assigned.
    /// </summary>
    public List<SubmitDrillHandRequest> Hands { get; set; } = new();
}

public class SubmitDrillHandRequest
{
    public Guid? ClientHandId { get; set; }
    public Guid? SessionId { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public DrillType DrillType { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public string StartingNodeId { get; set; } = "";
    public string EndingNodeId { get; set; } = "";
    public List<string> HeroCards { get; set; } = new();
    public List<string> Board { get; set; } = new();
    /// <summary>
    /// Unlike HeroCards and Board, VillainCards has no initializer and is null unless the client
    /// sends it.
    /// </summary>
    public List<string> VillainCards { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    public decimal? HandScore { get; set; }
    public bool IsIncorrect { get; set; }
    public Street Street { get; set; }
    public DateTime PlayedAt { get; set; }
    public List<SubmitDrillHandDecisionRequest> Decisions { get; set; } = new();
}

public class SubmitDrillHandDecisionRequest
{
    public decimal EvDiffBb { get; set; }
    public decimal Accuracy { get; set; }
    public DecisionRating ActionRating { get; set; }
    public string NodeId { get; set; } = "";
    public string HeroAction { get; set; } = "";
    public string SolverAction { get; set; } = "";
    public bool IsIncorrect { get; set; }
    public bool IsFirstAttempt { get; set; }
    public float PotSizeBb { get; set; }
    public float SolverFrequency { get; set; }
    public int DecisionOrder { get; set; }
    public int Rng { get; set; }
    public List<string> BoardSnapshot { get; set; } = new();
}

public record SubmitDrillHandsResponse(int HandsSubmitted, List<Guid> ServerHandIds);
