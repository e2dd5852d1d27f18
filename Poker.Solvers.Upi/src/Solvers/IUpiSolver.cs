using Poker.Enums;
using Poker.Solvers.Upi.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.Upi.Solvers;

/// <summary>
/// Contract for driving an external game-tree solver through its text command protocol, one command
/// per query.
/// </summary>
public interface IUpiSolver
{
    /// <summary>
    /// Solves the game tree by automating the console
    /// </summary>
    /// <param name="script">The full text input script</param>
    /// <param name="progress">Updates the latest progress (0.0 -> 1.0)</param>
    /// <param name="cancelSolveToken">Cancellation token for the solve</param>
    /// <param name="cancelToken">Cancellation token</param>
    public Task SolveScriptAsync(string script, IProgress<float> progress, CancellationToken cancelSolveToken = default, CancellationToken cancelToken = default)
        ;

    /// <summary>
    /// Loads a custom tree
    /// </summary>
    /// <param name="filePath">The full file path with extension to the tree file</param>
    /// <param name="token">Cancellation token</param>
    public Task<bool> LoadTreeAsync(string filePath, CancellationToken token = default)
        ;

    /// <summary>
    /// Gets the strategy of the given node
    /// </summary>
    /// <param name="nodeId">The id of the node to query</param>
    /// <param name="token">Cancellation token</param>
    public Task<float[][]> ShowStrategyAsync(string nodeId, CancellationToken token = default)
        ;

    /// <summary>
    /// Gets the node summary info
    /// </summary>
    /// <param name="nodeId">The id of the node to query</param>
    /// <param name="token">Cancellation token</param>
    public Task<Node> ShowNodeAsync(string nodeId, CancellationToken token = default);

    /// <summary>
    /// Node lookup under a Try name, separate from ShowNodeAsync and without the Async suffix.
    /// </summary>
    public Task<Node> TryShowNode(string nodeId, CancellationToken token = default)
        ;

    /// <summary>
    /// Gets the children nodes of the given node
    /// </summary>
    /// <param name="nodeId">The id of the node to query</param>
    /// <param name="token">Cancellation token</param>
    public Task<Node[]> ShowChildrenAsync(string nodeId, CancellationToken token = default);
    /// <summary>
    /// Range of the given position at the node, one float per entry.
    /// </summary>
    public Task<float[]> ShowRangeAsync(RelativePosition position, string nodeId, CancellationToken token = default);
    public Task<int> ShowEffectiveStackAsync(CancellationToken token = default);

    /// <summary>
    /// Calcs the EV for the given node
    /// </summary>
    /// <param name="nodeId">The id of the node to evaluate</param>
    /// <param name="chipsOut">Ante</param>
    /// <param name="token">Cancellation token</param>
    public Task<float[]> CalcEvAsync(RelativePosition position, string nodeId, int chipsOut = 0, CancellationToken token = default);
    public Task<float[]> GetMatchupsAsync(RelativePosition position, string nodeId, CancellationToken token = default);
    /// <summary>
    /// Leaving street null applies no street filter to the lines returned.
    /// </summary>
    public Task<List<string>> ShowAllLines(Street? street = null, CancellationToken token = default);
    /// <summary>
    /// Declared on the contract itself, so callers can release the solver without a cast.
    /// </summary>
    public void Dispose();
}
