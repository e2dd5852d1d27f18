/*
 * Wraps a SolverState and exposes node, range, strategy, EV and equity queries keyed by public
 * node ids. Most queries follow one path: resolve the solver for the id with _state.GetSolver,
 * convert the id to its internal form, call the solver, then map boards, ids and combo keys back
 * through the suit mask. Postflop ids returned by the solver are prefixed with the internal base
 * node id before being made public, so they read as continuations of the preflop line.
 * GetGameState builds a per-position snapshot under a single-entry lock. Static helpers score how
 * well a chosen action fits an RNG roll.
 */
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver.Solvers;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Sims.Interfaces;
using Serilog;
using System.ComponentModel;
using System.Diagnostics;
using Belrirel.Core.Shared;

namespace Belrirel.Core.Solving;

public class BelrirelSolver : INotifyPropertyChanged, IDisposable
{
    private readonly ILogger _logger;
    private readonly SolverState _state;
    private bool _isRecalculating;
    /// <summary>
    /// Allows one GetGameState call at a time; it is released in a finally block, so a call that
    /// fails after acquiring it does not block later callers.
    /// </summary>
    private readonly SemaphoreSlim _gameStateLock = new SemaphoreSlim(1, 1);



    /// <summary>
    /// Set form of PokerHelper.HandOrder for fast membership tests; a suit-mapped combo that is not
    /// in it gets its cards re-sorted, so keys stay in the canonical order.
    /// </summary>
    private static readonly HashSet<string> HandOrderLookup = PokerHelper.HandOrder.ToHashSet();
 

    public BelrirelSolver(PokerSim pokerSim, BelrirelSolverOptions options, ISimManagerFactory simManagerFactory)
    {
        _logger = Log.Logger.ForContext<BelrirelSolver>();
        // SolverState owns the sim, sim manager, options and current solver; every query below
        // reads through it.
        _state = new SolverState(pokerSim, simManagerFactory, options, _logger);

        // Forward sim manager events to higher-level consumers.
        _state.SimManager.DownloadingSimStatusChanged += OnDownloadingSimStatusChanged;
    }

    private void OnDownloadingSimStatusChanged(bool obj)
    {
        // Re-raises the sim manager's download status to this class's own subscribers, so
        // consumers never attach to the sim manager directly.
        DownloadingSimStatusChanged?.Invoke(obj);
    }

    public event Action<bool>? DownloadingSimStatusChanged;
    public Progress<float> RecalcProgress => _state.RecalcProgress;

