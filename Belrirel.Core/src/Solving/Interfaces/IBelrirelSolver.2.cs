using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Solving.Interfaces;

/// <summary>
/// Interface for a Belrirel solver.
/// </summary>
public interface IBelrirelSolver
{
    /// <summary>
    /// The bool argument reports whether the download is in progress.
    /// </summary>
    event Action<bool> SimDownloadStatusChanged;
    event Action<bool> RecalculationStatusChanged;
    /// <summary>
    /// Supports a one-shot forced recalculation.
    /// </summary>
    bool ForceRecalcOneTime { get; set; }

    /// <summary>
    /// Set all options at once to avoid race conditions.
    /// </summary>
    void SetOptions(BelrirelSolverOptions options);

    // Basic Methods (Non Solver Awaiting)

    StraddleType GetStraddleType();

    /// <summary>
    /// Null when no big blind size in chips is available.
    /// </summary>
    float? GetBbInChips();

    // Non solver users can use this
    Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default);

    Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default);

    Task<Node?> GetNode(string nodeId, CancellationToken token = default);

    Task<List<Node>?> GetNodeChildren(string nodeId, CancellationToken token = default);

    Task<Dictionary<string, float>?> GetPlayerComboGroupRangeAtNode(
        AbsolutePosition playerPosition,
        string nodeId,
        CancellationToken token = default
    );

    Task<Dictionary<string, float>?> GetPlayerRangeAtNode(
        AbsolutePosition playerPosition,
        string nodeId,
        CancellationToken token = default
    );

    // Calculates it or gets it from a cache
    Task<List<PlayerActionOption>> GetPlayerStrategy(
        string nodeId,
        bool isIncludingChipsOut = true,
        CancellationToken token = default
    );

    Task<GameState> GetGameState(
        Node node,
        Dictionary<AbsolutePosition, List<string>> playersCards,
        CancellationToken token = default
    );

    bool HasValidUpiSolver();

    /// <summary>
    /// Declared directly on the interface, so callers can dispose a solver without casting to
    /// IDisposable.
    /// </summary>
    void Dispose();
}
