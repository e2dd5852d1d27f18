/*
 * Holds one tree node's summary: kind, board cards, each side's invested chips and child count.
 */
using Poker.Solvers.Upi.Enums;
using System.Collections.Generic;

namespace Poker.Solvers.Upi.Models;

public class Node
{
    public string Id { get; set; }
    public NodeType Type { get; set; }
    public List<string> Board { get; set; }
    public int IpChipsInvested { get; set; }
    public int OopChipsInvested { get; set; }
    public int StartingPot { get; set; }
    /// <summary>
    /// Sums starting pot and both sides' chips, e.g. 100 + 30 + 30 gives 160.
    /// </summary>
    public int CurrentPot
    {
        get { return StartingPot + OopChipsInvested + IpChipsInvested; }
    }
    public int ChildCount { get; set; }
    public string Flags { get; set; }
    public bool IsPreflop => Board.Count == 0;
}
