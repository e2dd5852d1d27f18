/*
 * Answers IUniversalSolver queries for a preflop tree described only by a list of ':'-separated
 * node ids, with no solve data behind it. The constructor links every prefix of each id to its
 * next prefix, and that lookup drives the node list, child queries, child counts and action
 * options. GetNode derives chips out, stacks and the last action from the id through NodeId
 * helpers, using the blinds, ante and stacks given at construction. Strategy and range queries
 * return zero-filled maps keyed by PokerHelper's hand and combo group orders.
 */
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class PreflopTreeSolver : IUniversalSolver
{
    readonly IList<string> _allNodeIds;
    readonly int _tableSize;
    readonly float _sbChips;
    readonly float _bbChips;
    readonly float _ante;
    readonly List<float> _stacks;
    readonly StraddleType _straddleType;
    /// <summary>
    /// Every prefix of a listed id is a key; a full id with nothing after it maps to an empty list,
    /// and child order follows first appearance in the input.
    /// </summary>
    readonly Dictionary<string, List<string>> _nodeChildLookup = new();

    public PreflopTreeSolver(IList<string> allNodeIds, int tableSize, float sbChips, float bbChips, float ante, List<float> stacks, StraddleType straddleType = StraddleType.None)
    {
        _allNodeIds = allNodeIds;
        _tableSize = tableSize;
        _sbChips = sbChips;
        _bbChips = bbChips;
        _stacks = stacks;
        _straddleType = straddleType;
        _ante = ante;
        
        // Built with the metadata-only constructor, so the SimFile carries no solve bytes or cloud
        // file.
        SimFile = new SimFile(
            playerPositions: PokerHelper.GetAbsolutePositions(tableSize, _straddleType),
            bigBlindInChips: bbChips,
            isPreflop: true,
            tableSize: tableSize,
            fileType: SimFileType.NodeIdTree
        );
        // Builds parent-to-child links from every prefix of each ':'-separated id; for "a:b" this
        // records a->a:b and an empty child list for a:b.
        foreach (var nodeId in _allNodeIds)
        {
            var actions = nodeId.Split(':');
            for (int i = 0; i < actions.Length; i++)
            {
                var node = string.Join(":", actions.Take(i + 1)); // Take actions up to i (inclusive)
                // On the last action Take(i + 2) returns the whole id, which is not added as
                // its own child.
                var child = string.Join(":", actions.Take(i + 2)); // Take actions up to i + 1 (next action)
        
                if (!_nodeChildLookup.ContainsKey(node))
                {
                    _nodeChildLookup.Add(node, new List<string>());
                }
        
                // child equals node only on the last action; the Contains check keeps a child
                // listed once when several ids share a prefix.
                if (child != node && !_nodeChildLookup[node].Contains(child))
                {
                    _nodeChildLookup[node].Add(child);
                }
            }
        }
    }

    public SimFile SimFile { get; set; }

    public Task<float?> CalcPlayerEv(
        AbsolutePosition playerPosition,
        string id,
        bool isEvIncludingChipsOut,
        CancellationToken token)
    {
        return Task.FromResult<float?>((float?)null);
    }

    public Task<IReadOnlyDictionary<string, float>> CalcEv(
        string id,
        AbsolutePosition playerPosition,
        bool isEvIncludingChipsOut,
        CancellationToken token)
    {
        return Task.FromResult<IReadOnlyDictionary<string, float>>(null);
    }

    public Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
    {
        // Street is not used. Since each child is itself a prefix and so also a key, the set
        // equals the key set; the HashSet drops duplicates but fixes no order.
        HashSet<string> nodeIds = new HashSet<string>();
        foreach (var entry in _nodeChildLookup)
        {
            nodeIds.Add(entry.Key);
            foreach (var childId in entry.Value)
            {
                nodeIds.Add(childId);
            }
        }
        return Task.FromResult(nodeIds.ToList());
    }

    public Task<Node> GetNode(string id, CancellationToken token)
    {
        // Only the last entry of the chips-out result is used, and for each position only the
        // first value of its sequence.
        var pcos = NodeId.GetPlayersChipsOut(id, _tableSize, _sbChips, _bbChips, _ante);
        var lastChipsOut = pcos.Last().Value;
        Dictionary<AbsolutePosition, float> playersChipsOut = new();
        foreach (var chipsOut in lastChipsOut)
        {
            var ap = chipsOut.Key;
            var chips = chipsOut.Value.First();
            playersChipsOut.Add(ap, chips);
        }
        
        // _stacks is read in the order of these positions and holds stacks in big blinds; for
        // example 100 with _bbChips 2 gives 200 chips, and 3 chips out leaves 197.
        var positions = PokerHelper.GetAbsolutePositions(_tableSize);
        Dictionary<AbsolutePosition, float> playerStacks = new();
        int i = 0;
        foreach (var position in positions)
        {
            float chips = _stacks[i] * _bbChips;
            // The dictionary indexer throws KeyNotFoundException if the chips-out map has no entry
            // for a position.
            chips -= playersChipsOut[position];
            playerStacks.Add(position, chips);
            i++;
        }

        var lastAction = NodeId.GetLastAction(
            id: id, 
            tableSize: _tableSize, 
            sbChips: _sbChips, 
            bbChips: _bbChips,
            ante: _ante,
            straddleType: _straddleType);
        
        // The lookup indexer below throws KeyNotFoundException for an id that is not a prefix of
        // any listed id. MainPot is always the two blinds whatever the actions, and an id that is
        // only an inner prefix, not itself in the input list, is typed as a chance node.
        return Task.FromResult(new Node
        {
            ActingPlayerPosition = NodeId.GetActingPlayerPosition(id, _tableSize),
            Board = new List<string>(),
            ChildCount = _nodeChildLookup[id].Count,
            Id = id,
            MainPot = _sbChips + _bbChips,
            PlayersChipsOut = playersChipsOut,
            PlayerStacks = playerStacks,
            Type = _allNodeIds.Contains(id) ? NodeType.PlayerNode : NodeType.ChanceNode,
            PlayerAction = lastAction,
        });
    }

    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        var childIds = _nodeChildLookup[id];
        var nodes = new List<Node>();
        foreach (var childId in childIds)
        {
            // Children are built one at a time, in lookup order.
            nodes.Add(await GetNode(childId, token).ConfigureAwait(false));
        }
        
        return nodes;
    }

    public Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(
        AbsolutePosition playerPosition,
        string id,
        CancellationToken token)
    {
        Dictionary<string, float> initializedRange = new();
        for (int i = 0; i < 169; i++)
        {
            var combo = PokerHelper.ComboGroupOrder[i];
            initializedRange.Add(combo, 0);
        }
        return Task.FromResult(initializedRange);
    }

    public Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        Dictionary<string, float> initializedRange = new();
        for (int i = 0; i < 1326; i++)
        {
            var combo = PokerHelper.HandOrder[i];
            initializedRange.Add(combo, 0);
        }
        return Task.FromResult(initializedRange);
    }

    public Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var childIds = _nodeChildLookup[id];
        List<PlayerActionOption> options = new();
        Dictionary<string, float> initializedRange = new();
        Dictionary<string, float> initializedComboGroupRange = new();
        
        for (int i = 0; i < 1326; i++)
        {
            var combo = PokerHelper.HandOrder[i];
            initializedRange.Add(combo, 0);
        }
        
        for (int i = 0; i < 169; i++)
        {
            var comboGroup = PokerHelper.ComboGroupOrder[i];
            initializedComboGroupRange.Add(comboGroup, 0);
        }
        
        // Every option references the same two zero-filled dictionaries, and the EV and frequency
        // maps are the same object, so a change made through one option shows in all of them.
        foreach (var childId in childIds)
        {
            PlayerActionOption option = new()
            {
                ComboEvs = initializedRange,
                ComboFrequencies = initializedRange,
                ComboGroupEvs = initializedComboGroupRange,
                ComboGroupFrequencies = initializedComboGroupRange,
                NodeId = childId,
                PlayerAction = NodeId.GetLastAction(
                    id: childId,
                    tableSize: _tableSize,
                    sbChips: _sbChips,
                    bbChips: _bbChips,
                    ante: _ante,
                    straddleType: _straddleType)
            };
            options.Add(option);
        }
        return Task.FromResult(options);
    }

    public Task<bool> LoadSim(SimFile simFile, CancellationToken token)
    {
        return Task.FromResult(true);
    }
}
