/*
 * Holds one action available at a node: the child node id it leads to, the action itself, and
 * frequency and EV maps keyed by combo and by combo group.
 */
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver;

public class PlayerActionOption
{
    public string NodeId { get; set; }
    public PlayerAction PlayerAction { get; set; }
    public Dictionary<string, float> ComboFrequencies { get; set; }
    public Dictionary<string, float> ComboGroupFrequencies { get; set; }
    public Dictionary<string, float> ComboEvs { get; set; }
    public Dictionary<string, float> ComboGroupEvs { get; set; }
}
