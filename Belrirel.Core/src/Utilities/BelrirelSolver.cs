using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Belrirel.Core.Models;
using Belrirel.Core.Models.Drill;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Solvers;
using Serilog;

namespace Belrirel.Core.Utilities;

public class BelrirelSolver : INotifyPropertyChanged
{
    private readonly ILogger _logger = Log.ForContext<BelrirelSolver>();
    private SolverState _state;
    private bool _isRecalculating;

    /// <summary>
    /// True when the solver is actively recalculating
    /// </summary>
    public bool IsRecalculating
    {
        get => _isRecalculating;
        private set
        {
            if (_isRecalculating == value) return;
            _isRecalculating = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public SimFile? SimFile => _state.CurrentSolver?.SimFile;

    public readonly Progress<float> RecalcProgress = new();

    private bool _forceRecalcOneTime;

    public bool ForceRecalcOneTime
    {
        get => _forceRecalcOneTime;
        set
        {
            if (_forceRecalcOneTime == value) return;
            _forceRecalcOneTime = value;
            OnPropertyChanged();
        }
    }

    private readonly SemaphoreSlim _gameStateLock = new(1, 1);

    public BelrirelSolver(SimPack simPack, BelrirelSolverOptions options, SimManagerFactory simManagerFactory)
    {
        _state = new SolverState(simPack, simManagerFactory, options);
    }
    
    public void SetOptions(BelrirelSolverOptions options)
    {
        _state.SetOptions(options);
    }

    public float? GetBbInchips() => _state.CurrentSolver?.SimFile?.BigBlindInChips;

    public float PreflopSbInChips => _state.PreflopSbInChips;

    public float PreflopBbInChips => _state.PreflopBbInChips;

    public float Ante => _state.Ante;

    public async Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);

        if (_state.IsPreflopSolver)
            return await solver.GetAllNodeIds(Street.Preflop, token);

        var nodeIds = new List<string>();

        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);