    public bool IsRecalculating
    {
        get => _isRecalculating;
        private set
        {
            // Skipping equal values means PropertyChanged fires only on a real change.
            if (_isRecalculating == value) return;
            _isRecalculating = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRecalculating)));
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged;

    public Poker.Solvers.UniversalSolver.SolverLoadInfo? SimFile => _state.CurrentSolver?.LoadInfo;

    public bool ForceRecalcOneTime
    {
        get => _state.ForceRecalcOneTime;
        set { _state.ForceRecalcOneTime = value; }
    }

    public void SetOptions(BelrirelSolverOptions options) => _state.SetOptions(options);
    /// <summary>
    /// Null when no solver is loaded yet or the solver has no load info.
    /// </summary>
    public float? GetBbInChips() => _state.CurrentSolver?.LoadInfo?.BigBlindInChips;

    public float PreflopSbInChips => _state.PreflopSbInChips;
    public float PreflopBbInChips => _state.PreflopBbInChips;
    public float PostflopBbInChips => _state.PostflopBbInChips;
    public float Ante => _state.Ante;


    /// <summary>
    /// Preflop solvers return their node list directly; postflop trees are walked from the given
    /// node and every id is rebased and made public.
    /// </summary>
    public async Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);

        // Delegate to the appropriate solver's implementation
        if (_state.IsPreflopSolver)
        {
            // For preflop, just get all preflop nodes directly
            return await solver.GetAllNodeIds(Street.Preflop, token: token).ConfigureAwait(false);
        }
        else
        {
            // For postflop, need to walk tree and combine with preflop line
            var nodeIds = new List<string>();
            var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
            // The base id is taken from the public base node id and converted to the internal suit
            // form so it can be joined with the solver's internal ids before the final conversion.
            var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);

            await GetPostflopNodeIds(solver, internalNodeId, nodeIds, baseNodeId, token).ConfigureAwait(false);
            // Converts in place after the walk, so the recursive helper only deals with internal
            // ids.
            for (var i = 0; i < nodeIds.Count; i++)
                nodeIds[i] = _state.SuitMask.ToPublicNodeId(nodeIds[i]);

            return nodeIds;
        }
    }

    private async Task GetPostflopNodeIds(IUniversalSolver solver, string nodeId, List<string> nodeIds, string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token).ConfigureAwait(false);
        // Example: base "r:0:a:b" and node id "r:0:c" give "r:0:a:b::c", then "r:0:a:b:c"; a root
        // id of "r:0" becomes empty and the trailing ':' is trimmed, leaving the base id itself.
        nodeIds.Add((baseNodeId + ":" + node.Id.Replace("r:0", "")).Replace("::", ":").Trim(':'));
        // Terminal and chance nodes end the recursion, so the walk never goes past the next chance
        // node.
        if (node.Type == Poker.Solvers.UniversalSolver.NodeType.Terminal || node.Type == Poker.Solvers.UniversalSolver.NodeType.Chance)
            return;

        var children = await solver.GetNodeChildren(node.Id, token).ConfigureAwait(false);
        foreach (var child in children)
        {
            await GetPostflopNodeIds(solver, child.Id, nodeIds, baseNodeId, token).ConfigureAwait(false);
        }
    }

    public async Task<List<Poker.Solvers.UniversalSolver.Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);

        var nodes = new List<Poker.Solvers.UniversalSolver.Node>();
        // The walk fills one shared list in depth-first order: each node comes before its
        // children.
        await GetAllPostflopNodesRecursive(solver, internalNodeId, nodes, baseNodeId, token).ConfigureAwait(false);
        nodes.ForEach(n =>
        {
            // Board and id are mapped to public form only after the whole walk, because the
            // recursion needs the internal ids to look up children.
            n.Board = PokerHelper.GetCardsFromString(_state.SuitMask.ToPublicCards(n.Board));
            n.Id = _state.SuitMask.ToPublicNodeId(n.Id);
        });
        return nodes;
    }

    private async Task GetAllPostflopNodesRecursive(IUniversalSolver solver, string nodeId, List<Poker.Solvers.UniversalSolver.Node> nodes, string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token).ConfigureAwait(false);
        // The solver's own id is kept because node.Id is overwritten with the rebased form, while
        // the child lookup needs the original.
        var originalNodeId = node.Id;
        node.Id = (baseNodeId + ":" + node.Id.Replace("r:0", "")).Replace("::", ":").Trim(':');
        nodes.Add(node);

        if (node.Type == Poker.Solvers.UniversalSolver.NodeType.Terminal || node.Type == Poker.Solvers.UniversalSolver.NodeType.Chance)
            return;

        var children = await solver.GetNodeChildren(originalNodeId, token).ConfigureAwait(false);
        foreach (var child in children)
        {
            await GetAllPostflopNodesRecursive(solver, child.Id, nodes, baseNodeId, token).ConfigureAwait(false);
        }
    }

    public async Task<Poker.Solvers.UniversalSolver.Node> GetNode(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);

        // Delegate conversion and lookup to the appropriate solver
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var node = await solver.GetNode(internalNodeId, token).ConfigureAwait(false);
        // The caller's public id is put back as is, so the id needs no reverse mapping.
        node.Id = nodeId;

        var boardString = _state.SuitMask.ToPublicCards(node.Board);
        node.Board = PokerHelper.GetCardsFromString(boardString);

        return node;
    }

    /// <summary>
    /// Same joining rule as the recursive walks: strips "r:0" from the child id, joins with ':',
    /// collapses a doubled ':' and trims the ends.
    /// </summary>
    private string AddBaseNodeIdToNodeId(string baseNodeId, string nodeId)
        => (baseNodeId + ":" + nodeId.Replace("r:0", "")).Replace("::", ":").Trim(':');


    public async Task<List<Poker.Solvers.UniversalSolver.Node>> GetNodeChildren(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // Handle preflop chance nodes: expand to available flops
        if ((solver is LucPreflopSolver || solver is PreflopTreeSolver) && (await solver.GetNode(internalNodeId, token).ConfigureAwait(false)).Type == Poker.Solvers.UniversalSolver.NodeType.Chance)
        {
            var chanceNodes = new List<Poker.Solvers.UniversalSolver.Node>();
            // First throws if no postflop sim is registered for this preflop line.
            var simInfo = _state.PokerSim.PostflopSimInfos.First(s => s.PreflopLine == internalNodeId);
            var availableFlops = _state.SimManager.GetAvailableFlops(simInfo);
            foreach (var (flop, _) in availableFlops)
                chanceNodes.Add(new Poker.Solvers.UniversalSolver.Node
                {
                    Id = nodeId + ":" + flop,
                    Board = PokerHelper.GetCardsFromString(flop)
                });
            return chanceNodes;
        }

        // Standard node children handling

        var children = await solver.GetNodeChildren(internalNodeId, token).ConfigureAwait(false);
        children.ForEach(c =>        {
            
            c.Board = PokerHelper.GetCardsFromString(_state.SuitMask.ToPublicCards( c.Board)); 
            // The order matters: the internal base id is prefixed first and the whole joined id is
            // converted to public form afterwards.
            c.Id = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), c.Id);
            c.Id = _state.SuitMask.ToPublicNodeId( c.Id);
        });
        return children;
    }

    public async Task<Dictionary<string, float>?> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // Unlike GetPlayerRangeAtNode, the combo group keys are returned as the solver gives them,
        // without suit-mask mapping.
        return await solver.GetPlayerComboGroupRangeAtNode(playerPosition, internalNodeId, token).ConfigureAwait(false);
    }

    public async Task<Dictionary<string, float>?> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var range = await solver.GetPlayerRangeAtNode(playerPosition, internalNodeId, token).ConfigureAwait(false);
        return TransformPlayerRange(range);
    }

  
 
    public async Task<List<Poker.Solvers.UniversalSolver.PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // Delegate to the solver - all solver-specific logic is now in the solver
        var options = await solver.GetPlayerStrategy(internalNodeId, isIncludingChipsOut, token).ConfigureAwait(false);

        // Apply suit masking and format node IDs in a single pass
        foreach (var option in options)
        {
            option.ComboEvs = TransformPlayerRange(option.ComboEvs);
            option.ComboFrequencies = TransformPlayerRange(option.ComboFrequencies);
            // Only the last segment of the solver's option id is kept and appended to the caller's
            // public id, e.g. caller "x:y" and option "r:0:c:b5" become "x:y:b5".
            var endString = option.NodeId.Split(':').Last();
            option.NodeId = nodeId + ":" + endString;
        }

        return options;
    }

    public async Task<float?> GetPlayerEv(string nodeId, AbsolutePosition position, CancellationToken token)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);

        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        
        // Delegate EV calculation to the solver
        return await solver.CalcPlayerEv(position, internalNodeId, true, token);
    }

    public async Task<Dictionary<string, float>> GetPlayerEvPerCombo(string nodeId, AbsolutePosition position, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);

        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // Delegate EV per combo calculation to the solver
        var perComboEvs = await solver.CalcEv(internalNodeId, position, true, token).ConfigureAwait(false);

        // A null result from the solver becomes an empty dictionary; otherwise a copy is mapped so
        // the solver's own dictionary is not handed out.
        return perComboEvs is null
            ? new Dictionary<string, float>()
            : TransformPlayerRange(new Dictionary<string, float>(perComboEvs));
    }

    /// <summary>
    /// Returns the same dictionary instance when no mask is needed, otherwise a new one. If two
    /// combos map to the same public key, the later one overwrites the earlier.
    /// </summary>
    private Dictionary<string, float> TransformPlayerRange(Dictionary<string, float> playerRange)
    {
        if (_state.SuitMask.IsMaskNotNeeded)
            return playerRange;

        var adjustedRange = new Dictionary<string, float>(playerRange.Count);

        foreach (var (combo, value) in playerRange)
        {
            string transformedCombo = _state.SuitMask.ToPublicCards(combo);

            // Sort non-standard hole cards
            if (!HandOrderLookup.Contains(transformedCombo))
                transformedCombo = string.Join("", PokerHelper.SortCards(transformedCombo));

            adjustedRange[transformedCombo] = value;
        }

        return adjustedRange;
    }

    public async Task<Dictionary<string, float>?> GetPlayerEquityAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);


        // Determine hero and villain positions
        var activePlayers = Poker.Solvers.UniversalSolver.NodeId.GetActivePlayersAtNode(nodeId, _state.PokerSim.TableSize, _state.PokerSim.StraddleType);
        // Equity is computed only heads-up; any other number of active players yields an empty
        // dictionary.
        if (activePlayers.Count != 2)
            return new Dictionary<string, float>();

        // If playerPosition is not one of the two active players, the villain is simply
        // activePlayers[0].
        var villainPosition = activePlayers[0] == playerPosition
            ? activePlayers[1]
            : activePlayers[0];

        // Get both players' ranges
        var heroRange = await solver.GetPlayerRangeAtNode(playerPosition, internalNodeId, token).ConfigureAwait(false);
        var villainRange = await solver.GetPlayerRangeAtNode(villainPosition, internalNodeId, token).ConfigureAwait(false);

        // Parse board cards
        var cardStrings = Poker.Solvers.UniversalSolver.NodeId.GetBoardCards(nodeId);
        // Board cards come from the public id and are converted to internal suits so they match
        // the solver's internal range keys.
        var boardCards = PokerHelper.GetCardsFromString(_state.SuitMask.ToInternalCards(cardStrings));


        // Calculate equity
        var equity = EquityCalculator.CalculatePerComboEquity(heroRange, villainRange, boardCards, token);

        // Transform to public representation with sorted combos
        var result = new Dictionary<string, float>(equity.Count);
        foreach (var (combo, value) in equity)
        {
            // Keys are mapped to public suits only when a mask is needed, then re-sorted if they
            // are not in the canonical hand order.
            var ev = _state.SuitMask.IsMaskNotNeeded ? combo : _state.SuitMask.ToPublicCards(combo);
            if (!HandOrderLookup.Contains(ev))
                ev = string.Join("", PokerHelper.SortCards(ev));

            result[ev] = value;
        }

        return result;
    }



    public PokerSim GetPokerSim() => _state.PokerSim;
    public async Task<Poker.Solvers.UniversalSolver.GameState> GetGameState(Poker.Solvers.UniversalSolver.Node node, Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default)
    {
        // Serialize access to the entire GetGameState call
        await _gameStateLock.WaitAsync(token).ConfigureAwait(false);
        try
        {
            var startTime = Stopwatch.GetTimestamp();

            var solver = await _state.GetSolver(node.Id, token).ConfigureAwait(false);
            var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(node.Id);
            var tableSize = _state.PokerSim.TableSize;
            var straddleType = _state.PokerSim.StraddleType;
            var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
            var players = new List<Poker.Solvers.UniversalSolver.GamePlayer>();

            var ante = 0f;
            // Ante only counts at preflop or earlier streets; later streets leave it at zero, so
            // chipsInPot there equals the chips out.
            if (node.Street <= Street.Preflop)
                ante = _state.PokerSim?.PreflopSimInfo?.Ante ?? 0;

            foreach (var pos in positions)
            {
                var comboRange = new Dictionary<string, float>();
                var comboGroupRange = new Dictionary<string, float>();
                var strategy = new List<Poker.Solvers.UniversalSolver.PlayerActionOption>();

                // Positions missing from PlayersChipsOut keep empty ranges and an empty strategy.
                if (node.PlayersChipsOut.ContainsKey(pos))
                {
                    comboRange = await solver.GetPlayerRangeAtNode(pos, internalNodeId, token).ConfigureAwait(false);
                    comboRange = TransformPlayerRange(comboRange);

                    comboGroupRange = await solver.GetPlayerComboGroupRangeAtNode(pos, internalNodeId, token).ConfigureAwait(false);

                    // Strategy is only fetched for the acting player
                    if (node.ActingPlayerPosition == pos)
                        strategy = await solver.GetPlayerStrategy(internalNodeId, true, token).ConfigureAwait(false);

                    // Process strategy if it exists
                    foreach (var s in strategy)
                    {
                        // Strategy option ids are rebased onto the internal base id and then made
                        // public, the same two steps used in GetNodeChildren.
                        s.NodeId = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), s.NodeId);
                        s.NodeId = _state.SuitMask.ToPublicNodeId(s.NodeId);
                        s.ComboEvs = TransformPlayerRange( s.ComboEvs);
                        s.ComboFrequencies = TransformPlayerRange( s.ComboFrequencies);
                    }
                }

                var activePositions = Poker.Solvers.UniversalSolver.NodeId.GetActivePlayersAtNode(node.Id, tableSize, straddleType);
                // Hole cards are attached only for positions still active at this node; an active
                // position with no entry gets an empty list.
                var playerCards = !activePositions.Contains(pos) ? new List<string>() : (playersCards.GetValueOrDefault(pos) ?? new List<string>());
                // Chips out minus the ante; a position with no chips-out entry starts from zero.
                var chipsInPot = node.PlayersChipsOut.GetValueOrDefault(pos, 0f) - ante;
                players.Add(new Poker.Solvers.UniversalSolver.GamePlayer(
                    pos.ToString(),
                    pos,
                    comboRange,
                    comboGroupRange,
                    strategy,
                    node.PlayerStacks[pos],
                    chipsInPot,
                    (pos == AbsolutePosition.BB && !positions.Contains(AbsolutePosition.SB))
                    || pos == AbsolutePosition.SB,
                    node.ActingPlayerPosition == pos,
                    playerCards
                ));
            }

            // The parent id is everything before the last ':'; an id without ':' makes Substring
            // throw.
            var lastNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
            AbsolutePosition? lastActingPosition = null;
            PlayerAction? lastAction = null;
            // "r" is treated as the root, so a node directly under it reports no previous actor or
            // action.
            if (lastNodeId != "r")
            {
                var lastNode = await solver.GetNode(lastNodeId, token).ConfigureAwait(false);
                lastActingPosition = lastNode.ActingPlayerPosition;
                // The previous action is read only when the parent is a decision node; otherwise
                // lastAction stays null.
                if (lastNode.Type == Poker.Solvers.UniversalSolver.NodeType.Decision)
                {
                    var options = await solver.GetPlayerStrategy(lastNodeId, true, token).ConfigureAwait(false);
                    // First throws if none of the parent's options leads to the current internal
                    // id.
                    var option = options.First(s => s.NodeId == internalNodeId);
                    lastAction = option.PlayerAction;
                }
            }

            var mainPot = node.MainPot;
            var totalPot = node.TotalPot;
            var gameState = new Poker.Solvers.UniversalSolver.GameState(
                node.Id,
                players,
                node.Board,
                mainPot,
                totalPot,
                node.ActingPlayerPosition,
                node.Type,
                lastActingPosition,
                lastAction,
                solver.LoadInfo!.BigBlindInChips
            );
            var _ = Stopwatch.GetElapsedTime(startTime).Milliseconds;
            return gameState;
        }
        finally
        {
            _gameStateLock.Release();
        }
    }


    /// <summary>
    /// The Pio path takes precedence; the Jesolver path is checked only when the Pio path is blank,
    /// and both blank gives false.
    /// </summary>
    public bool HasValidUpiSolver()
    {
        var isValid = false;
        if (!string.IsNullOrWhiteSpace(_state.SolverOptions.PioSolverExePath))
        {
            isValid = UpiSolver.IsValidUpiSolverExePath(_state.SolverOptions.PioSolverExePath);
        }
        else if (!string.IsNullOrWhiteSpace(_state.SolverOptions.JesolverExePath))
        {
            isValid = UpiSolver.IsValidUpiSolverExePath(_state.SolverOptions.JesolverExePath);
        }
        return isValid;
    }

    /// <summary>
    /// Returns 1.0 when the roll lands inside the chosen action's slice of the cumulative strategy,
    /// otherwise 1 minus the distance to the nearest edge. Example: strategy [0.3, 0.7], index 1,
    /// rng 20: the slice is 0.3 to 1.0, distance 0.1, result 0.9. With LowerIsAggressive the list
    /// is reversed to [0.7, 0.3], the index becomes 0, the slice is 0 to 0.7, and the result is
    /// 1.0.
    /// </summary>
    public static double CalcRngAccuracy(List<float> strategy, int chosenActionIndex, int rngNumber, RngMode rngMode, decimal zeroFrequencyThreshold = 0.005m)
    {
        if (strategy == null || strategy.Count == 0)
            throw new ArgumentException("Strategy list cannot be null or empty", nameof(strategy));

        if (chosenActionIndex < 0 || chosenActionIndex >= strategy.Count)
            throw new ArgumentOutOfRangeException(nameof(chosenActionIndex),
                $"Chosen action index {chosenActionIndex} is out of range [0, {strategy.Count - 1}]");

        if (rngNumber < 0 || rngNumber > 100)
            throw new ArgumentOutOfRangeException(nameof(rngNumber), "RNG number must be between 0 and 100 inclusive");

        var decimalStrategy = strategy.Select(FrequencyToDecimal).ToList();

        // A chosen action with zero raw frequency scores 0 before any division by the strategy
        // sum.
        if (decimalStrategy[chosenActionIndex] == 0)
            return 0.0;

        // Normalize the strategy
        decimal strategySum = decimalStrategy.Sum();
        var normalizedStrategy = decimalStrategy.Select(s => s / strategySum).ToList();

        // The threshold is compared with the normalized share, so for example 0.004 out of a sum
        // of 1 scores 0 with the default 0.005.
        if (normalizedStrategy[chosenActionIndex] < zeroFrequencyThreshold)
            return 0.0;

        bool isLowIsAggressive = rngMode == RngMode.LowerIsAggressive;
        var workingStrategy = rngMode == RngMode.LowerIsAggressive
            ? normalizedStrategy.AsEnumerable().Reverse().ToList()
            : normalizedStrategy;

        // Adjust chosen action index for the working strategy order
        int adjustedChosenIndex = isLowIsAggressive
            ? normalizedStrategy.Count - 1 - chosenActionIndex
            : chosenActionIndex;

        // Convert rngNumber to decimal probability [0, 1]
        decimal rng = rngNumber / 100m;

        // Calculate cumulative start and end for the chosen action
        decimal cumulative = 0;
        decimal rangeStart = 0;
        decimal rangeEnd = 0;

        // The loop stops at the chosen index, so rangeStart and rangeEnd bound only that action's
        // slice.
        for (int i = 0; i < workingStrategy.Count; i++)
        {
            rangeStart = cumulative;
            cumulative += workingStrategy[i];
            rangeEnd = cumulative;

            if (i == adjustedChosenIndex)
                break;
        }

        // The tolerance lets a roll exactly on a slice edge, after decimal rounding, count as
        // inside.
        const decimal epsilon = 0.0000001m;

        // Check if RNG is within the chosen action's range (with epsilon tolerance)
        if (rng >= rangeStart - epsilon && rng <= rangeEnd + epsilon)
            return 1.0;

        // Calculate distance to nearest boundary
        double distance;
        if (rng < rangeStart)
            distance = (double)(rangeStart - rng);
        else
            distance = (double)(rng - rangeEnd);

        // Convert distance to accuracy (0 distance = 100%, 1 distance = 0%)
        return Math.Clamp(1.0 - distance, 0, 1);
    }

    public static bool IsSolverApproved(float frequency)
        => IsSolverApproved((double)frequency);

    /// <summary>
    /// The 0.005 cut-off equals CalcRngAccuracy's default zeroFrequencyThreshold.
    /// </summary>
    public static bool IsSolverApproved(double frequency)
        => frequency >= 0.005;

    public static bool IsSolverApproved(decimal frequency)
        => frequency >= 0.005m;


    /// <summary>
    /// Widening to double first means the decimal takes the double conversion's value, not the
    /// float-to-decimal conversion's rounding.
    /// </summary>
    public static decimal FrequencyToDecimal(float frequency) => (decimal)(double)frequency;

    public void Dispose()
    {
        // Dropping this class's subscribers and unhooking from the sim manager comes before
        // disposing the state, so no forwarded event reaches old listeners during teardown.
        DownloadingSimStatusChanged = null;
        _state.SimManager.DownloadingSimStatusChanged -= OnDownloadingSimStatusChanged;
        _state.Dispose();
    }


}
