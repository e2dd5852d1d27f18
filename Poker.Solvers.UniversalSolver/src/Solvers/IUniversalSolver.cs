using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver.Solvers;

/// <summary>
/// Loads or solves sims and reads nodes, ranges, strategies and EV by node id.
/// </summary>
public interface IUniversalSolver : IDisposable
{
    SolverLoadInfo LoadInfo { get; }

    /// <returns>True if file was successfully imported</returns>
    Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token);

    Task<Node> GetNode(string id, CancellationToken token);

    Task<Node?> TryGetNode(string id, CancellationToken token);

    /// <returns>List of <see cref="Node"/> for the given node's last action</returns>
    Task<List<Node>> GetNodeChildren(string id, CancellationToken token);

    Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id,
        CancellationToken token);
    
    Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id,
        CancellationToken token);

    Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token);

    /// <summary>
    /// Gets node-ids for all decision-nodes. Optionally can get the node-id for split and end nodes at a given street.
    /// </summary>
    Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token);

    /// <summary>
    /// Runs a generated command script; stopSolveToken ends the solve while token cancels the call.
    /// </summary>
    Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions,
        Progress<float> progress, CancellationToken stopSolveToken, CancellationToken token);

    Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut,
        CancellationToken token);

    /// <summary>
    /// EV per hand for one player at the node.
    /// </summary>
    Task<IReadOnlyDictionary<string, float>?> CalcEv(string id, AbsolutePosition playerPosition,
        bool isEvIncludingChipsOut, CancellationToken token);
}
