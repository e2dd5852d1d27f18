using Poker.Enums;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// One action along a line through the node tree: who acted, what they did and the text the
/// navigation shows for it. <see cref="Count"/> is above one when several folds in a row were
/// collapsed into this entry.
/// </summary>
public sealed record NodeLineAction(
    string NodeId,
    AbsolutePosition? Position,
    string? PlayerName,
    ActionType? ActionType,
    string Text,
    int Count = 1)
{
    /// <summary>
    /// The actions of the trail's nodes that lie on the way to <paramref name="nodeId"/> (the node
    /// itself included), in tree order. Nodes without an action (the root, chance nodes) are left
    /// out. With <paramref name="collapseFolds"/>, folds that follow each other become one entry.
    /// </summary>
    public static IReadOnlyList<NodeLineAction> FromTrail(
        IEnumerable<ParentNodeDisplay> trail,
        string nodeId,
        bool collapseFolds)
    {
        var actions = new List<NodeLineAction>();

        foreach (var node in trail
                     .Where(node => node.NodeId == nodeId || nodeId.StartsWith(node.NodeId + ":", StringComparison.Ordinal))
                     .OrderBy(node => node.NodeId.Length))
        {
            if (node.ActionType is not { } actionType)
            {
                continue;
            }

            if (collapseFolds && actionType == Poker.Enums.ActionType.Fold
                && actions.Count > 0 && actions[^1].ActionType == Poker.Enums.ActionType.Fold)
            {
                actions[^1] = actions[^1] with { Count = actions[^1].Count + 1 };
                continue;
            }

            actions.Add(new NodeLineAction(node.NodeId, node.PlayerPosition, node.PlayerName, actionType, node.Text));
        }

        return actions;
    }
}
