using System.ComponentModel;
using Belrirel.Core.Solving;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser.Solving;

/// <summary>
/// The library's sims as the browser reads them: a <see cref="BelrirelSolver"/>, which loads them through the sim
/// manager and 014's solvers.
/// </summary>
public sealed class LibrarySimBrowserSolver : ISimBrowserSolver, Belrirel.Core.Solving.Interfaces.IBelrirelSolver
{
    private readonly BelrirelSolver _solver;
    private readonly Dictionary<AbsolutePosition, List<string>> _playersCards;

    /// <param name="playersCards">The seats' hole cards; a node's state shows them for the players still in the hand.</param>
    public LibrarySimBrowserSolver(BelrirelSolver solver, Dictionary<AbsolutePosition, List<string>>? playersCards = null)
    {
        _solver = solver;
        _playersCards = playersCards ?? [];
        _solver.DownloadingSimStatusChanged += OnDownloadingSimStatusChanged;
        _solver.PropertyChanged += OnSolverPropertyChanged;
    }

    public event Action<bool>? SimDownloadStatusChanged;
    public event Action<bool>? RecalculationStatusChanged;

    public Progress<float> RecalcProgress => _solver.RecalcProgress;

    public bool ForceRecalcOneTime
    {
        get => _solver.ForceRecalcOneTime;
        set => _solver.ForceRecalcOneTime = value;
    }

    public void SetOptions(BelrirelSolverOptions options) => _solver.SetOptions(options);

    public StraddleType GetStraddleType() => _solver.GetPokerSim().StraddleType;

    public (AbsolutePosition ip, AbsolutePosition oop)? GetIpOopPositions(string nodeId)
    {
        var pokerSim = _solver.GetPokerSim();
        return GetIpOopPositions(nodeId, pokerSim.TableSize, pokerSim.StraddleType);
    }

    /// <summary>
    /// The in-position and out-of-position players of a line that leaves two players; null for any other count.
    /// Postflop, the lower position acts first, except heads-up, where the big blind does.
    /// </summary>
    public static (AbsolutePosition ip, AbsolutePosition oop)? GetIpOopPositions(string nodeId, int tableSize, StraddleType straddleType)
    {
        var players = NodeId.GetActivePlayersAtNode(nodeId, tableSize, straddleType);
        if (players.Count != 2)
            return null;

        var oop = tableSize == 2 ? AbsolutePosition.BB : players.Min();
        var ip = players[0] == oop ? players[1] : players[0];
        return (ip, oop);
    }

    public float? GetBbInChips() => _solver.GetBbInChips();

    public bool HasValidUpiSolver() => _solver.HasValidUpiSolver();

    /// <summary>A library sim's nodes are stored; none is solved live.</summary>
    public bool IsLive(string nodeId) => false;

    public Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default) =>
        _solver.GetAllNodeIds(nodeId, token);

    public Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default) =>
        _solver.GetAllPostflopNodes(nodeId, token);

    public Task<Node> GetNode(string nodeId, CancellationToken token = default) => _solver.GetNode(nodeId, token);

    public async Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default) =>
        await _solver.GetNodeChildren(nodeId, token) ?? [];

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default) =>
        await _solver.GetPlayerComboGroupRangeAtNode(playerPosition, nodeId, token) ?? [];

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default) =>
        await _solver.GetPlayerRangeAtNode(playerPosition, nodeId, token) ?? [];

    public Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default) =>
        _solver.GetPlayerStrategy(nodeId, isIncludingChipsOut, token);

    public Task<GameState> GetGameState(Node node, Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default) =>
        _solver.GetGameState(node, playersCards, token);

    public Task<float?> GetPlayerEv(string nodeId, AbsolutePosition position, CancellationToken token) =>
        _solver.GetPlayerEv(nodeId, position, token);

    public async Task<Dictionary<string, float>> GetPlayerEquityAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default) =>
        await _solver.GetPlayerEquityAtNode(playerPosition, nodeId, token) ?? [];

    public Task<Dictionary<string, float>> GetPlayerEvPerCombo(string nodeId, AbsolutePosition position, CancellationToken token = default) =>
        _solver.GetPlayerEvPerCombo(nodeId, position, token);

    public async Task<(GameState GameState, PlayLineFromNodeResult Status)?> GetNodeAsync(string nodeId, CancellationToken token = default)
    {
        Node node;
        try
        {
            node = await GetNode(nodeId, token);
        }
        // A load the server refused (a plan's limit, a missing file) reaches the caller; any other
        // failure reads as a node the sim doesn't hold.
        catch (Exception e) when (e is not OperationCanceledException and not SolverLoadException)
        {
            return (GameState.Empty, PlayLineFromNodeResult.NodeNotFound);
        }
        return (await GetGameState(node, _playersCards, token), PlayLineFromNodeResult.Found);
    }

    public IsReadyCheck IsNodeReady(string nodeId) => _solver.IsRecalculating ? IsReadyCheck.NotReady : IsReadyCheck.Ready;

    public Task<CalculationState> IsNodeCalculatedInMemoryAsync(string nodeId, out bool isRecalculating)
    {
        isRecalculating = _solver.IsRecalculating;
        return Task.FromResult(isRecalculating ? CalculationState.NotCalculated : CalculationState.Calculated);
    }

    /// <summary>A library sim, once loaded, is read from disk.</summary>
    public bool IsOfflineReady(string nodeId) => true;

    public Task<bool> EnsureNodeCachedAsync(string parentPackPath, string infosetDir) =>
        Task.FromResult(Directory.Exists(Path.Combine(parentPackPath, infosetDir)));

    /// <summary>A library sim has no on-demand panels of its own to pause.</summary>
    public GameState? GetPausedOnDemandState(string nodeId) => null;

    public void Dispose()
    {
        _solver.DownloadingSimStatusChanged -= OnDownloadingSimStatusChanged;
        _solver.PropertyChanged -= OnSolverPropertyChanged;
        _solver.Dispose();
    }

    private void OnDownloadingSimStatusChanged(bool isDownloading) => SimDownloadStatusChanged?.Invoke(isDownloading);

    private void OnSolverPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BelrirelSolver.IsRecalculating))
            RecalculationStatusChanged?.Invoke(_solver.IsRecalculating);
    }
}
