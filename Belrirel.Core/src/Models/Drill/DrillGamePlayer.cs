/*
 * Holds one seat's view of a drill hand: its stack, chips put in, dealer and acting flags, range
 * maps keyed by string, a strategy list and the seat's card strings.
 */
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Models.Drill;

public class DrillGamePlayer
{
    public string Name { get; set; }
    public AbsolutePosition AbsolutePosition { get; set; }
    public float ChipsInStack { get; set; }
    public float ChipsOut { get; set; }
    public bool IsDealer { get; set; }
    public bool IsActingPlayer { get; set; }
    
    /// <summary>
    /// Both range maps and both lists start empty rather than null, so callers can add entries
    /// without a null check.
    /// </summary>
    public Dictionary<string, float> ComboRange { get; set; } = new();
    public Dictionary<string, float> ComboGroupRange { get; set; } = new();
    
    public List<PlayerActionOption> Strategy { get; set; } = new();
    public List<string> Cards { get; set; } = new();
}
