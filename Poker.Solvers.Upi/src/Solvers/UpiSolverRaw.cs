using System.Text.RegularExpressions;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.Upi.Enums;
using Poker.Solvers.Upi.Models;

namespace Poker.Solvers.Upi.Solvers;

public class UpiSolverRaw : IUpiSolver
{
    public bool ReverseActionOrder { get; } = true;

    private Dictionary<string, Node> _nodeLookup = new();

    // node.Id : [..childrenId]
    private Dictionary<string, string[]> _nodeChildrenLookup = new();

    // i,j card indexes into blocked hands lookup
    private Dictionary<int, bool[]> _blockedHandsLookup = new();

    // performance cache
    private Dictionary<RelativePosition, Dictionary<string, float[]>> _cachedRanges = new();

    // performance: sparse blocked hands per hand index
    private int[][] _sparseBlockedHandsLookup = Array.Empty<int[]>();

    // performance: FRE-82, precomputed totals
    private Dictionary<(string nodeId, RelativePosition pos), float> _nodeRangeTotals = new();
    private Dictionary<(string nodeId, int childIndex), float> _nodeStrategyTotals = new();

    #region INTERFACE IMPLEMENTATION

    private RawSim? _sim = null;

    public async Task<bool> LoadTreeAsync(string path, CancellationToken token = default)
    {
        var bytes = await File.ReadAllBytesAsync(path, token).ConfigureAwait(false);
        return await LoadTreeAsync(bytes, token).ConfigureAwait(false);
    }

