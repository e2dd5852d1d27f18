using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker.Enums;

namespace Belrirel.Core.Drills;

/// <summary>
/// What one drill plays: the sim, the hero's seat, where the hand starts and stops, and anything
/// forced (hands, hero cards, random numbers).
/// </summary>
public sealed class DrillGameConfiguration
{
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public PokerSim PokerSim { get; set; } = null!;
    public string ForcedNodeId { get; set; } = "r:0";
    public required AbsolutePosition HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }
    public DrillEndPoint EndPoint { get; set; }
    public BelrirelSolverOptions SolverOptions { get; set; } = new();
    public List<string> PreflopHands { get; set; } = [];
    public FlopFilterOptions FlopFilter { get; set; } = new();
    public List<string> ForcedHeroCards { get; set; } = [];
    public List<int> ForcedRngs { get; set; } = [];
}

/// <summary>
/// A recorded drill hand that can be played again exactly: the cards dealt, the random numbers
/// drawn and the nodes it started and ended at.
/// </summary>
public sealed class DrillReplaySnapshot
{
    public required Guid SimLibraryId { get; init; }
    public required Guid PokerSimId { get; init; }
    public required AbsolutePosition HeroPosition { get; init; }
    public required List<string> HeroCards { get; init; }
    public required List<string> VillainCards { get; init; }
    public required RngMode RngMode { get; init; }
    public required string StartingNodeId { get; init; }
    public required string EndingNodeId { get; init; }
    public required List<int> Rngs { get; init; }
}