        await GetPostflopNodeIds(solver, internalNodeId, nodeIds, baseNodeId, token);
        for (var i = 0; i < nodeIds.Count; i++)
            nodeIds[i] = _state.SuitMask.ToPublicNodeId(nodeIds[i]);
        return nodeIds;
    }

    private async Task GetPostflopNodeIds(IUniversalSolver solver,
        string nodeId, List<string> nodeIds,
        string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token);
        nodeIds.Add((baseNodeId + ":" + node.Id.Replace("r:0",""))
            .Replace("::", ":").Trim(':'));
        if (node.Type == NodeType.Terminal || node.Type == NodeType.Chance)
            return;
        var children = await solver.GetNodeChildren(node.Id, token);
        foreach (var child in children)
        {
            await GetPostflopNodeIds(solver,
                child.Id, nodeIds,
                baseNodeId, token);
        }
    }

    public async Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);

        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);
        var nodes = new List<Node>();
        await GetAllPostflopNodesRecursive(solver, internalNodeId, nodes, baseNodeId, token);
        nodes.ForEach(n => { n.Board = _state.SuitMask.ToPublicCards(n.Board).GetCardsFromString(); n.Id = _state.SuitMask.ToPublicNodeId(n.Id); });
        return nodes;
    }

    private async Task GetAllPostflopNodesRecursive(IUniversalSolver solver,
        string nodeId, List<Node> nodes,
        string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token);
        var oldId = node.Id;
        node.Id = (baseNodeId + ":" + node.Id.Replace("r:0",""))
            .Replace("::", ":").Trim(':');
        nodes.Add(node);
        if (node.Type == NodeType.Terminal || node.Type == NodeType.Chance)
            return;
        var children = await solver.GetNodeChildren(oldId, token);
        foreach (var child in children)
        {
            await GetAllPostflopNodesRecursive(solver,
                child.Id, nodes,
                baseNodeId, token);
        }
    }

    public async Task<Node> GetNode(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var node = await solver.GetNode(internalNodeId, token);
        node.Id = nodeId;
        var publicCards = _state.SuitMask.ToPublicCards(node.Board);
        node.Board = publicCards.GetCardsFromString();
        return node;
    }

    private string AddBaseNodeIdToNodeId(string baseNodeId, string nodeId)
    {
        return (baseNodeId + ":" + nodeId.Replace("r:0","")).Replace("::", ":").Trim(':');
    }
    

    public async Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        if (solver is HrcUSolver or PreflopTreeSolver)
        {
            var node = await solver.GetNode(internalNodeId, token);
            
            if (node.Type == NodeType.Chance)
            {
                var posts = new List<Node>();
                var boards =
                    SimManager.GetAvailableBoards(_state.SimPack.PostflopSimInfos.First(s => s.PreflopLine == internalNodeId));
                foreach (var (board, _) in boards)
                {
                    posts.Add(new Node
                    {
                        Id = nodeId + ":" + board,
                        Board = board.GetCardsFromString()
                    });
                }
                return posts;
            }
        }
        
        var children = await solver.GetNodeChildren(internalNodeId, token);
        children.ForEach(c =>
        {
            c.Board = _state.SuitMask.ToPublicCards(c.Board).GetCardsFromString();
            c.Id = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), c.Id);
            c.Id = _state.SuitMask.ToPublicNodeId(c.Id);
        });
        return children;
    }

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        return await solver.GetPlayerComboGroupRangeAtNode(playerPosition, internalNodeId, token);
    }

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition,
        string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var playerRange = await solver.GetPlayerRangeAtNode(playerPosition, internalNodeId, token);
        return TransformPlayerRange(playerRange);
    }

    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var solverStrategy = await solver.GetPlayerStrategy(internalNodeId, isIncludingChipsOut, token);
        foreach (var pao in solverStrategy)
        {
            pao.ComboEvs = TransformPlayerRange(pao.ComboEvs);
            pao.ComboFrequencies = TransformPlayerRange(pao.ComboFrequencies);
        }
        return solverStrategy;
    }

    private Dictionary<string, float> TransformPlayerRange(
        Dictionary<string, float> playerRange)
    {
        if (_state.SuitMask.IsMaskNotNeeded)
            return playerRange;

        var internalPr = new Dictionary<string, float>();
        foreach (var (itemKey, itemValue) in playerRange)
        {
            var publicCards = _state.SuitMask.ToPublicCards(itemKey);
            if (!PokerHelper.HandOrder.Contains(publicCards))
                publicCards = string.Join("", publicCards.SortCards());
            internalPr[publicCards] = itemValue;
        }
        return internalPr;
    }

    public SimPack GetSimPack()
    {
        return _state.SimPack;
    }

    public async Task<GameState> GetGameState(Node node, 
        Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default)
    {
        await _gameStateLock.WaitAsync(token);
        try
        {
#if DEBUG
            var stopWatch = Stopwatch.GetTimestamp();
#endif
            var solver = await _state.GetSolver(node.Id, token);
            var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(node.Id);
            var tableSize = _state.SimPack.TableSize;
            var straddleType = StraddleType.Normal;
            if (_state.CurrentSolver is HrcUSolver hrcUSolver)
                straddleType = hrcUSolver.GetStraddleType();

            var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);

            var players = new List<GamePlayer>();

            var ante = 0f;
            if (node.Street <= Street.Preflop)
            {
                ante = _state.SimPack?.PreflopSimInfo?.Ante ?? 0f;
            }

            foreach (var pos in positions)
            {
                var comboRange = new Dictionary<string, float>();
                var comboGroupRange = new Dictionary<string, float>();
                var strategy = new List<PlayerActionOption>();
                if (node.PlayersChipsOut.ContainsKey(pos))
                {
                    comboRange = await solver.GetPlayerRangeAtNode(pos, internalNodeId, token);
                    comboRange = TransformPlayerRange(comboRange);
                    comboGroupRange = await solver.GetPlayerComboGroupRangeAtNode(pos, internalNodeId, token);
                    if (node.ActingPlayerPosition == pos)
                    {
                        strategy = await solver.GetPlayerStrategy(internalNodeId, true, token);
                        foreach (var action in strategy)
                        {
                            action.NodeId = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), action.NodeId);
                            action.NodeId = _state.SuitMask.ToPublicNodeId(action.NodeId);
                            action.ComboEvs = TransformPlayerRange(action.ComboEvs);
                            action.ComboFrequencies = TransformPlayerRange(action.ComboFrequencies);
                        }
                    }
                }

                var holeCards = NodeId.GetActivePlayersAtNode(node.Id, tableSize, GetStraddleType()).Contains(pos) ? playersCards.GetValueOrDefault(pos) ?? [] : new List<string>();
                players.Add(new GamePlayer(pos.ToString(), pos, comboRange, comboGroupRange, strategy,
                    node.PlayerStacks[pos],
                    node.PlayersChipsOut.GetValueOrDefault(pos, 0) - ante,
                    pos == AbsolutePosition.BB
                    || (!positions.Contains(AbsolutePosition.BB) && pos == AbsolutePosition.SB),
                    node.ActingPlayerPosition == pos, holeCards
                    ));
            }

            var lastNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
            AbsolutePosition? lastActingPosition = null;
            PlayerAction? lastAction = null;
            if (lastNodeId != "r")
            {
                var lastNode = await solver.GetNode(lastNodeId, token);
                lastActingPosition = lastNode.ActingPlayerPosition;
                if (lastNode.Type == NodeType.Player)
                {
                    var poo = (await solver.GetPlayerStrategy(lastNodeId, true, token))
                        .First(s => s.NodeId == internalNodeId);
                    lastAction = poo.PlayerAction ;
                }
            }

            var any = new GameState(node.Id, players, 
                node.Board, node.MainPot, node.TotalPot,
                node.ActingPlayerPosition, node.Type , lastActingPosition, lastAction, solver.SimFile.BigBlindInChips);
