/*
 * One action option: its node id, action type and amount, plus frequency and EV lists that start
 * empty.
 */
using Poker.Enums;

namespace Poker.Solvers.Hrc;

public class PlayerActionOption
{
    public string NodeId { get; set; } = "";
    public ActionType ActionType { get; set; }
    public float ActionAmount { get; set; }
    public List<float> Frequencies { get; set; } = new List<float>();
    public List<float> Evs { get; set; } = new List<float>();
}