    public async Task<bool> LoadTreeAsync(byte[] data, CancellationToken token = default)
    {
        _cachedRanges.Clear();
        _cachedRanges[RelativePosition.OOP] = new();
        _cachedRanges[RelativePosition.IP] = new();

        _sim = new();

        using var memoryStream = new MemoryStream(data);

        try
        {
            await using var deflateStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress);
            using var reader = new BinaryReader(deflateStream);

            // 1 - Read result. eg:
            // eg: 0.005287233|0.07771165|0.3348214|0.1994048
            _sim.Result.EvOop = reader.ReadSingle();
            _sim.Result.EvIp = reader.ReadSingle();
            _sim.Result.OopMes = reader.ReadSingle();
            _sim.Result.IpMes = reader.ReadSingle();
            _sim.Result.ExploitableFor = reader.ReadSingle();

            // 2 - Read board, effective stack, chips out, pot. eg:
            // eg: Ks 2c Ac|46|0
            _sim.Board.AddRange(reader.ReadString().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList());
            _sim.EffectiveStack = reader.ReadInt32();
            _sim.ChipsOutOop = reader.ReadInt32();
            _sim.ChipsOutIp = reader.ReadInt32();
            _sim.Pot = reader.ReadInt32();

            // 3 - Read ranges: starting Combo Freq for each player.
            for (var i = 0; i < 1326; i++)
            {
                _sim.StartingRangeOop[i] = reader.ReadSingle();
            }
            for (var i = 0; i < 1326; i++)
            {
                _sim.StartingRangeIp[i] = reader.ReadSingle();
            }

            // 4 - read valid nodes e.g.: "r:0 r:0:b33 r:0:2c..."
            _sim.AllNodeIds.AddRange(reader.ReadString().Split(' '));

            SetChildNodeLookup();

            SetNodeLookup();

            SetBlockedHandsLookup();

            var terminalNodeIds = new Queue<string>();

            // 5 - Find the solved node (Non-Root Final Decision Node)
            foreach (var nodeId in _sim.AllNodeIds)
            {
                // The node type must be worked out from the id here because the node lookup has no
                // strategies yet. Only the OOP_DEC/IP_DEC order matters for matching the stream.
                var nodeType = GetNodeType(nodeId, _sim.EffectiveStack);
                if (nodeType is NodeType.OOP_DEC or NodeType.IP_DEC)
                {
                    terminalNodeIds.Enqueue(nodeId);
                }
            }

            var numActions = reader.ReadInt32();
            for (var i = 0; i < numActions; i++)
            {
                // Decision nodes were queued in the order of AllNodeIds, so the strategy blocks in
                // the stream must follow that same order. If numActions is larger than the number
                // of decision nodes, Dequeue throws and the load returns false.
                var nodeId = terminalNodeIds.Dequeue();

                _sim.Strategies.Add(nodeId, new List<float[]>());

                var numFreq = reader.ReadInt32();
                for (var j = 0; j < numFreq; j++)
                {
                    _sim.Strategies[nodeId].Add(new float[1326]);

                    for (var k = 0; k < 1326; k++)
                    {
                        var freq = reader.ReadSingle();
                        _sim.Strategies[nodeId][j][k] = freq;
                    }
                }

                // The stream may leave out one action's frequencies. The missing child then gets
                // the leftover mass, 1 minus the sum of the stored actions, with the sum capped at
                // 1. For example, stored 0.3 and 0.5 give 0.2, while a sum of 1.1 gives 0. Hands
                // outside the acting player's starting range stay at 0.
                if (_sim.Strategies[nodeId].Count < _nodeChildrenLookup[nodeId].Length)
                {
                    var freqs = new float[1326];
                    var startingRange = _nodeLookup[nodeId].Type == NodeType.IP_DEC ? _sim.StartingRangeIp : _sim.StartingRangeOop;

                    for (var handIndex = 0; handIndex < 1326; handIndex++)
                    {
                        if (startingRange[handIndex] == 0)
                        {
                            freqs[handIndex] = 0;
                            continue;
                        }

                        var total = 0f;

                        _sim.Strategies[nodeId]
                            .ForEach(s => total += s[handIndex]);

                        freqs[handIndex] = 1 - (total > 1 ? 1 : total);
                    }

                    _sim.Strategies[nodeId].Add(freqs);
                }
            }

            // 6 - Iterate node cards and read Expected Values.
            foreach (var nodeId in _sim.AllNodeIds)
            {
                var nodeType = _nodeLookup[nodeId].Type;
                if (nodeType is NodeType.END_NODE or NodeType.SPLIT_NODE)
                {
                    _sim.EvsOop[nodeId] = new float[1326];

                    // 1326 evs for each player, hands with 0 freq included
                    for (var i = 0; i < 1326; i++)
                    {
                        _sim.EvsOop[nodeId][i] = reader.ReadSingle();
                    }
                }
            }

            foreach (var nodeId in _sim.AllNodeIds)
            {
                var nodeType = _nodeLookup[nodeId].Type;
                if (nodeType is NodeType.END_NODE or NodeType.SPLIT_NODE)
                {
                    _sim.EvsIp[nodeId] = new float[1326];

                    // 1326 evs for each player, hands with 0 freq included
                    for (var i = 0; i < 1326; i++)
                    {
                        _sim.EvsIp[nodeId][i] = reader.ReadSingle();
                    }
                }
            }
            // 7 - Calculate ranges for every node.
            SetRangeLookup();

            // 8 - Precompute totals for optimized CalcEv
            PrecomputeTotalsForOptimizedCalcEv();

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public Task<Node[]> ShowChildrenAsync(string nodeId, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        // if node type is split node we need to split a node into 32,34,42,48, etc card sub nodes and call them
        // Ac, Ad, Ah, As, 2c, etc

        if (_nodeLookup[nodeId].Type == NodeType.SPLIT_NODE)
        {
            var splitNodes = new List<Node>();
            var totalDeck = PokerHelper.GetNewDeck();
            // Cards already on this node's board are removed, so only cards that can still be
            // dealt become sub-nodes.
            totalDeck.RemoveAll(c => _nodeLookup[nodeId].Board.Contains(c));

            // Every dealt card leads to the same kind of node, because the type depends only on
            // the action line and the board size. So one probe card decides the type for all
            // cards.
            var nodeType = GetNodeType(nodeId + ":Ac", _sim.EffectiveStack);

            foreach (var card in totalDeck)
            {
                var subNodeBoard = new List<string>(_nodeLookup[nodeId].Board) { card };

                splitNodes.Add(new Node()
                {
                    Board = subNodeBoard,
                    ChildCount = 0,
                    Id = nodeId + ":" + card,
                    IpChipsInvested = 0,
                    OopChipsInvested = 0,
                    StartingPot = _nodeLookup[nodeId].CurrentPot,
                    Type = nodeType,
                });
            }

            // Children and strategies are both reversed, so index i still pairs a child with its
            // strategy for callers.
            if (ReverseActionOrder)
            {
                splitNodes.Reverse();
            }

            return Task.FromResult(splitNodes.ToArray());
        }

        var arr = new Node[_nodeChildrenLookup[nodeId].Length];

        for (var i = 0; i < _nodeChildrenLookup[nodeId].Length; i++)
        {
            arr[i] = _nodeLookup[_nodeChildrenLookup[nodeId][i]];
        }

        if (ReverseActionOrder)
        {
            Array.Reverse(arr);
        }

        return Task.FromResult(arr);
    }

    public Task<int> ShowEffectiveStackAsync(CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        return Task.FromResult(_sim.EffectiveStack);
    }

    public Task<Node> ShowNodeAsync(string nodeId, CancellationToken token = default)
    {
        return Task.FromResult(_nodeLookup[nodeId]);
    }

    public Task<Node> TryShowNode(string nodeId, CancellationToken token = default)
    {
        _nodeLookup.TryGetValue(nodeId, out var node);
        return Task.FromResult(node);
    }

    private float[] CalculateRange(RelativePosition pos, string nodeId)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        // A cache hit returns a copy, so callers cannot change the cached range.
        if (_cachedRanges[pos].TryGetValue(nodeId, out var range))
        {
            var freqs = new float[1326];
            range.CopyTo(freqs, 0);
            return freqs;
        }

        var result = new float[1326];

        if (pos == RelativePosition.IP)
        {
            _sim.StartingRangeIp.CopyTo(result, 0);
        }
        else
        {
            _sim.StartingRangeOop.CopyTo(result, 0);
        }

        // short circuit as root node did not modify base range
        if (nodeId is "r" or "r:0")
        {
            _cachedRanges[pos][nodeId] = result;
            return result;
        }

        // in all other cases we need to add upi player strats
        var currentNodeId = "r:0";

        // Walking the id from the root rebuilds the path. For "r:0:b33:c", the range is multiplied
        // by the strategy of b33 at r:0 and then of c at r:0:b33, each only for the player who
        // acted there.
        foreach (var player in nodeId.Split(':'))
        {
            if (player is not ("r" or "0"))
            {
                var lastNodeId = currentNodeId;
                currentNodeId += ":" + player;

                // Only the player acting at the parent node has their range narrowed by the action
                // taken. Card segments follow split nodes, which are not decision nodes, so they
                // never change either range.
                if (pos == RelativePosition.OOP && _nodeLookup[lastNodeId].Type != NodeType.OOP_DEC)
                {
                    continue;
                }

                if (pos == RelativePosition.IP && _nodeLookup[lastNodeId].Type != NodeType.IP_DEC)
                {
                    continue;
                }

                // The strategy list index matches the child's position in the children lookup.
                // This is why children and strategies must be built in the same order.
                var childIndex = _nodeChildrenLookup[lastNodeId].ToList().IndexOf(currentNodeId);
                var strategy = _sim.Strategies[lastNodeId][childIndex];

                for (var i = 0; i < strategy.Length; i++)
                {
                    result[i] *= strategy[i];
                }
            }
        }

        _cachedRanges[pos][nodeId] = result;

        return result;
    }

