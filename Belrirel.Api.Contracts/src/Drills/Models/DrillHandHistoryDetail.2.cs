/*
 * Contract for a single drilled hand's detail, with the same fields as DrillHandHistory except
 * IsSynced, IsDeleted and ServerHandId. As there, HeroCards, Board and Decisions start empty,
 * while VillainCards has no initializer and is null unless assigned; SessionId and HandScore are
 * nullable.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandHistoryDetail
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
    public List<DrillHandDecision> Decisions { get; set; } = new();
}
