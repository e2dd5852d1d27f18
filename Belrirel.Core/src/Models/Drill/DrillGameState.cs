/*
 * Describes a drill hand at one solver node: main and total pot, the acting seat, node id and
 * type, the board, the players, the last action and the options offered to the hero.
 */
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Models.Drill;

public class DrillGameState
{
    public float MainPot { get; set; }
    public float TotalPot { get; set; }
    /// <summary>
    /// Nullable, so a state can exist with no seat marked to act.
    /// </summary>
    public AbsolutePosition? ActingPlayerPosition { get; set; }
    public string NodeId { get; set; } = string.Empty;
    public NodeType NodeType { get; set; }
    
    public List<DrillGamePlayer> Players { get; set; } = new();
    public List<string> Board { get; set; } = new();
    public AbsolutePosition? LastActingPlayer { get; set; }
    public string? LastAction { get; set; } = null;
    /// <summary>
    /// HeroActionOptionIds and HeroActionOptions are separate lists; nothing here keeps them the
    /// same length or order.
    /// </summary>
    public List<string> HeroActionOptionIds { get; set; } = new();
    public List<PlayerAction> HeroActionOptions { get; set; } = new();
    
    public List<PlayerActionOption> PlayerStrategy { get; set; } = new();
}
