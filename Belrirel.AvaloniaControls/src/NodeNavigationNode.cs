using System;
using System.Collections.Generic;
using System.Linq;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Represents a node with relationship to child nodes, indicating whether it has children.
/// </summary>
public class NodeNavigationNode
{
    /// <summary>
    /// Holds ParentNodeId once it has been computed. This is sound because NodeId is init-only.
    /// </summary>
    private string? _parentNodeId;
    
    /// <summary>
    /// Reference to the parent node (if any).
    /// </summary>
    public NodeNavigationNode? Parent { get; set; }

    /// <summary>
    /// Parent node ID of this node, computed from the node ID.
    /// </summary>
    public string ParentNodeId => _parentNodeId ??= NodeId == "r" || NodeId == "" ? "" : NodeId[..NodeId.LastIndexOf(':')];
    
    /// <summary>
    /// Node identifier. If expanded node, the keys are the next node's position and last action. i.e: CO:c
    /// </summary>
    public required string NodeId { get; init; }
    
    /// <summary>
    /// The current Street node is in.
    /// </summary>
    public Street Street { get; init; }
    
    /// <summary>
    /// The bet size display mode for this node (either percent of pot or big blind multiples).
    /// </summary>
    public BetSizeDisplayMode BetSizeDisplayMode { get; init; }
    
    /// <summary>
    /// The absolute position of the player acting at this node, if applicable.
    /// </summary>
    public AbsolutePosition? PlayerPosition { get; init; }
    
    /// <summary>
    /// The type of action that led to this node, if applicable.
    /// </summary>
    public ActionType? ActionType { get; set; }
    
    /// <summary>
    /// The chip amount that led to this node, if applicable.
    /// </summary>
    public float? ChipAmount { get; set; }
    
    /// <summary>
    /// The chip amount of the big blind in this node's tree. (Useful for initial raise and other preflop actions.)
    /// </summary>
    public float? BbInChips { get; set; }
    
    /// <summary>
    /// The percent of pot this bet size represents, if applicable.
    /// </summary>
    public float? PercentOfPot { get; set; }

    /// <summary>
    /// Indicates whether this node is an end node (i.e., it has no children because it leads to a terminal state like fold or showdown).
    /// </summary>
    public bool IsEndNode { get; set; }

    /// <summary>
    /// The full player action details for this node (if the node represents a player action, null otherwise, i.e: initial node).
    /// </summary>
    public PlayerAction? PlayerAction { get; init; }
    
    /// <summary>
    /// Indicates whether this node is an all-in action.
    /// </summary>
    public bool IsAllIn => PlayerAction?.IsAllin ?? false;
    
    /// <summary>
    /// Gets the child nodes that can be transitioned to from this node. 
    /// </summary>
    public List<NodeNavigationNode> Children { get; init; } = [];
    
    /// <summary>
    /// The total pot contributed by the acting player.
    /// </summary>
    public float? TotalPot { get; init; }
    
    /// <summary>
    /// The starting stack for each player, represented by their absolute position.
    /// </summary>
    public Dictionary<AbsolutePosition, float>? PlayerStacks { get; init; }
}

public static class NodeNavigationNodeExtensions
{
    /// <summary>
    /// Maps solver nodes to navigation nodes and links each to its parent and children.
    /// </summary>
    /// <param name="nodes">The solver nodes to map.</param>
    /// <param name="betSizeDisplayMode">The bet size display mode applied to every mapped node.</param>
    /// <returns>The mapped navigation nodes.</returns>
    public static IEnumerable<NodeNavigationNode> ToNodeNavigationNodes(this IEnumerable<Node> nodes, BetSizeDisplayMode betSizeDisplayMode)
    {
        var dict = new Dictionary<string, NodeNavigationNode>();

        foreach (var node in nodes)
        {
            var mappedNode = new NodeNavigationNode
            {
                NodeId            = node.Id,
                Street            = node.Street,
                BetSizeDisplayMode = betSizeDisplayMode,
                ActionType        = node.PlayerAction?.Type,
                BbInChips  = node.PlayerAction?.BbInChips,
                ChipAmount = node.PlayerAction?.Amount,
                PercentOfPot      = node.PlayerAction?.PercentOfPot,
                PlayerPosition    = node.ActingPlayerPosition,
                IsEndNode         = node.Type == NodeType.Terminal,
                TotalPot          = node.TotalPot,
                PlayerStacks      = node.PlayerStacks,
                PlayerAction      = node.PlayerAction,
            };

            // A repeated node.Id throws ArgumentException.
            dict.Add(node.Id, mappedNode);
        }

        // Parents are looked up only after every node is in the dictionary, so input order does
        // not matter. Unlike the preflop tree, children are left unsorted.
        foreach (var node in dict.Values)
        {
            var parentId = node.ParentNodeId;
            dict.TryGetValue(parentId, out var parent);
            
            parent?.Children.Add(node); // Children lists are never null.
            node.Parent = parent;
        }

        // This is the dictionary's live value collection, not a copy.
        return dict.Values;
    }

    /// <summary>
    /// Only scalar fields are copied. Parent and Children references are not carried over.
    /// </summary>
    public static ParentNodeDisplay ToParentNodeDisplay(this NodeNavigationNode node, string? seatName = null)
    {
        return new ParentNodeDisplay
        {
            NodeId = node.NodeId,
            SeatName = seatName,
            ParentNodeId = node.ParentNodeId,
            Street = node.Street,
            BetSizeDisplayMode = node.BetSizeDisplayMode,
            PlayerPosition = node.PlayerPosition,
            ActionType = node.ActionType,
            ChipAmount = node.ChipAmount,
            BbInChips = node.BbInChips,
            PercentOfPot = node.PercentOfPot,
            IsEndNode = node.IsEndNode,
            IsAllIn = node.IsAllIn,
        };
    }

    /// <summary>
    /// Copies the same scalar fields as ToParentNodeDisplay, with ShowTooltip instead of SeatName.
    /// </summary>
    public static ChildNodeDisplay ToChildNodeDisplay(this NodeNavigationNode node, bool showTooltip = false)
    {
        return new ChildNodeDisplay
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
            IsAllIn = node.IsAllIn,
            ShowTooltip = showTooltip
        };
    }
}
