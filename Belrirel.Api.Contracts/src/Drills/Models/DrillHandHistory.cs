/*
 * Carries one drilled poker hand between API and client: its sim ids, starting and ending node
 * ids, hero seat and cards, board, decision list and averaged accuracy and EV figures, plus
 * timestamps, sync and deletion flags and server and client hand ids.
 */
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandHistory
{
    public Guid Id { get; set; }
    public Guid? SessionId { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public DrillType DrillType { get; set; }
    public string StartingNodeId { get; set; } = "";
    public string EndingNodeId { get; set; } = "";
    public AbsolutePosition HeroPosition { get; set; }
    public List<string> HeroCards { get; set; } = new();
    public List<string> Board { get; set; } = new();
    public List<DrillHandDecision> Decisions { get; set; } = new();
    /// <summary>
    /// Nullable, unlike HeroCards and Board, so an absent value stays null instead of becoming an
    /// empty list.
    /// </summary>
    public List<string>? VillainCards { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    public decimal? HandScore { get; set; }
    public bool IsIncorrect { get; set; }
    public Street Street { get; set; }
    public DateTime PlayedAt { get; set; }
    public DateTime? CreatedOn { get; set; }
    public DateTime? UpdatedOn { get; set; }
    public bool IsSynced { get; set; }
    public bool IsDeleted { get; set; }
    public Guid? ServerHandId { get; set; }
    public Guid? ClientHandId { get; set; }
}
