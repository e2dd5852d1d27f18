/*
 * Lazily loads a solver's node tree for navigation. The first load fetches the root node and the
 * full id list from the solver and keeps the root's stacks. It then decodes every id into a
 * linked, sorted NodeNavigationNode tree on a worker thread. Two flags record which stages have
 * finished, so repeated calls skip completed work. The id stage must run first, because decoding
 * needs the ids and starting stacks. GetNodes and GetPreflopNodes expose the list that decoding
 * fills.
 */
using Belrirel.Core.Results;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;

namespace Belrirel.AvaloniaControls;

public sealed class NodeNavigationTree
{
    public Node? RootNode { get; private set; }
    /// <summary>
    /// Table size and straddle type are read from the sim on every access, not copied.
    /// </summary>
    public int TableSize => _pokerSim.TableSize;
    public StraddleType StraddleType => _pokerSim.StraddleType;
    private readonly BelrirelSolver _solver;
    private readonly PokerSim _pokerSim;
    private List<string> _nodeIds = [];
    private readonly List<NodeNavigationNode> _loadedNodes = [];
    private readonly Dictionary<string, NodeNavigationNode> _loadedNodesById = [];
    /// <summary>
    /// Stays null until LoadAllNodeIds runs; PopulatePreflopNodes depends on that order.
    /// </summary>
    private List<float> _startingStacks = null!;
    private bool _hasPopulatedPreflop;
    private bool _hasPopulatedIds;

    public NodeNavigationTree(BelrirelSolver solver, PokerSim pokerSim)
    {
        _solver = solver;
        _pokerSim = pokerSim;
    }

    public async Task<Result<ApiError>> LoadAllPreflopNodes(CancellationToken ct)
    {
        if (!_hasPopulatedIds)
        {
            var getIdsResult = await LoadAllNodeIds(ct).ConfigureAwait(false);
            if (getIdsResult.IsError)
            {
                return getIdsResult;
            }
        }
        if (!_hasPopulatedPreflop)
        {
            // Runs the CPU-bound decoding off the caller's thread. If the token is already
            // cancelled before the task starts, the await throws instead of running it.
            await Task.Run(() =>
            {
                PopulatePreflopNodes(ct);
            }, ct).ConfigureAwait(false);
        }

        return Result<ApiError>.Success();
    }

    private async Task<Result<ApiError>> LoadAllNodeIds(CancellationToken ct)
    {
        if (_hasPopulatedIds)
        {
            return Result<ApiError>.Success();
        }

        // The root is fetched by the fixed id "r:0", and all ids are then requested beneath that
        // same id.
        var rootNode = await _solver.GetNode("r:0", ct).ConfigureAwait(false);
        RootNode = rootNode;
        var nodesIds = await _solver.GetAllNodeIds("r:0", ct).ConfigureAwait(false);
        _nodeIds = nodesIds;
        // The starting stacks are copied from the root's stack dictionary in its enumeration
        // order.
        _startingStacks = [.. RootNode.PlayerStacks.Values];
        _hasPopulatedIds = true;

        return Result<ApiError>.Success();
    }

    private void PopulatePreflopNodes(CancellationToken ct)
    {
        if (_hasPopulatedPreflop)
        {
            return;
        }

        // Both collections are pre-sized to the id count so the loop does not reallocate as it
        // grows.
        _loadedNodes.EnsureCapacity(_nodeIds.Count);
        _loadedNodesById.EnsureCapacity(_nodeIds.Count);
        foreach (var id in _nodeIds)
        {
            if (!id.Contains(':'))
            {
                continue;
            }

            var action = NodeId.GetLastAction(id, TableSize, _solver.PreflopSbInChips, _solver.PreflopBbInChips, _solver.Ante, StraddleType);
            var street = NodeId.GetStreet(id);
            var position = NodeId.GetActingPlayerPosition(id, TableSize, StraddleType);
            var nodeType = NodeId.GetNodeType(id, _startingStacks, _solver.PreflopSbInChips, 0, StraddleType);

            var node = new NodeNavigationNode()
            {
                NodeId = id,
                Street = street,
                BetSizeDisplayMode = BetSizeDisplayMode.Chips,
                ActionType = action?.Type,
                ChipAmount = action?.Amount,
                BbInChips = _solver.PreflopBbInChips,
                PercentOfPot = action?.PercentOfPot,
                PlayerPosition = position,
                IsEndNode = nodeType == NodeType.Terminal,
            };
            _loadedNodes.Add(node);
            _loadedNodesById.Add(id, node);
        }

        // Cancellation is checked only between phases. Clearing both collections leaves the tree
        // empty with the flag still false, so a later call rebuilds from scratch instead of
        // hitting duplicate keys in _loadedNodesById.Add.
        if (ct.IsCancellationRequested)
        {
            // Early exit.
            _loadedNodes.Clear();
            _loadedNodesById.Clear();
            return;
        }

        foreach (var node in _loadedNodes)
        {
            var parentNodeId = node.ParentNodeId;
            _loadedNodesById.TryGetValue(parentNodeId, out var parentNode);
            parentNode?.Children.Add(node);
            node.Parent = parentNode;
        }

        if (ct.IsCancellationRequested)
        {
            // Early exit.
            _loadedNodes.Clear();
            _loadedNodesById.Clear();
            return;
        }

        var actionTypeComparer = Comparer<ActionType?>.Default;
        var chipAmountComparer = Comparer<float?>.Default;
        // Uses the same ordering as NodeNavigationNode.GetPreflopNodes: first ActionType, then
        // ChipAmount, with null first.
        Comparison<NodeNavigationNode> SortByActionTypeThenChipAmount = (x, y) =>
        {
            var result = actionTypeComparer.Compare(x.ActionType, y.ActionType);
            if (result == 0)
            {
                // For equal ActionTypes (i.e. all bets), compare ChipAmounts.
                result = chipAmountComparer.Compare(x.ChipAmount, y.ChipAmount);
            }
            return result;
        };
        foreach (var node in _loadedNodes)
        {
            node.Children.Sort(SortByActionTypeThenChipAmount);
        }

        // The flag is set only after all three phases finish, so a cancelled run is redone in
        // full.
        _hasPopulatedPreflop = true;
    }

    /// <summary>
    /// Gets the loaded nodes. The returned nodes may be a subset of all nodes depending on <see cref="LoadAllPreflopNodes"/> being
    /// invoked.
    /// </summary>
    public IEnumerable<NodeNavigationNode> GetNodes()
    {
        // Returns the live list rather than a copy, so it reflects whatever population has
        // completed.
        return _loadedNodes;
    }

    /// <summary>
    /// Gets only the preflop nodes, which may return all or just some preflop nodes depending on whether
    /// <see cref="LoadAllPreflopNodes"/> has been invoked.
    /// </summary>
    public IEnumerable<NodeNavigationNode> GetPreflopNodes()
    {
        // The filter is lazy and is evaluated against the list at enumeration time.
        return _loadedNodes.Where(x => x.Street == Street.Preflop);
    }
}
