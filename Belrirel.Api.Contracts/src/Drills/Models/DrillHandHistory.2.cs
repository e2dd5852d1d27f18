/*
 * Contract for one drilled hand, used as the Items of ListDrillHandsResponse. It holds sim
 * identifiers, drill type, hero position, start and end node IDs, cards, averaged accuracy and
 * EvDiff, an optional HandScore, sync and deletion flags, and its DrillHandDecision list.
 * HeroCards, Board and Decisions start empty, but VillainCards has no initializer and stays null
 * until set.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandHistory
{
    public Guid Id { get; set; }
    public Guid? SessionId { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public DrillType DrillType { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public string StartingNodeId { get; set; } = "";
    public string EndingNodeId { get; set; } = "";
    public List<string> HeroCards { get; set; } = new();
    public List<string> Board { get; set; } = new();
    public List<string> VillainCards { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    public decimal? HandScore { get; set; }
    public bool IsIncorrect { get; set; }
    public Street Street { get; set; }
    public DateTime PlayedAt { get; set; }
    public bool IsSynced { get; set; }
    public bool IsDeleted { get; set; }
    public Guid? ServerHandId { get; set; }
    public List<DrillHandDecision> Decisions { get; set; } = new();
}
