using System.Linq;
using Belrirel.Api.Contracts.Reports;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Poker;
using Poker.Enums;
using Belrirel.Core.Shared;
using PostflopSimInfo = Belrirel.Core.Sims.Models.PostflopSimInfo;
using Street = Poker.Enums.Street;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Builds the <see cref="NodeNavigationNode"/> tree for a cached flop report from the
/// report's own action lines.
///
/// Starting from the root line, every action of a line becomes a child node whose id is its
/// parent's id followed by the action's token. An action that leads to another line continues
/// from that line, so the lines are walked breadth-first.
/// </summary>
public static class ReportNavigationNodes
{
    /// <summary>
    /// The board written into the root node's id.
    /// </summary>
    public const string PlaceholderBoard = "AsKdQh";

    /// <summary>
    /// Throws when meta.Lines is empty, because the root takes the first line's actor. A line
    /// referenced by several actions is walked again under each of those actions.
    /// </summary>
    public static IReadOnlyList<NodeNavigationNode> Create(
        FlopReportMetaResponse meta,
        PostflopSimInfo simInfo,
        int tableSize,
        StraddleType straddleType,
        BetSizeDisplayMode betSizeDisplayMode = default)
    {
        // Chips -> BB, from the sim's big blind and the report's big blind chips.
        int chipsPerBigBlind = ReportActions.ChipsPerBigBlind(simInfo.BigBlind, meta.BigBlindChips);

        // The preflop line must leave exactly one in-position and one out-of-position player; any
        // other outcome throws here.
        var (ip, oop) = LibrarySimBrowserSolver.GetIpOopPositions(simInfo.PreflopLine, tableSize, straddleType)
            ?? throw new InvalidOperationException(
                $"Preflop line {simInfo.PreflopLine} doesn't leave two players for the flop.");

        // Any actor other than "OOP" or "IP" gives a node with no player.
        AbsolutePosition? ToPosition(string actor) => actor switch
        {
            "OOP" => oop,
            "IP" => ip,
            _ => null,
        };

        var nodes = new List<NodeNavigationNode>();

        // A child node's id is its action path downward from the root's own.
        string rootId = $"{simInfo.PreflopLine}:{PlaceholderBoard}";

        var root = new NodeNavigationNode
        {
            NodeId = rootId,
            Street = Street.Flop,
            PlayerPosition = ToPosition(meta.Lines[0].Actor),
        };
        nodes.Add(root);

        // Walking breadth-first adds every parent to nodes before its children, so PathTo's filter
        // returns the path root first.
        var first = new Queue<(NodeNavigationNode Node, int Line)>();
        first.Enqueue((root, 0));

        while (first.Count > 0)
        {
            var (parent, lineIndex) = first.Dequeue();
            var line = meta.Lines[lineIndex];

            bool facingBet = ReportActions.FacesABet(line.Key);
            int facingChips = ReportActions.FacingChips(line.Key);
            // True when calling the bet faced on this line would use the whole effective stack.
            bool callIsAllIn = facingBet
                && ReportActions.IsAllIn(facingChips, meta.EffectiveStackChips);

            // Every action of the line, ordered by action type and then by size.
            var children = line.Actions
                .Select(action => (Action: action, Parsed: ReportActions.ParseToken(action.Token, facingBet)))
                .OrderBy(child => child.Parsed.Type)
                .ThenBy(child => child.Parsed.Size);

            // Sorting by type and then by size keeps sibling order the same however the report
            // lists the actions.
            foreach (var (action, (type, sizeChips)) in children)
            {
                bool hasChild = action.ChildLineIndex >= 0;
                // Only a fold, or an all-in call, with no follow-up line ends the hand. Any other
                // leaf is left as a non-end node, which ClosesTheFlop and PathTo pick up.
                bool closesTheFlop = !hasChild
                    && (type == ActionType.Fold || (type == ActionType.Call && callIsAllIn));

                // Token T under the root gives "{PreflopLine}:AsKdQh:T". PathTo matches ancestors
                // by this prefix plus ":", so "…:b1" is not taken as an ancestor of "…:b10".
                var node = new NodeNavigationNode
                {
                    NodeId = $"{parent.NodeId}:{action.Token}",
                    Street = Street.Flop,
                    BetSizeDisplayMode = betSizeDisplayMode,
                    // The child line's own player, not the parent's. Without a child line
                    // no one acts.
                    PlayerPosition = hasChild ? ToPosition(meta.Lines[action.ChildLineIndex].Actor) : null,
                    ActionType = type,
                    ChipAmount = sizeChips > 0 ? sizeChips : null,
                    BbInChips = chipsPerBigBlind,
                    PercentOfPot = ReportActions.PercentOfPot(sizeChips, line.PotChips, line.Key),
                    PlayerAction = new PlayerAction(
                        type,
                        sizeChips,
                        chipsPerBigBlind,
                        ReportActions.PercentOfPot(sizeChips, line.PotChips, line.Key),
                        ReportActions.IsAllIn(sizeChips, meta.EffectiveStackChips)),
                    IsEndNode = closesTheFlop,
                    Parent = parent,
                };

                parent.Children.Add(node);
                nodes.Add(node);

                // The child line's actions are enumerated under this node.
                if (hasChild)
                    first.Enqueue((node, action.ChildLineIndex));
            }
        }

        return nodes;
    }

    /// <summary>
    /// The nodes on the way to <paramref name="nodeId"/>, root first. When the last of them
    /// closes the flop it is dropped and the flag is set.
    /// </summary>
    public static (IReadOnlyList<NodeNavigationNode> Nodes, bool ClosesTheFlop) PathTo(
        IReadOnlyList<NodeNavigationNode> nodes,
        string nodeId)
    {
        // A node is on the path when it is the target itself or one of its ancestors by id;
        // end nodes are skipped.
        var path = nodes.Where(n => !n.IsEndNode && (nodeId == n.NodeId || nodeId.StartsWith(n.NodeId + ":"))).ToList();

        // With fewer than two nodes there is only the root or nothing, and the root is never
        // dropped.
        if (path.Count < 2 || !ClosesTheFlop(path[^1]))
            return (path, false);

        // The closing leaf is removed here and reported through the flag instead.
        path.RemoveAt(path.Count - 1);
        return (path, true);
    }

    /// <summary>
    /// Whether <paramref name="node"/> closes the flop: it is not marked as an end node and
    /// has no children.
    /// </summary>
    public static bool ClosesTheFlop(NodeNavigationNode? node)
        => node is { IsEndNode: false, Children: [] };

    /// <summary>
    /// The key of the report line that <paramref name="nodeId"/> is located on, or null when
    /// it cannot be located.
    /// </summary>
    public static string? ToLineKey(PostflopSimInfo simInfo, string nodeId)
    {
        // Null when the locator cannot place the id on a report line.
        var located = ReportLineLocator.Locate([simInfo], nodeId);
        return located?.LineKey;
    }
}
