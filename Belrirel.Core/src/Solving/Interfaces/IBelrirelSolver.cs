/*
 * Declares a solver facade for setting options, looking up nodes by id, reading ranges and
 * strategy at a node, and building game state. Most calls are asynchronous and take an optional
 * cancellation token. Two events report download and recalculation status as booleans.
 */
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Core.Solving.Interfaces
{
    /// <summary>
    /// This declares its own Dispose instead of inheriting IDisposable, so a using statement on an
    /// IBelrirelSolver reference will not compile.
    /// </summary>
    public interface IBelrirelSolver
    {
        event Action<bool> SimDownloadStatusChanged;

        event Action<bool> RecalculationStatusChanged;

        bool ForceRecalcOneTime { get; set; }

        void SetOptions(BelrirelSolverOptions options);

        StraddleType GetStraddleType();

        float? GetBbInChips();

        /// <summary>
        /// Node lookups take a string id, and the token defaults to none, so callers may leave out
        /// cancellation.
        /// </summary>
        Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default);

        Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default);

        Task<Node> GetNode(string nodeId, CancellationToken token = default);

        Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default);

        /// <summary>
        /// Both range queries return float weights keyed by string for one player position at the
        /// given node.
        /// </summary>
        Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default);

        Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default);

        /// <summary>
        /// isIncludingChipsOut defaults to true when callers leave it out.
        /// </summary>
        Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default);

        /// <summary>
        /// Unlike the id-based queries, this takes a Node object plus hole cards keyed by absolute
        /// position.
        /// </summary>
        Task<GameState> GetGameState(Node node, Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default);

        bool HasValidUpiSolver();

        void Dispose();
    }
}
