/*
 * Wraps a SolverState and exposes node, range, strategy, EV and equity queries in public node-id
 * and card form while the underlying IUniversalSolver works in an internal suit-masked form.
 * Nearly every query first awaits _state.GetSolver for the caller's node id, converts that id with
 * ConvertPublicNodeIdToInternalNodeId, queries the solver, and maps hands, boards and ids back
 * through _state.SuitMask. The postflop walks recurse depth-first and prefix each solver id with
 * the base node id before mapping it back. GetGameState builds a snapshot of every seat under a
 * one-slot semaphore, and CalcRngAccuracy is a standalone static scoring routine.
 */
using System.ComponentModel;
using System.Diagnostics;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Poker;
using Poker.Enums;
using Poker.Solvers.Hrc;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Solvers;
using Serilog;

namespace Belrirel.Core.Solving;

/// <summary>
/// Raises PropertyChanged in the shown code only from the IsRecalculating setter; Dispose unhooks
/// the SimManager subscription made in the constructor and then disposes the shared state.
/// </summary>
public class BelrirelSolver : INotifyPropertyChanged, IDisposable
{
    private readonly ILogger _logger;
    /// <summary>
    /// Shared state read by every query: the current solver, the sim, the options and the suit mask
    /// used for id and card translation.
    /// </summary>
    private readonly SolverState _state;
    private bool _isRecalculating;
    /// <summary>
    /// One-slot semaphore so only one GetGameState call builds a snapshot at a time; no other
    /// method here takes it.
    /// </summary>
    private readonly SemaphoreSlim _gameStateLock = new(1, 1);

    public event Action<bool>? DownloadingSimStatusChanged;

    public BelrirelSolver(PokerSim pokerSim, BelrirelSolverOptions options,
        ISimManagerFactory simManagerFactory)
    {
        _logger = Log.Logger.ForContext<BelrirelSolver>();
        _state = new SolverState(pokerSim, simManagerFactory, options, _logger);
        // Subscribed here and removed in Dispose, so the state's SimManager must not be replaced
        // between the two or the unsubscribe misses.
        _state.SimManager.DownloadingSimStatusChanged += OnDownloadingSimStatusChanged;
    }

    private void OnDownloadingSimStatusChanged(bool obj)
    {
        // Forwards the flag unchanged; the null-conditional makes it a no-op when nobody listens.
        DownloadingSimStatusChanged?.Invoke(obj);
    }

    public Progress<float> RecalcProgress => _state.RecalcProgress;

    public bool IsRecalculating
    {
        get => _isRecalculating;
        private set
        {
            // Equality guard so PropertyChanged fires only on an actual change, not on every
            // assignment.
            if (_isRecalculating == value)
                return;

            _isRecalculating = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRecalculating)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Null when no solver is current yet.
    /// </summary>
    public SimFile? SimFile => _state.CurrentSolver?.SimFile;

    public bool ForceRecalcOneTime
    {
        get => _state.ForceRecalcOneTime;
        // Stored on the shared state rather than here, so the same flag is seen by the state's
        // solver logic.
        set => _state.ForceRecalcOneTime = value;
    }

    public void SetOptions(BelrirelSolverOptions options)
    {
        _state.SetOptions(options);
    }

    public float? GetBbInchips()
    {
        // Null when there is no current solver or it has no sim file loaded.
        return _state.CurrentSolver?.SimFile?.BigBlindInChips;
    }

    //For preflop .json files, we need to know the size of the blind in preflop inchips to weigh the ev's of the preflop nodes correctly.
    public float PreflopSbInChips => _state.PreflopSbInChips;
    public float PreflopBbInChips => _state.PreflopBbInChips;
    public float PostflopBbInChips => _state.PostflopBbInChips;
    public float Ante => _state.Ante;

    /// <summary>
    /// For a preflop solver the solver's own preflop id list is returned with no suit mapping;
    /// otherwise the tree is walked from the converted start id and every collected id is mapped
    /// back to public form in place.
    /// </summary>
    public async Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);

        if (_state.IsPreflopSolver)
        {
            return await solver.GetAllNodeIds(Street.Preflop, token).ConfigureAwait(false);
        }

