/*
 * One snapshot of a hand for replay: pots, the acting seat, node id and board, per-seat stacks,
 * chips out, cards and ranges, the acting seat's strategy and the action taken.
 */
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Models.Drill;

public class DrillReplayerGameStates
{
    public float MainPot { get; set; }
    public float TotalPot { get; set; }
    public AbsolutePosition? ActingPlayerPosition { get; set; }
    public string NodeId { get; set; } = string.Empty;
    
    public List<string> Board { get; set; } = new();
    /// <summary>
    /// Per-seat data is keyed by position, so each map holds at most one entry per seat, and there
    /// is no player list as in DrillGameState.
    /// </summary>
    public Dictionary<AbsolutePosition, float> PlayerStacks { get; set; } = new();
    public Dictionary<AbsolutePosition, float> PlayerChipsOut { get; set; } = new();
    public Dictionary<AbsolutePosition, List<string>> PlayersCards { get; set; } = new();
    public Dictionary<AbsolutePosition, Dictionary<string, float>> PlayersRanges { get; set; } = new();
    
    public List<PlayerActionOption> ActingPlayerStrategy { get; set; } = new();
    /// <summary>
    /// Empty string rather than null when no action is recorded.
    /// </summary>
    public string PlayerAction { get; set; } = string.Empty;
}
