using Belrirel.Core.Sims.Models;
using Poker;
using Poker.Solvers.UniversalSolver;
using Poker.Enums;

namespace Belrirel.Ui.Features.Reports;

/// <summary>One report line: the sim it belongs to, and its line key.</summary>
public readonly record struct ReportLineTarget(Guid SimInfoId, string LineKey);

/// <summary>
/// Maps a tree node id, which has the board in the middle of it, to the report line that corresponds to it.
/// </summary>
/// <remarks>
/// The report addresses nodes by line instead: the decision path <em>after</em> the board was dealt, keyed
/// from <c>"r:0"</c> at the flop root.
/// </remarks>
public static class ReportLineLocator
{
    /// <summary>The line key of a flop root — the decision path starting at the board that was dealt.</summary>
    public const string RootLineKey = "r:0";

    /// <summary>
    /// The report line for a tree node, or <see langword="null"/> if the node has no board or no sim matches its
    /// preflop line.
    /// </summary>
    public static ReportLineTarget? Locate(IEnumerable<PostflopSimInfo> simInfos, string nodeId)
    {
        string[] segments = nodeId.Split(':');
        // The first card-like segment is taken as the board. Any later card segments stay in the
        // line key.
        int boardIndex = Array.FindIndex(segments, segment => PokerHelper.CARD_REGEX.IsMatch(segment));
        if (boardIndex < 0) return null;

        // For an id p:q:<board>:x:c, the preflop line is p:q and the line key is r:0:x:c.
        string preflopLine = string.Join(':', segments[..boardIndex]);
        // If several sims share a preflop line, the first one wins.
        var info = simInfos.FirstOrDefault(s => s.PreflopLine == preflopLine);
        if (info is null) return null;

        string lineKey = string.Join(':', segments[(boardIndex + 1)..].Prepend(RootLineKey));
        return new(info.Id, lineKey);
    }

    /// <summary>
    /// The node of <paramref name="line"/> on the same board as a tree node from another line of the same sim.
    /// </summary>
    /// <param name="board">
    /// The concrete flop when <paramref name="line"/> is the aggregated root. A node from another sim, or from another
    /// flop, then maps to <paramref name="line"/> on this board instead.
    /// </param>
    /// <returns>
    /// <see langword="null"/> when no node follows: the node is on <paramref name="line"/> itself or on another sim, or it
    /// descends from <paramref name="line"/> past the turn or by an action that ends the flop.
    /// </returns>
    public static string? NodeIdFor(IEnumerable<PostflopSimInfo> simInfos, string nodeId, ReportLineTarget line, string? board = null)
    {
        var located = Locate(simInfos, nodeId);

        if (board is not null)
        {
            // A node with no board or no matching sim has a null owner, which never equals the
            // line's sim, so it takes this branch too.
            if (located?.SimInfoId != line.SimInfoId || !IsOnFlop(nodeId, board))
            {
                var sim = simInfos.FirstOrDefault(s => s.Id == line.SimInfoId);
                if (sim is null) return null;

                // Sorting makes the id independent of the order the board's cards were given in.
                string sorted = string.Concat(PokerHelper.SortCards(board));

                // This appends the line's actions after "r:0". For example, line key r:0:x adds
                // ":x" after the board.
                return string.Concat(sim.PreflopLine, ":", sorted, line.LineKey[RootLineKey.Length..]);
            }
        }

        // A node already on the target line has nothing to map to.
        if (located is not { } owner || owner.SimInfoId != line.SimInfoId || owner.LineKey == line.LineKey) return null;

        // A node below the line only maps back if it stays on the flop or turn and the first
        // action after the line does not end the flop.
        if (owner.LineKey.StartsWith(line.LineKey + ":"))
        {
            if (NodeId.GetStreet(nodeId.AsSpan()) > Street.Turn || EndsTheFlop(line.LineKey, owner.LineKey[(line.LineKey.Length + 1)..])) return null;
        }

        // The id's tail after the board equals the owner's key minus "r:0". For example, key
        // r:0:x:b drops ":x:b" (4 characters) and the target line's suffix goes in its place.
        int relativeLength = owner.LineKey.Length - RootLineKey.Length;
        return nodeId[..(nodeId.Length - relativeLength)] + line.LineKey[RootLineKey.Length..];
    }

    /// <summary>
    /// Only the first three board cards are compared, ignoring order, so turn and river nodes of
    /// the same flop count as on it.
    /// </summary>
    private static bool IsOnFlop(string nodeId, string board) =>
        PokerHelper.SortCards(NodeId.GetBoardCards(nodeId).Take(3)).SequenceEqual(PokerHelper.SortCards(board));

    /// <summary>
    /// A fold right after the line always counts as ending the flop. A call counts only when the
    /// line is not the flop root.
    /// </summary>
    private static bool EndsTheFlop(string lineKey, string rest) => rest == "f" || (rest == "c" && lineKey != RootLineKey);
}
