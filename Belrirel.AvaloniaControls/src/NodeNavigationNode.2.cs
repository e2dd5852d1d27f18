/*
 * Turns flat node lists into linked NodeNavigationNode trees and projects nodes into display
 * objects. Both builders work in two passes. The first creates one node per id and stores it in a
 * dictionary keyed by id. The second looks up each node's parent by an id derived from its own id,
 * then sets Parent and appends the node to the parent's Children. Nodes whose parent id is absent
 * end up with a null Parent and act as roots. The preflop builder decodes each node's action from
 * the id string alone and also sorts every child list.
 */
using Belrirel.Core.Shared;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

public static class NodeNavigationNodeExtensions
{
    /// <summary>
    /// Copies the shared scalar fields only; Parent, Children, TotalPot and PlayerStacks are not
    /// carried over, so the display object starts with an empty Children collection.
    /// </summary>
    public static ParentNodeDisplay ToParentNodeDisplay(this NodeNavigationNode node)
    {
        var parentNodeDisplay = new ParentNodeDisplay()
        {
            NodeId = node.NodeId,
            ParentNodeId = node.ParentNodeId,
            Street = node.Street,
            BetSizeDisplayMode = node.BetSizeDisplayMode,
            PlayerPosition = node.PlayerPosition,
            ActionType = node.ActionType,
            ChipAmount = node.ChipAmount,
            BbInChips = node.BbInChips,
            PercentOfPot = node.PercentOfPot,
            IsEndNode = node.IsEndNode,
        };
        return parentNodeDisplay;
    }

    /// <summary>
    /// Same copy as ToParentNodeDisplay, plus the tooltip flag, which is off unless the caller asks
    /// for it.
    /// </summary>
    public static ChildNodeDisplay ToChildNodeDisplay(this NodeNavigationNode node, bool showTooltip = false)
    {
        var childNodeDisplay = new ChildNodeDisplay()
        {
            NodeId = node.NodeId,
            ParentNodeId = node.ParentNodeId,
            Street = node.Street,
            BetSizeDisplayMode = node.BetSizeDisplayMode,
            PlayerPosition = node.PlayerPosition,
            ActionType = node.ActionType,
            ChipAmount = node.ChipAmount,
            BbInChips = node.BbInChips,
            PercentOfPot = node.PercentOfPot,
            IsEndNode = node.IsEndNode,
            ShowTooltip = showTooltip,
        };
        return childNodeDisplay;
    }
}

public class NodeNavigationNode
{
    public NodeNavigationNode? Parent { get; set; }
    private string? _parentNodeId;
    /// <summary>
    /// The parent id is the id cut at its last colon, e.g. "r:0:c" gives "r:0" and "r:0" gives "r".
    /// "r" and "" map to "". Every other id is expected to contain a colon. The result is cached on
    /// first read, which holds because NodeId is init-only.
    /// </summary>
    public string ParentNodeId => _parentNodeId ??= NodeId is "r" or "" ? "" : NodeId[..NodeId.LastIndexOf(':')];
    public required string NodeId { get; init; }
    public Street Street { get; init; }
    public BetSizeDisplayMode BetSizeDisplayMode { get; init; }
    public List<NodeNavigationNode> Children { get; init; } = [];
    public AbsolutePosition? PlayerPosition { get; init; }
    public ActionType? ActionType { get; set; }
    public float? ChipAmount { get; set; }
    public float? BbInChips { get; set; }
    public float? PercentOfPot { get; set; }
    public bool IsEndNode { get; set; }
    public float? TotalPot { get; set; }
    public Dictionary<AbsolutePosition, float>? PlayerStacks { get; set; }

