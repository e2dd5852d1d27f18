/*
 * The properties match DrillHandHistory's from Id to PlayedAt in name and type, so a field added
 * to the hand there needs a matching property here to show up in the detail view.
 */
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// Detail view of one persisted drill hand — same calc-field shape as <see cref="DrillHandHistory"/>,
/// without the sync / soft-delete plumbing.
/// </summary>
public class DrillHandHistoryDetail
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
    public List<string>? VillainCards { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    /// <summary>
    /// Stays nullable here, as in DrillHandHistory, while the two averages fall back to zero when
    /// unset.
    /// </summary>
    public decimal? HandScore { get; set; }
    public bool IsIncorrect { get; set; }
    public Street Street { get; set; }
    public DateTime PlayedAt { get; set; }
}
