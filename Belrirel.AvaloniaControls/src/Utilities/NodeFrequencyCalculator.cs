/*
 * Computes, for each child action of a solver tree node, how often the acting player takes it,
 * keyed by the child node id. It finds the acting position, loads that player's strategy and range
 * from the solver, and passes both to PokerCalculator to get frequencies.
 */
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving.Interfaces;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls.Utilities;

public static class NodeFrequencyCalculator
{
    public static async Task<IReadOnlyDictionary<string, float>> ComputeAsync(
        IBelrirelSolver solver,
        PokerSim pokerSim,
        string parentNodeId,
        CancellationToken ct = default)
    {
        var nodeActingPos = NodeId.GetActingPlayerPosition(parentNodeId, pokerSim.TableSize, pokerSim.StraddleType);
        if (nodeActingPos is null)
        {
            return new Dictionary<string, float>();
        }
        // ConfigureAwait(false) keeps the continuations off the caller's context, such as the UI
        // thread.
        var strategy = await solver.GetPlayerStrategy(parentNodeId, token: ct).ConfigureAwait(false);
        var playerRange = await solver.GetPlayerRangeAtNode(nodeActingPos.Value, parentNodeId, token: ct).ConfigureAwait(false);

        var freq = PokerCalculator.CalculateActionFrequencies(strategy, playerRange);
        var dict = new Dictionary<string, float>(Math.Min(strategy.Count, freq.Count));
        // Strategy entries and frequencies are paired by index, and the loop stops at the shorter
        // list. If two entries share a NodeId, the later one overwrites the earlier.
        for (var i = 0; i < strategy.Count && i < freq.Count; i++)
        {
            dict[strategy[i].NodeId] = freq[i];
        }
        return dict;
    }
}