        var nodeIds = new List<string>();
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        // The base prefix is converted to internal suit space so it matches the raw solver ids it
        // is joined to before the whole string is mapped back.
        var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);
        await GetPostflopNodeIds(solver, internalNodeId, nodeIds, baseNodeId, token).ConfigureAwait(false);

        for (var i = 0; i < nodeIds.Count; i++)
        {
            nodeIds[i] = _state.SuitMask.ToPublicNodeId(nodeIds[i]);
        }

        return nodeIds;
    }

    /// <summary>
    /// Pre-order walk: a node's id is added before any of its children, so the list starts with the
    /// requested node itself.
    /// </summary>
    private async Task GetPostflopNodeIds(IUniversalSolver solver, string nodeId,
        List<string> nodeIds, string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token).ConfigureAwait(false);

        // Prefixing trace: baseNodeId "b" and solver id "r:0:c" give "r:0:c" minus "r:0" = ":c",
        // then "b::c", collapsed to "b:c"; a solver id of just "r:0" yields "b" after the trailing
        // colon is trimmed.
        nodeIds.Add((baseNodeId + ":" + node.Id.Replace("r:0", "")).Replace("::", ":").Trim(':'));

        // Don't traverse into children of terminal nodes
        if (node.Type is NodeType.TerminalFold or NodeType.TerminalShowdown)
            return;

        // Children are fetched with the solver's own id, not the prefixed string that was added to
        // the list.
        var children = await solver.GetNodeChildren(node.Id, token).ConfigureAwait(false);

        foreach (var child in children)
        {
            await GetPostflopNodeIds(solver, child.Id, nodeIds, baseNodeId, token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Same walk as GetAllNodeIds but keeps whole Node objects, then converts each board and id to
    /// public form after the walk finishes.
    /// </summary>
    public async Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var baseNodeId = _state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId);

        var nodes = new List<Node>();
        await GetAllPostflopNodesRecursive(solver, internalNodeId, nodes, baseNodeId, token).ConfigureAwait(false);

        nodes.ForEach(n =>
        {
            n.Board = PokerHelper.GetCardsFromString(_state.SuitMask.ToPublicCards(n.Board));
            n.Id = _state.SuitMask.ToPublicNodeId(n.Id);
        });

        return nodes;
    }

    private async Task GetAllPostflopNodesRecursive(IUniversalSolver solver, string nodeId,
        List<Node> nodes, string baseNodeId, CancellationToken token = default)
    {
        var node = await solver.GetNode(nodeId, token).ConfigureAwait(false);
        // node.Id is overwritten with the prefixed form next, so the solver's original id is kept
        // for the GetNodeChildren call.
        var unalteredId = node.Id;
        node.Id = (baseNodeId + ":" + node.Id.Replace("r:0", "")).Replace("::", ":").Trim(':');

        nodes.Add(node);

        if (node.Type is NodeType.TerminalFold or NodeType.TerminalShowdown)
            return;

        var children = await solver.GetNodeChildren(unalteredId, token).ConfigureAwait(false);

        foreach (var child in children)
        {
            await GetAllPostflopNodesRecursive(solver, child.Id, nodes, baseNodeId, token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The returned node carries the caller's public id verbatim instead of the solver's id, and
    /// its board is converted back to public cards.
    /// </summary>
    public async Task<Node> GetNode(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        var node = await solver.GetNode(internalNodeId, token).ConfigureAwait(false);
        node.Id = nodeId;
        var conversion = _state.SuitMask.ToPublicCards(node.Board);
        node.Board = PokerHelper.GetCardsFromString(conversion);
        return node;
    }

    /// <summary>
    /// Same prefix formula used inline by the two recursive walks; ids that contain "r:0" anywhere
    /// lose every occurrence of it.
    /// </summary>
    private string AddBaseNodeIdToNodeId(string baseNodeId, string nodeId)
    {
        return (baseNodeId + ":" + nodeId.Replace("r:0", "")).Replace("::", ":").Trim(':');
    }

    public async Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // For these preflop solvers a showdown terminal node ends preflop action, so its children
        // are synthesised as one bare node per available flop instead of asking the solver.
        if (solver is HrcUniversalSolver or PreflopTreeSolver)
        {
            if ((await solver.GetNode(internalNodeId, token).ConfigureAwait(false)).Type == NodeType.TerminalShowdown)
            {
                var children = new List<Node>();
                // First throws InvalidOperationException when no postflop sim info has a preflop
                // line equal to the internal node id.
                var preflopLine = _state.PokerSim.PostflopSimInfos
                    .First(s => s.PreflopLine == internalNodeId);
                // Each synthetic child id is the caller's public id plus ":" plus the flop string,
                // and its board is parsed from that same flop string; other node fields stay at
                // their defaults.
                foreach (var (id, _) in _state.SimManager.GetAvailableFlops(preflopLine))
                {
                    // Return a basic node for each flop - just include the board cards info
                    children.Add(new Node()
                    {
                        Id = nodeId + ":" + id,
                        Board = PokerHelper.GetCardsFromString(id)
                    });
                }

                return children;
            }
        }

        // Normal path: each child board is mapped to public cards and each id is prefixed with the
        // internal base id before being mapped to public form.
        var childNodes = await solver.GetNodeChildren(internalNodeId, token).ConfigureAwait(false);

        childNodes.ForEach(c =>
        {
            c.Board = PokerHelper.GetCardsFromString(_state.SuitMask.ToPublicCards(c.Board));
            c.Id = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), c.Id);
            c.Id = _state.SuitMask.ToPublicNodeId(c.Id);
        });

        return childNodes;
    }

    /// <summary>
    /// The combo-group range is returned as the solver gives it, without TransformPlayerRange.
    /// </summary>
    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition,
        string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        return await solver.GetPlayerComboGroupRangeAtNode(playerPosition, internalNodeId, token)
            .ConfigureAwait(false);
    }

    public async Task<Dictionary<string, float>?> GetPlayerRangeAtNode(AbsolutePosition playerPosition,
        string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        var playerRange = await solver.GetPlayerRangeAtNode(playerPosition, internalNodeId, token)
            .ConfigureAwait(false);
        return TransformPlayerRange(playerRange);
    }

    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId,
        bool isIncludingChipsOut = true, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        // Each option's EV and frequency maps are remapped to public hands, and its id is rebuilt
        // from the caller's public id plus the last segment of the solver id, so "x:c" with a
        // solver option ending ":b" becomes "x:c:b".
        var options = await solver.GetPlayerStrategy(internalNodeId, isIncludingChipsOut, token).ConfigureAwait(false);

        foreach (var option in options)
        {
            option.ComboEvs = TransformPlayerRange(option.ComboEvs);
            option.ComboFrequencies = TransformPlayerRange(option.ComboFrequencies);
            var lastPart = option.NodeId.Split(':').Last();
            option.NodeId = nodeId + ":" + lastPart;
        }

        return options;
    }

    public async Task<float?> GetPlayerEv(string nodeId, AbsolutePosition position, CancellationToken token)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);
        return await solver.CalcPlayerEv(position, internalNodeId, true, token);
    }

    public async Task<Dictionary<string, float>> GetPlayerEvPerCombo(string nodeId,
        AbsolutePosition position, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        // A null result becomes an empty dictionary; otherwise a copy is transformed.
        var comboEvs = await solver.CalcEv(internalNodeId, position, true, token).ConfigureAwait(false);
        return comboEvs == null
            ? new Dictionary<string, float>()
            : TransformPlayerRange(new Dictionary<string, float>(comboEvs));
    }

    /// <summary>
    /// When the mask is not needed the same dictionary instance is returned; otherwise a new one is
    /// built with each key mapped to public cards and, if that string is not in
    /// PokerHelper.HandOrder, its cards are sorted and joined so the key matches canonical order.
    /// Two source keys that map to one public key keep the later value.
    /// </summary>
    private Dictionary<string, float> TransformPlayerRange(Dictionary<string, float> playerRange)
    {
        if (_state.SuitMask.IsMaskNotNeeded)
            return playerRange;

        var replacement = new Dictionary<string, float>(playerRange.Count);
        foreach (var (hand, ev) in playerRange)
        {
            var mappedHand = _state.SuitMask.ToPublicCards(hand);
            if (!PokerHelper.HandOrder.Contains(mappedHand))
            {
                mappedHand = string.Join("", PokerHelper.SortCards(mappedHand));
            }
            replacement[mappedHand] = ev;
        }

        return replacement;
    }

    public async Task<Dictionary<string, float>> GetPlayerEquityAtNode(AbsolutePosition playerPosition,
        string nodeId, CancellationToken token = default)
    {
        var solver = await _state.GetSolver(nodeId, token).ConfigureAwait(false);
        var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(nodeId);

        var activePlayers = NodeId.GetActivePlayersAtNode(
            nodeId,
            _state.PokerSim.TableSize,
            _state.PokerSim.StraddleType);
        // Equity is computed only for exactly two active players; any other count gives an empty
        // dictionary.
        if (activePlayers.Count != 2)
        {
            return new Dictionary<string, float>();
        }

        var villainPosition = activePlayers[0] == playerPosition
            ? activePlayers[1]
            : activePlayers[0];

        // Both ranges stay in internal suit space, and the board is converted to internal below,
        // so the equity calculation sees one consistent suit mapping.
        var heroRange = await solver.GetPlayerRangeAtNode(playerPosition, internalNodeId, token)
            .ConfigureAwait(false);
        var villainRange = await solver.GetPlayerRangeAtNode(villainPosition, internalNodeId, token)
            .ConfigureAwait(false);

        // Board cards are parsed from the caller's public node id, then converted to internal
        // cards to match the ranges.
        var boardCards = NodeId.GetBoardCards(nodeId);
        var conversion = _state.SuitMask.ToInternalCards(boardCards);
        var boardCardsList = PokerHelper.GetCardsFromString(conversion);
        var equity = EquityCalculator.CalculatePerComboEquity(
            heroRange,
            villainRange,
            boardCardsList,
            token);

        var results = new Dictionary<string, float>(equity.Count);
        foreach (var (hand, percentage) in equity)
        {
            // Results are mapped back to public hands with the same canonical-order fallback as
            // TransformPlayerRange.
            var mappedHand = _state.SuitMask.IsMaskNotNeeded ? hand : _state.SuitMask.ToPublicCards(hand);
            if (!PokerHelper.HandOrder.Contains(mappedHand))
            {
                mappedHand = string.Join("", PokerHelper.SortCards(mappedHand));
            }

            results[mappedHand] = percentage;
        }

        return results;
    }

    public PokerSim GetPokerSim()
    {
        return _state.PokerSim;
    }

    public async Task<GameState> GetGameState(Node node,
        Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default)
    {
        // The wait honours the token; once acquired, the finally block releases the semaphore on
        // success, cancellation or exception.
        await _gameStateLock.WaitAsync(token).ConfigureAwait(false);
        try
        {
            var startTime = Stopwatch.GetTimestamp();
            var solver = await _state.GetSolver(node.Id, token).ConfigureAwait(false);
            var internalNodeId = _state.ConvertPublicNodeIdToInternalNodeId(node.Id);
            var tableSize = _state.PokerSim.TableSize;
            var preflopSolver = _state.CurrentSolver as HrcUniversalSolver;
            // Straddle type comes from the HRC solver when it is the current solver, else from the
            // sim; the same value feeds seat positions and the active-player check below.
            var straddleType = preflopSolver != null ? preflopSolver.GetStraddleType() : _state.PokerSim.StraddleType;
            var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
            var players = new List<GamePlayer>();
            float ante = 0;
            // Ante is subtracted only for preflop-or-earlier nodes; postflop, chip counts are used
            // as stored.
            if (node.Street <= Street.Preflop)
                ante = _state.PokerSim?.PreflopSimInfo?.Ante ?? 0;

            foreach (var pos in positions)
            {
                var comboRange = new Dictionary<string, float>();
                var comboGroupRange = new Dictionary<string, float>();
                var strategy = new List<PlayerActionOption>();

                // Seats missing from PlayersChipsOut keep an empty range, group range and
                // strategy.
                if (node.PlayersChipsOut.ContainsKey(pos))
                {
                    comboRange = await solver.GetPlayerRangeAtNode(pos, internalNodeId, token).ConfigureAwait(false);
                    comboRange = TransformPlayerRange(comboRange);

                    comboGroupRange = await solver.GetPlayerComboGroupRangeAtNode(pos, internalNodeId, token)
                        .ConfigureAwait(false);

                    // Only the acting seat gets a strategy; other seats keep an empty list, so the
                    // loop below does nothing for them.
                    if (node.ActingPlayerPosition == pos)
                        strategy = await solver.GetPlayerStrategy(internalNodeId, true, token).ConfigureAwait(false);

                    foreach (var option in strategy)
                    {
                        // Unlike GetPlayerStrategy, option ids here are prefixed with the base id
                        // and mapped through the suit mask rather than rebuilt from the caller's
                        // id.
                        option.NodeId = AddBaseNodeIdToNodeId(_state.SuitMask.ToInternalNodeId(_state.PublicBaseNodeId), option.NodeId);
                        option.NodeId = _state.SuitMask.ToPublicNodeId(option.NodeId);
                        option.ComboEvs = TransformPlayerRange(option.ComboEvs);
                        option.ComboFrequencies = TransformPlayerRange(option.ComboFrequencies);
                    }
                }

                // Hole cards are attached only for seats still active at the node; an active seat
                // with no entry, or a null entry, gets an empty list.
                var playerCards = !NodeId.GetActivePlayersAtNode(node.Id, tableSize, straddleType).Contains(pos)
                    ? new List<string>()
                    : playersCards.GetValueOrDefault(pos) ?? [];

                // Example: a preflop seat with 1.0 chips out and a 0.1 ante reports 0.9; a seat
                // absent from PlayersChipsOut reports minus the ante.
                var chipsInCurrentStreet = node.PlayersChipsOut.GetValueOrDefault(pos, 0) - ante;

                // node.PlayerStacks is indexed directly, so every position must have a stack entry
                // or KeyNotFoundException is thrown; the dealer is BTN, or UTG when the table has
                // no BTN.
                players.Add(new GamePlayer(
                    pos.ToString(),
                    pos,
                    comboRange,
                    comboGroupRange,
                    strategy,
                    node.PlayerStacks[pos],
                    chipsInCurrentStreet,
                    isDealer: (pos == AbsolutePosition.BTN) || (!positions.Contains(AbsolutePosition.BTN) && pos == AbsolutePosition.UTG),
                    isActive: node.ActingPlayerPosition == pos,
                    playerCards));
            }

            // The parent id is the internal id minus its last segment, e.g. "r:0:c:b" gives
            // "r:0:c"; an id with no colon makes Substring throw.
            var lastNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
            AbsolutePosition? lastActingPosition = null;
            PlayerAction? lastAction = null;

            // A parent of "r" is the root, so there is no previous actor or action.
            if (lastNodeId != "r")
            {
                var lastNode = await solver.GetNode(lastNodeId, token).ConfigureAwait(false);
                lastActingPosition = lastNode.ActingPlayerPosition;

                if (lastNode.Type == NodeType.PlayerDecision)
                {
                    // The previous action is the parent's option whose id equals this node's
                    // internal id; First throws when none matches.
                    var lastOption = (await solver.GetPlayerStrategy(lastNodeId, true, token).ConfigureAwait(false))
                        .First(s => s.NodeId == internalNodeId);
                    lastAction = lastOption.PlayerAction;
                }
            }

            var result = new GameState(
                node.Id,
                players,
                node.Board,
                node.MainPot,
                node.TotalPot,
                node.ActingPlayerPosition,
                node.Type,
                lastActingPosition,
                lastAction,
                solver.SimFile!.BigBlindInChips);
            _ = Stopwatch.GetElapsedTime(startTime).Milliseconds;
            return result;
        }
        finally
        {
            _gameStateLock.Release();
        }
    }

    /// <summary>
    /// The Pio path takes precedence and the Jesolver path is checked only when the Pio path is
    /// blank; both blank returns false.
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
    /// Calculates the accuracy of an RNG-based action selection from a strategy.
    /// </summary>
    /// <param name="strategy">
    /// Frequencies for each available action. Treated as relative - the list is normalised
    /// internally so it does not strictly need to sum to 1.
    /// </param>
    /// <param name="chosenActionIndex">Zero-based index of the action the user chose.</param>
    /// <param name="rngNumber">
    /// Integer RNG result in [0, 100] where 0 maps to 0.00 and 100 maps to 1.00.
    /// </param>
    /// <param name="rngMode">
    /// How actions are ordered on the RNG number line:
    /// <list type="bullet">
    ///   <item><description>
    ///   <b>LowerIsAggressive</b> - the range is built from the end of the list first.
    ///   </description></item>
    ///   <item><description>
    ///   <b>HigherIsAggressive</b> - the range is built from the start of the list first.
    ///   </description></item>
    /// </list>
    /// </param>
    /// <param name="zeroFrequencyThreshold">
    /// Minimum normalised frequency an action must have to count as available.
    /// If the chosen action falls below this threshold, the method returns <b>0.0</b>.
    /// </param>
    /// <returns>
    /// Accuracy in [0.0, 1.0]: 1.0 when the RNG value falls within the chosen action's range,
    /// otherwise 1.0 minus the distance from that range, clamped to [0.0, 1.0]. Returns 0.0 when
    /// the chosen action has no frequency.
    /// </returns>
    /// <exception cref="ArgumentException">Thrown when the strategy list is null or empty.</exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown when the chosen action index is out of range or when the RNG number is not
    /// in [0, 100].
    /// </exception>
    public static double CalcRngAccuracy(
        List<float> strategy,
        int chosenActionIndex,
        int rngNumber,
        RngMode rngMode,
        decimal zeroFrequencyThreshold = 0.005m)
    {
        if (strategy == null || strategy.Count == 0)
            throw new ArgumentException("Strategy list cannot be null or empty", nameof(strategy));

        if (chosenActionIndex < 0 || chosenActionIndex >= strategy.Count)
            throw new ArgumentOutOfRangeException(nameof(chosenActionIndex),
                $"Chosen action index {chosenActionIndex} is out of range [0, {strategy.Count - 1}]");

        if (rngNumber is < 0 or > 100)
            throw new ArgumentOutOfRangeException(nameof(rngNumber),
                "RNG number must be between 0 and 100 inclusive");

        // Decimal arithmetic keeps the cumulative range boundaries free of float drift.
        var strategyDecimal = strategy.Select(v => (decimal)v).ToList();

        // Returning on a zero raw frequency also means an all-zero strategy never reaches the
        // division by the sum.
        if (strategyDecimal[chosenActionIndex] == 0)
            return 0.0;

        var strategySum = strategyDecimal.Sum();
        var normalised = strategyDecimal.Select(s => s / strategySum).ToList();

        // Compared on the normalised share, so the default threshold means below 0.5% of the
        // total.
        if (normalised[chosenActionIndex] < zeroFrequencyThreshold)
            return 0.0;

        var isReversedMode = rngMode == RngMode.LowerIsAggressive;
        var orderedForMode = rngMode == RngMode.LowerIsAggressive
            ? normalised.AsEnumerable().Reverse().ToList()
            : normalised;

        // Reversal mirrors the index: with three actions in LowerIsAggressive mode, chosen index 0
        // becomes target 2.
        var targetIndex = isReversedMode ? normalised.Count - 1 - chosenActionIndex : chosenActionIndex;

        // An RNG of 37 becomes 0.37 on the same 0 to 1 line as the cumulative ranges.
        var normalizedRng = rngNumber / 100.0m;

        // Walk the ordered ranges to find where action i's range starts and ends
        decimal cumulative = 0;
        decimal rangeStart = 0;
        decimal rangeEnd = 0;

        // The loop stops at the target, leaving rangeStart and rangeEnd bracketing the chosen
        // action. Example [0.2, 0.3, 0.5] with chosen 1: HigherIsAggressive gives [0.2, 0.5],
        // while LowerIsAggressive reverses to [0.5, 0.3, 0.2] and gives [0.5, 0.8].
        for (var i = 0; i < orderedForMode.Count; i++)
        {
            rangeStart = cumulative;
            cumulative += orderedForMode[i];
            rangeEnd = cumulative;

            if (i == targetIndex)
                break;
        }

        // small float-precision buffer
        const decimal epsilon = 0.0000001m;

        // Boundaries count as inside, so an RNG of 20 scores 1.0 against a range starting at 0.2.
        if (normalizedRng >= rangeStart - epsilon && normalizedRng <= rangeEnd + epsilon)
        {
            return 1.0;
        }

        double distanceOutside;

        // Outside the range, the distance is measured from the nearer edge. In the example above,
        // HigherIsAggressive with RNG 60 lies 0.1 past 0.5 and scores 0.9.
        if (normalizedRng < rangeStart)
        {
            distanceOutside = (double)(rangeStart - normalizedRng);
            return Math.Clamp(1.0 - distanceOutside, 0.0, 1.0);
        }

        distanceOutside = (double)(normalizedRng - rangeEnd);
        return Math.Clamp(1.0 - distanceOutside, 0.0, 1.0);
    }

    public void Dispose()
    {
        // Clearing the public event first drops outside subscribers before the inner subscription
        // is removed and the state disposed.
        DownloadingSimStatusChanged = null;
        _state.SimManager.DownloadingSimStatusChanged -= OnDownloadingSimStatusChanged;
        _state.Dispose();
    }
}