    /// <summary>
    /// Builds one node per solver node, copying the action fields only when the node has a
    /// PlayerAction; the display mode passed in applies to all nodes.
    /// </summary>
    public static IEnumerable<NodeNavigationNode> GetPostflopNodes(IEnumerable<Node> nodes, BetSizeDisplayMode betSizeDisplayMode)
    {
        var dictionary = new Dictionary<string, NodeNavigationNode>();
        foreach (var node in nodes)
        {
            var navigationNode = new NodeNavigationNode()
            {
                NodeId = node.Id,
                Street = node.Street,
                BetSizeDisplayMode = betSizeDisplayMode,
                ActionType = node.PlayerAction?.Type,
                BbInChips = node.PlayerAction?.BbInChips,
                ChipAmount = node.PlayerAction?.Amount,
                PercentOfPot = node.PlayerAction?.PercentOfPot,
                PlayerPosition = node.ActingPlayerPosition,
                IsEndNode = node.Type == NodeType.Terminal,
                TotalPot = node.TotalPot,
                PlayerStacks = node.PlayerStacks,
            };
            // Dictionary.Add throws on a repeated node id, so the input must have unique ids.
            dictionary.Add(node.Id, navigationNode);
        }

        foreach (var node in dictionary.Values)
        {
            var parentNodeId = node.ParentNodeId;
            // When the parent id is not in the input (for example "r" for "r:0"), parentNode stays
            // null and the node becomes a root.
            dictionary.TryGetValue(parentNodeId, out var parentNode);
            parentNode?.Children.Add(node);
            node.Parent = parentNode;
        }

        // Returns every node, not only roots; callers can find roots by their null Parent.
        return dictionary.Values;
    }

    /// <summary>
    /// Decodes action, street, acting position and node type from each id string using the table
    /// size, stacks, blind and ante chip amounts and straddle type. All preflop nodes display bet
    /// sizes in chips.
    /// </summary>
    public static IEnumerable<NodeNavigationNode> GetPreflopNodes(IEnumerable<string> nodeIds, int tableSize, IList<float> startingStacks,
        float sbPreChips, float bbPreChips, float ante, StraddleType straddleType)
    {
        var dictionary = new Dictionary<string, NodeNavigationNode>();
        foreach (var id in nodeIds)
        {
            // Ids without a colon, such as "r", are skipped because they carry no action to
            // decode.
            if (!id.Contains(':'))
            {
                continue;
            }

            var action = Poker.Solvers.UniversalSolver.NodeId.GetLastAction(id, tableSize, sbPreChips, bbPreChips, ante, straddleType);
            var street = Poker.Solvers.UniversalSolver.NodeId.GetStreet(id);
            var position = Poker.Solvers.UniversalSolver.NodeId.GetActingPlayerPosition(id, tableSize, straddleType);
            var nodeType = Poker.Solvers.UniversalSolver.NodeId.GetNodeType(id, startingStacks, bbPreChips, 0, straddleType);

            var navigationNode = new NodeNavigationNode()
            {
                NodeId = id,
                Street = street,
                BetSizeDisplayMode = BetSizeDisplayMode.Chips,
                ActionType = action?.Type,
                ChipAmount = action?.Amount,
                BbInChips = action?.BbInChips,
                PercentOfPot = action?.PercentOfPot,
                PlayerPosition = position,
                IsEndNode = nodeType == NodeType.Terminal,
            };
            dictionary.Add(id, navigationNode);
        }

        foreach (var node in dictionary.Values)
        {
            var parentNodeId = node.ParentNodeId;
            dictionary.TryGetValue(parentNodeId, out var parentNode);
            parentNode?.Children.Add(node);
            node.Parent = parentNode;
        }

        var actionTypeComparer = Comparer<ActionType?>.Default;
        var chipAmountComparer = Comparer<float?>.Default;
        foreach (var node in dictionary.Values)
        {
            // Children are ordered by ActionType enum order and then by ChipAmount. For example,
            // two bets of 2.5 and 6 share an ActionType and sort as 2.5 then 6. The default
            // nullable comparers place null before any value.
            node.Children.Sort((x, y) =>
            {
                var result = actionTypeComparer.Compare(x.ActionType, y.ActionType);
                if (result == 0)
                {
                    // For equal ActionTypes (i.e. all bets), compare ChipAmounts.
                    result = chipAmountComparer.Compare(x.ChipAmount, y.ChipAmount);
                }
                return result;
            });
        }

        return dictionary.Values;
    }
}
