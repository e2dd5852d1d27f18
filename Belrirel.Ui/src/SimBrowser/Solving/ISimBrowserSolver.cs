using Belrirel.Core.Solving;
using Belrirel.Core.Solving.Interfaces;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser.Solving;

/// <summary>
/// What the sim browser reads a sim's tree through: the library's sims (<see cref="LibrarySimBrowserSolver"/>)
/// or a cloud solve laid over them (<see cref="FlopSolveSimBrowserSolver"/>).
/// </summary>
public interface ISimBrowserSolver : IBelrirelSolver, IDisposable
{
    event Action<bool>? SimDownloadStatusChanged;
    event Action<bool>? RecalculationStatusChanged;
    Progress<float> RecalcProgress { get; }
    bool ForceRecalcOneTime { get; set; }

    void SetOptions(BelrirelSolverOptions options);
    StraddleType GetStraddleType();
    (AbsolutePosition ip, AbsolutePosition oop)? GetIpOopPositions(string nodeId);
    float? GetBbInChips();
    bool HasValidUpiSolver();

    /// <summary>Whether the node's data is still being solved live.</summary>
    bool IsLive(string nodeId);

    Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default);
    Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default);
    Task<Node> GetNode(string nodeId, CancellationToken token = default);
    Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default);
    Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default);
    Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default);
    Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default);
    Task<GameState> GetGameState(Node node, Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default);
    Task<float?> GetPlayerEv(string nodeId, AbsolutePosition position, CancellationToken token);
    Task<Dictionary<string, float>> GetPlayerEquityAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default);
    Task<Dictionary<string, float>> GetPlayerEvPerCombo(string nodeId, AbsolutePosition position, CancellationToken token = default);

    /// <summary>The node's game state and how it was found; a node missing from the tree gives an empty state.</summary>
    Task<(GameState GameState, PlayLineFromNodeResult Status)?> GetNodeAsync(string nodeId, CancellationToken token = default);
    /// <summary>Whether the node can be shown now (not while its data is being recalculated).</summary>
    IsReadyCheck IsNodeReady(string nodeId);
    /// <summary>Whether the node's data is in memory; isRecalculating tells whether it is being worked on.</summary>
    Task<CalculationState> IsNodeCalculatedInMemoryAsync(string nodeId, out bool isRecalculating);
    /// <summary>Whether the node can be read without the internet.</summary>
    bool IsOfflineReady(string nodeId);
    /// <summary>Whether a solve's infoset is in its pack on disk.</summary>
    Task<bool> EnsureNodeCachedAsync(string parentPackPath, string infosetDir);
    /// <summary>The state an on-demand panel was paused at for this node; null when none was.</summary>
    GameState? GetPausedOnDemandState(string nodeId);
}