    public Task<float[]> ShowRangeAsync(RelativePosition position, string nodeId, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        // The root does not narrow either range, so the starting ranges are returned directly. A
        // copy is returned so the stored array is not exposed.
        if (nodeId is "r" or "r:0")
        {
            return Task.FromResult(position == RelativePosition.OOP ? _sim.StartingRangeOop.ToArray() : _sim.StartingRangeIp.ToArray());
        }
        // this returns range after "nodeId" occurred
        return Task.FromResult(_cachedRanges[position][nodeId].ToArray());
    }

    public Task<float[][]> ShowStrategyAsync(string nodeId, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        var arr = _sim.Strategies[nodeId].ToArray();
        // The reversal matches ShowChildrenAsync, so strategy i belongs to child i.
        if (ReverseActionOrder) Array.Reverse(arr);
        return Task.FromResult(arr);
    }

    public Task SolveScriptAsync(string script, IProgress<float> progress, CancellationToken cancelSolveToken = default, CancellationToken cancelToken = default)
    {
        throw new NotSupportedException("Solving scripts is not supported by the raw solver");
    }

    public Task<List<string>> ShowAllLines(Street? street = null, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        return Task.FromResult(_sim.AllNodeIds.ToList());
    }

    /// <summary>
    /// The raw solver holds no process or file, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion INTERFACE IMPLEMENTATION

