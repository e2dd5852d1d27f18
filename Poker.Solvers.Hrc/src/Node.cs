/*
 * Models one game-tree node by its id, kind, acting player, pot and child ids, plus an optional
 * strategy and range for the acting player.
 */
using Poker.Enums;

namespace Poker.Solvers.Hrc;

public class Node()
{
    private Street street;

    public string Id { get; set; }
    public NodeType Type { get; set; }
    public Street Street { set => street = value; }
    public AbsolutePosition? Player { get; set; }
    /// <summary>
    /// Children are held as ids, not as Node objects.
    /// </summary>
    public List<string> ChildrenIds { get; set; }
    public int Pot { get; set; }
    public List<PlayerActionOption>? ActingPlayerStrategy { get; set; }
    public List<float>? ActingPlayerRange { get; set; }
}

public enum NodeType
{
    PlayerDecision,
    SplitNode,
    EndNode,

}