#if DEBUG
            _logger.Debug($"GetGameState took {Stopwatch.GetElapsedTime(stopWatch).Milliseconds} ms");
#endif
            return any;
        }
        finally
        {
            _gameStateLock.Release();
        }
    }

    public bool HasValidUpiSolver()
    {
        var isValidPioExe = false;
        if (!string.IsNullOrWhiteSpace(_state.SolverOptions.PioSolverExePath))
        {
            isValidPioExe = UpiSolver.IsValidUpiSolverExePath(_state.SolverOptions.PioSolverExePath);
        }else if (!string.IsNullOrWhiteSpace(_state.SolverOptions.JesolverExePath))
            isValidPioExe = UpiSolver.IsValidUpiSolverExePath(_state.SolverOptions.JesolverExePath);

        return isValidPioExe;
    }

    public static double CalcRngAccuracy(
        List<float> strategy, 
        int chosenActionIndex,
        int rngNumber,
        DrillRngMode rngMode)
    {
        // Validate inputs
        if (strategy == null || strategy.Count == 0)
            throw new ArgumentException("Strategy list cannot be null or empty.");
        if (chosenActionIndex < 0 || chosenActionIndex >= strategy.Count)
            throw new ArgumentException("Chosen action index is out of range.");
        if (rngNumber < 0 || rngNumber > 100)
            throw new ArgumentException("RNG number must be between 0 and 100 (inclusive).");

        // Convert floats to decimals for precision
        var probabilities = strategy.Select(x => (decimal)x).ToList();
        if (probabilities.Any(p => p < 0))
            throw new ArgumentException("Strategy probabilities must be non-negative.");

        // Normalize probabilities to ensure they sum to 1
        decimal strategySum = probabilities.Sum();
        if (strategySum <= 0)
            throw new ArgumentException("Strategy probabilities must sum to a positive value.");
        var normalizedProbs = probabilities.Select(p => p / strategySum).ToList();

        // Scale rngNumber (0–100) to a decimal between 0 and 1
        decimal rngValue = (decimal)rngNumber / 100;
        rngValue = Math.Max(0, Math.Min(1, rngValue)); // Clamp to [0, 1]
        
        if (rngMode == DrillRngMode.Fold)
        {
            rngValue = 1 - rngValue;
        }

        // Check probability threshold
        const decimal myEpsilon = 1e-9m;
        
        if (normalizedProbs[chosenActionIndex] < myEpsilon)
            return 0.0;

        // Calculate cumulative probabilities and find interval for chosenActionIndex
        decimal cumulativeProb = 0m;

        for (int i = 0; i < normalizedProbs.Count; i++)
        {
            decimal newCumulativeProb = cumulativeProb + normalizedProbs[i];

            if (i == chosenActionIndex)
            {
                // Check if rngValue is within the interval
                if (rngValue >= cumulativeProb - myEpsilon && rngValue < newCumulativeProb + myEpsilon)
                {
                    return 1.0; // Perfect match
                }

                // Calculate distance to the interval
                decimal distance = 0m;
                if (rngValue < cumulativeProb)
                {
                    distance = cumulativeProb - rngValue;
                }
                else if (rngValue > newCumulativeProb)
                {
                    distance = rngValue - newCumulativeProb;
                }

                // Compute error score: higher distance yields lower score
                decimal errorScore = 0.1m - distance;
                return (double)Math.Max(0m, errorScore);
            }

            cumulativeProb = newCumulativeProb;
        }

        // Fallback (should not reach here due to prior checks)
        throw new InvalidOperationException("Unexpected error in scoring calculation.");
    }

    public void Dispose()
    {
        _state.Dispose();
    }

    public StraddleType GetStraddleType()
    {
        return _state.StraddleType;
    }

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