    #region Node lookup

    private void SetNodeLookup()
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        _nodeLookup = new Dictionary<string, Node>();

        foreach (var nodeId in _sim.AllNodeIds)
        {
            // Each node starts from its parent's board, which was built earlier in AllNodeIds.
            var currentBoard = nodeId == "r"
                ? _sim.Board.ToList()
                : _nodeLookup[nodeId.Remove(nodeId.LastIndexOf(':'))].Board.ToList();

            // NodeType
            var type = GetNodeType(nodeId, _sim.EffectiveStack);

            // Node id
            var lastNodeAction = nodeId.Split(':').Last();

            // A segment of rank plus suit is a dealt card and extends the board for this node.
            if (Regex.IsMatch(lastNodeAction, @"[AKQJTakqjt98765432][SDHCsdhc]"))
            {
                currentBoard.Add(lastNodeAction);
            }

            var chips = Helpers.ChipsOutOnCurrentStreet(nodeId, _sim.ChipsOutOop, _sim.ChipsOutIp);
            var node = new Node()
            {
                Board = currentBoard,
                ChildCount = _nodeChildrenLookup[nodeId].Length,
                OopChipsInvested = chips["OOP"],
                IpChipsInvested = chips["IP"],
                StartingPot = _sim.Pot,
                Id = nodeId,
                Type = type
            };
            _nodeLookup.Add(nodeId, node);
        }
    }

    private void SetChildNodeLookup()
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        var children = new Dictionary<string, List<string>>();
        _nodeChildrenLookup = new Dictionary<string, string[]>();

        foreach (var nodeId in _sim.AllNodeIds)
        {
            if (!children.ContainsKey(nodeId))
            {
                children[nodeId] = [];
            }

            if (nodeId != "r")
            {
                // The parent id is the node id with its last ":segment" removed. The parent must
                // appear earlier in AllNodeIds, or this lookup throws. Children keep the order in
                // which they appear in the stream, and strategy index i relates to child i.
                var parentNodeId = nodeId.Remove(nodeId.LastIndexOf(':'));
                children[parentNodeId].Add(nodeId);
            }
        }

        foreach (var (nodeId, childrenIds) in children)
        {
            _nodeChildrenLookup[nodeId] = childrenIds.ToArray();
        }
    }

    private void SetBlockedHandsLookup()
    {
        _blockedHandsLookup = new Dictionary<int, bool[]>();
        _sparseBlockedHandsLookup = new int[1326][];

        for (var i = 0; i < 1326; i++)
        {
            var hero = PokerHelper.HandOrder[i];
            var heroCard1 = (hero[0], hero[1]);
            var heroCard2 = (hero[2], hero[3]);

            var hands = new bool[1326];
            var blockedIndices = new List<int>();

            for (var j = 0; j < 1326; j++)
            {
                var villain = PokerHelper.HandOrder[j];
                var villainCard1 = (villain[0], villain[1]);
                var villainCard2 = (villain[2], villain[3]);
                // Two hands conflict if they share any card. A hand conflicts with itself, so its
                // own index is always in the blocked set.
                var isBlocking = villainCard1 == heroCard1
                    || villainCard2 == heroCard1
                    || villainCard1 == heroCard2
                    || villainCard2 == heroCard2;

                hands[j] = isBlocking;

                if (isBlocking)
                {
                    blockedIndices.Add(j);
                }
            }

            _blockedHandsLookup[i] = hands;
            // The sparse list keeps only the conflicting indices, so the EV correction loops over
            // those instead of all 1326.
            _sparseBlockedHandsLookup[i] = blockedIndices.ToArray();
        }
    }

    #endregion Node lookup

    private void SetRangeLookup()
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        _cachedRanges = new Dictionary<RelativePosition, Dictionary<string, float[]>>
        {
            [RelativePosition.OOP] = new Dictionary<string, float[]>(),
            [RelativePosition.IP] = new Dictionary<string, float[]>()
        };

        foreach (var nodeId in _sim.AllNodeIds)
        {
            CalculateRange(RelativePosition.OOP, nodeId);
            CalculateRange(RelativePosition.IP, nodeId);
        }
    }

    // FRE-82: Precompute totals for optimized CalcEv
    private void PrecomputeTotalsForOptimizedCalcEv()
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        _nodeRangeTotals = new Dictionary<(string, RelativePosition), float>();
        _nodeStrategyTotals = new Dictionary<(string, int), float>();

        foreach (var nodeId in _sim.AllNodeIds)
        {
            var nodeType = _nodeLookup[nodeId].Type;

            // Precompute range totals for all nodes
            var oopRange = _cachedRanges[RelativePosition.OOP][nodeId];
            var ipRange = _cachedRanges[RelativePosition.IP][nodeId];

            var oopTotal = 0f;
            var ipTotal = 0f;

            for (var i = 0; i < 1326; i++)
            {
                oopTotal += oopRange[i];
                ipTotal += ipRange[i];
            }

            _nodeRangeTotals[(nodeId, RelativePosition.OOP)] = oopTotal;
            _nodeRangeTotals[(nodeId, RelativePosition.IP)] = ipTotal;

            // Precompute strategy totals for decision nodes
            if (nodeType is NodeType.OOP_DEC or NodeType.IP_DEC)
            {
                var decisionPlayer = nodeType == NodeType.IP_DEC ? RelativePosition.IP : RelativePosition.OOP;
                var decisionRange = _cachedRanges[decisionPlayer][nodeId];
                var strategies = _sim.Strategies[nodeId];
                var children = _nodeChildrenLookup[nodeId];

                for (var childIndex = 0; childIndex < children.Length; childIndex++)
                {
                    var strategy = strategies[childIndex];
                    var strategyTotal = 0f;

                    for (var i = 0; i < 1326; i++)
                    {
                        // This is the decision player's range weighted by one action, summed over
                        // all hands. CalcEvHand subtracts the blocked part per hero hand instead
                        // of summing 1326 terms each time.
                        strategyTotal += decisionRange[i] * strategy[i];
                    }

                    _nodeStrategyTotals[(nodeId, childIndex)] = strategyTotal;
                }
            }
        }
    }

    #region EV calc

    public Task<float[]> GetMatchupsAsync(RelativePosition position, string nodeId, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("Sim not loaded");
        }

        var heroRange = _cachedRanges[position][nodeId];
        var oppRange = _cachedRanges[position == RelativePosition.IP ? RelativePosition.OOP : RelativePosition.IP][nodeId];

        var result = new float[1326];

        for (var x = 0; x < 1326; x++)
        {
            var heroFreq = heroRange[x];
            // Hands the hero never holds here get 0 without scanning the opponent's range.
            if (heroFreq == 0)
            {
                result[x] = 0;
                continue;
            }

            var sum = 0f;

            // Use precomputed blocked hands lookup
            var blockedHands = _blockedHandsLookup[x];

            for (var y = 0; y < 1326; y++)
            {
                if (!blockedHands[y])
                {
                    sum += oppRange[y];
                }
            }

            // The matchup weight is the hero's frequency times the opponent weight that shares no
            // card with the hero's hand.
            result[x] = heroFreq * sum;
        }

        return Task.FromResult(result);
    }

    /// <summary>
    /// Calculates the Expected Value (EV) for a specific hand.
    /// </summary>
    /// <param name="pos">The player position</param>
    /// <param name="nodeId">The node ID</param>
    /// <param name="handIndex">The hand index to calculate EV for</param>
    /// <param name="handGotHereFreq">Frequency to reach this hand</param>
    /// <param name="heroEvs">Hero's expected values</param>
    /// <param name="sparseBlockedHands">Hands that conflict with the selected hand</param>
    /// <returns>The expected value for the hand</returns>
    private float CalcEvHand(RelativePosition pos, string nodeId, int handIndex, float handGotHereFreq, IReadOnlyDictionary<string, float[]> heroEvs, int[] sparseBlockedHands)
    {
        // OPTIMIZATION: Early termination for zero frequency paths
        if (handGotHereFreq == 0)
        {
            return 0;
        }

        var children = _nodeChildrenLookup[nodeId];

        // OPTIMIZATION: Fast path for terminal nodes (no children = showdown/fold)
        if (children.Length == 0)
        {
            var terminalEv = heroEvs[nodeId][handIndex];
            // Zero, NaN, infinity and subnormal EVs all count as 0, so one bad terminal value
            // cannot poison the sum for the whole hand.
            if (!float.IsNormal(terminalEv))
            {
                return 0;
            }
            // Terminal nodes: multiply EV by reaching frequency
            return terminalEv * handGotHereFreq;
        }

        // Decision node: aggregate EVs from multiple actions
        var decisionPlayer = _nodeLookup[nodeId].Type == NodeType.IP_DEC ? RelativePosition.IP : RelativePosition.OOP;
        var strategies = _sim!.Strategies[nodeId];
        var evResult = 0f;

        for (var childIndex = 0; childIndex < children.Length; childIndex++)
        {
            var strategy = strategies[childIndex];
            float calculatedHandFreq;

            if (decisionPlayer == pos)
            {
                // OPTIMIZATION: Direct lookup for own hand strategy
                calculatedHandFreq = handGotHereFreq * strategy[handIndex];
            }
            else
            {
                // OPTIMIZATION: Use precomputed totals + sparse correction
                var oppRange = _cachedRanges[decisionPlayer][nodeId];
                var totalRange = _nodeRangeTotals[(nodeId, decisionPlayer)];
                // totalRange is the opponent's whole range weight at this node, and totalStrategy
                // is the part of it that takes this child. Removing hero's blocked combos turns
                // their ratio into the chance the opponent picks this action given hero's hand.
                // For example, an unblocked weight of 10 with 4 taking the action gives a factor
                // of 0.4.
                var totalStrategy = _nodeStrategyTotals[(nodeId, childIndex)];

                // Apply sparse blocked hands correction (typically only 51 blocked hands)
                for (var j = 0; j < sparseBlockedHands.Length; j++)
                {
                    var blockedIndex = sparseBlockedHands[j];
                    totalRange -= oppRange[blockedIndex];
                    totalStrategy -= oppRange[blockedIndex] * strategy[blockedIndex];
                }

                // If every opponent combo is blocked, the ratio would be 0/0, so this branch adds
                // nothing instead of producing NaN.
                calculatedHandFreq = totalRange == 0
                    ? 0
                    : handGotHereFreq * (totalStrategy / totalRange);
            }

            // Recursively accumulate EVs from child nodes
            evResult += CalcEvHand(pos, children[childIndex], handIndex, calculatedHandFreq, heroEvs, sparseBlockedHands);
        }

        return evResult;
    }

    public Task<float[]> CalcEvAsync(RelativePosition position, string nodeId, int chipsOut = 0, CancellationToken token = default)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("Sim not loaded");
        }

        var heroEvs = position == RelativePosition.IP ? _sim.EvsIp : _sim.EvsOop;
        var children = _nodeChildrenLookup[nodeId];

        // OPTIMIZATION: Cache terminal node EVs to avoid repeated dictionary lookups
        float[]? terminalEvs = children.Length == 0 ? heroEvs[nodeId] : null;

        // OPTIMIZATION: Cache sparse blocked hands to avoid repeated lookups
        var sparseBlockedHands = _sparseBlockedHandsLookup;

        return Task.Run(() =>
        {
            var result = new float[1326];

            // OPTIMIZATION: Parallelize outer hand index loop for better performance with abstracted ranges
            var parallelOptions = new ParallelOptions
            {
                CancellationToken = token,
                // Let .NET automatically choose optimal parallelism level
            };

            // Each iteration writes only its own slot of result and only reads the shared lookups,
            // so the hands can run in parallel.
            Parallel.For(0, 1326, parallelOptions, handIndex =>
            {
                float evValue;

                if (terminalEvs != null)
                {
                    // Fast path: direct lookup for terminal nodes
                    evValue = terminalEvs[handIndex];
                }
                else
                {
                    // Recursive path: optimized CalcEvHand call
                    evValue = CalcEvHand(position, nodeId, handIndex, 1f, heroEvs, sparseBlockedHands[handIndex]);
                }

                // chipsOut is added to every hand, including hands with zero frequency.
                result[handIndex] = evValue + chipsOut;
            });

            return result;
        }, token);
    }

    #endregion EV calc

    #region Helper functions

    /// <summary>
    /// Determines the type of a poker game node based on its ID and the effective stack size.
    /// </summary>
    /// <param name="nodeId">The unique identifier of the node.</param>
    /// <param name="effStack">The effective stack size in the game.</param>
    /// <returns>The type of the node as defined in the NodeType enum.</returns>
    /// <exception cref="InvalidOperationException">Thrown when no simulation is loaded.</exception>
    private NodeType GetNodeType(string nodeId, int effStack)
    {
        if (_sim == null)
        {
            throw new InvalidOperationException("No sim loaded");
        }

        // Upper-casing lets the lower-case ids in the stream match "C", "F" and "B" below.
        nodeId = nodeId.ToUpperInvariant();

        // Root node
        if (nodeId == "R")
        {
            return NodeType.ROOT;
        }

        // Determine node type by analysing action IDs
        var splitted = nodeId.Split(":");
        var lastAction = splitted[^1];
        // splitted[^2] needs at least two segments. Only the bare root "r" has fewer, and it is
        // handled above.
        var actionBefore = splitted[^2];

        // Call logic
        if (lastAction == "C")
        {
            // Fold + Call, Bet + Call, or Check + Call is the end of one street. If the bet is equal to the effective stack,
            // the game moves to the next street. Otherwise, it's the end of the game unless the full board is not yet known.

            if (actionBefore[..1] == "B" || actionBefore == "C")
            {
                // A call of a bet equal to the effective stack is all-in, so no further decisions
                // follow.
                if (actionBefore[..1] == "B" && int.Parse(actionBefore[1..]) == effStack)
                {
                    return NodeType.END_NODE;
                }

                // Requires board filling before proceeding
                if (_sim.Board.Count + Regex.Matches(nodeId, @"[AKQJTakqjt98765432][SDHCsdhc]").Count != 5)
                {
                    return NodeType.SPLIT_NODE;
                }

                return NodeType.END_NODE;
            }
        }

        // Fold executed
        if (lastAction == "F")
        {
            return NodeType.END_NODE;
        }

        // Anything other than a closing call or a fold leaves a player to act, and that player
        // decides the decision-node type.
        var nextPlayer = LucPostflopNodeUtilities.NextPlayerToAct(nodeId, _sim.IsPreAndHu);

        // Determine the type of decision node based on the next player to act
        return nextPlayer == "IP" ? NodeType.IP_DEC : NodeType.OOP_DEC;
    }

    #endregion Helper functions
}
