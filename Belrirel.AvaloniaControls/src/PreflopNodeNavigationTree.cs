using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Lightweight representation of the preflop node tree for navigation purposes.
/// Each node carries a flag to indicate whether it is terminal.
/// </summary>
public sealed class PreflopNodeNavigationTree
{
    private readonly PokerSim _pokerSim;

    private Dictionary<AbsolutePosition, float> _startingStacks = null!;

    private bool _hasPopulatedPreflop;
    private bool _hasPopulatedIds;
    
    /// <summary>
    /// Root node of the preflop tree.
    /// </summary>
    public Node RootNode { get; private set; } = null!;
    
    /// <summary>
    /// The number of players at the table.
    /// </summary>
    private int TableSize => _pokerSim.TableSize;

    /// <summary>
    /// The straddle type used in the poker simulation.
    /// </summary>
    private StraddleType StraddleType => _pokerSim.StraddleType;

    /// <summary>
    /// List of node IDs generated for the preflop tree.
    /// </summary>
    private List<string> _nodeIds = [];

    private readonly List<NodeNavigationNode> _loadedNodes = [];
    private readonly Dictionary<string, NodeNavigationNode> _loadedNodesById = [];

    private PreflopNodeNavigationTree(PokerSim pokerSim)
    {
        _pokerSim = pokerSim;
    }

    /// <summary>
    /// Asynchronously loads the preflop node navigation tree from the provided Belrirel solver.
    /// </summary>
    /// <param name="solver">The Belrirel solver providing the node IDs and blind sizes for preflop nodes.</param>
    /// <param name="pokerSim">The poker simulation containing the game configuration for preflop nodes.</param>
    /// <returns>A task representing the asynchronous operation, which resolves to a result containing the loaded preflop node navigation tree.</returns>
    public static async Task<Result<PreflopNodeNavigationTree, ApiError>> CreateAsync(
        BelrirelSolver solver, PokerSim pokerSim, CancellationToken ct = default)
    {
        // Every failure, including cancellation, is turned into an ApiError, so this method
        // returns a result rather than throwing.
        try
        {
            var tree = new PreflopNodeNavigationTree(pokerSim);
            
            {
                // Phase 1: Load node IDs asynchronously from solver.
                var idResult = await tree.LoadAllNodeIds(solver, ct)
                    .ConfigureAwait(false);
                
                if (idResult.IsError)
                {
                    return idResult.Error;
                }
            }

            // Phase 2: Build tree structure on a background thread.
            await Task.Run(() =>
            {
                // If the token is already cancelled, Task.Run never starts the delegate and throws
                // OperationCanceledException, which is reported as Cancelled.
                tree.PopulatePreflopNodes(solver, ct);
            }, ct).ConfigureAwait(false);
            
            // Each flag is set only as the last step of its phase, so a phase that stopped early
            // cannot pass as a loaded tree.
            if (!tree._hasPopulatedIds || !tree._hasPopulatedPreflop)
            {
                return new ApiError(ApiErrorKind.Unspecified, "Failed to load preflop nodes.");
            }
            
            return tree;
        }
        catch (OperationCanceledException e)
        {
            return new ApiError(
                ApiErrorKind.ClientCanceled,
                "Client canceled loading preflop nodes.",
                Exception: e);
        }
        catch (Exception e)
        {
            return new ApiError(
                ApiErrorKind.Unspecified, "Failed to load preflop nodes.", Exception: e);
        }
    }
    
    

    private async Task<Result<ApiError>> LoadAllNodeIds(BelrirelSolver solver, CancellationToken ct)
    {
        if (_hasPopulatedIds)
        {
            return Result<ApiError>.Success();
        }

        // "r:0" is used as the root id for both the node fetch and the id listing.
        var rootNode = await solver.GetNode("r:0", ct)
            .ConfigureAwait(false);
        
        RootNode = rootNode;
        
        var nodeIdsList = await solver.GetAllNodeIds("r:0", ct)
            .ConfigureAwait(false);
        
        _nodeIds = nodeIdsList;

        // Starting stacks are rebuilt as each seat's remaining root stack plus the chips it has
        // already put in at the root, so 99 left with 1 posted gives 100. Every key in
        // PlayerStacks must also be in PlayersChipsOut, or the lookup throws.
        _startingStacks = RootNode.PlayerStacks.ToDictionary(
            stack => stack.Key, 
            stack => stack.Value + RootNode.PlayersChipsOut[stack.Key]);
        
        _hasPopulatedIds = true;
        
        return Result<ApiError>.Success();
    }

    /// <summary>
    /// This function builds a complete tree of preflop nodes, including child references, 
    /// for easy navigation in the UI. It does not rely on the solver's internal structure, 
    /// allowing for efficient loading and display of nodes even if they are not all hydrated 
    /// with solver data.
    /// </summary>
    /// <param name="solver">The solver providing blind and ante sizes.</param>
    private void PopulatePreflopNodes(BelrirelSolver solver, CancellationToken ct)
    {
        if (_hasPopulatedPreflop)
        {
            return;
        }
        
        // This is an upper bound, since ids without ':' are skipped below.
        _loadedNodes.EnsureCapacity(_nodeIds.Count);
        _loadedNodesById.EnsureCapacity(_nodeIds.Count);
        
        var startingStacks = _startingStacks;
        var startingStacksValues = startingStacks.Values.ToList();
        
        foreach (var nodeId in _nodeIds)
        {
            // ParentNodeId slices at the last ':', so any id without one (other than "r" or "")
            // would throw there.
            if (!nodeId.Contains(':')) continue;
    
            // lastAction can be null for a node reached by no action, which is why the initializer
            // uses ?. on it.
            var lastAction = NodeId.GetLastAction(nodeId.AsSpan(), TableSize, solver.PreflopSbInChips, solver.PreflopBbInChips, solver.Ante, StraddleType, startingStacks);
            var street = NodeId.GetStreet(nodeId.AsSpan());
            var actingPos = NodeId.GetActingPlayerPosition(nodeId, TableSize, StraddleType);
            var nodeType = NodeId.GetNodeType(nodeId, startingStacksValues, solver.PreflopBbInChips, 0f, StraddleType);
    
            var node = new NodeNavigationNode
            {
                NodeId = nodeId,
                Street = street,
                BetSizeDisplayMode = BetSizeDisplayMode.Bbs,
                ActionType = lastAction?.Type,
                ChipAmount = lastAction?.Amount,
                BbInChips = solver.PreflopBbInChips,
                PercentOfPot = lastAction?.PercentOfPot,
                PlayerPosition = actingPos,
                IsEndNode = nodeType == NodeType.Terminal,
                PlayerAction = lastAction,
            };

            _loadedNodes.Add(node);
            // A duplicate id throws here, which aborts the whole load and is returned as an
            // Unspecified error.
            _loadedNodesById.Add(nodeId, node);
        }
        
        // Cancellation is checked only between passes, never inside a loop, so a pass that has
        // started always runs to the end.
        ct.ThrowIfCancellationRequested();

        // Linking happens after every node exists, so a parent listed after its child is still
        // found. A node whose parent id is not loaded keeps a null Parent.
        foreach (var node in _loadedNodes)
        {
            var parentId = node.ParentNodeId;
            _loadedNodesById.TryGetValue(parentId, out var parent);

            parent?.Children.Add(node); // Children lists are never null.
            node.Parent = parent;
        }
        
        ct.ThrowIfCancellationRequested();

        var actionTypeComparer = Comparer<ActionType?>.Default;
        var chipAmountComparer = Comparer<float?>.Default;

        // Children are ordered by ActionType enum order, then chip amount. Null values sort before
        // non-null ones.
        var comparisonFunc = new Comparison<NodeNavigationNode>((x, y) =>
        {
            var result = actionTypeComparer.Compare(x.ActionType, y.ActionType);
            if (result != 0) return result;
            
            return chipAmountComparer.Compare(x.ChipAmount, y.ChipAmount);
        });

        foreach (var node in _loadedNodes)
        {
            node.Children.Sort(comparisonFunc);
        }
        
        _hasPopulatedPreflop = true;
    }

    /// <summary>
    /// Gets every populated node with the loaded tree. Requires LoadAllNodeIds and PopulatePreflopNodes to have been called first.
    /// Includes terminal nodes (showdown, fold), which are flagged as end nodes.
    /// </summary>
    public IEnumerable<NodeNavigationNode> GetNodes()
    {
        // Returns the internal list itself, not a copy.
        return _loadedNodes;
    }

    /// <summary>
    /// Gets all preflop nodes in the tree. Requires LoadAllNodeIds and PopulatePreflopNodes to have been called first.
    /// Includes terminal nodes (showdown, fold), which are flagged as end nodes.
    /// </summary>
    public IEnumerable<NodeNavigationNode> GetPreflopNodes()
    {
        // The filter is lazy and runs again on each enumeration.
        return _loadedNodes.Where(x => x.Street == Street.Preflop);
    }
}
