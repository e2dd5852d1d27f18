/*
 * Serves a preflop game tree built only from a list of colon-separated node ids, with no solved
 * data behind it. The constructor expands every id into its prefixes and records each prefix's
 * direct children in _nodeChildLookup, and all tree queries read that map. Node state is
 * recomputed from the id using the blinds, ante, straddle and stacks given at construction, while
 * ranges, EVs and frequencies are all zero. The EV methods return null and SolveScript throws
 * NotSupportedException.
 */
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class PreflopTreeSolver : IUniversalSolver {
    public SolverLoadInfo LoadInfo { get; private set; }

    private readonly IList<string> _allNodeIds;
    private readonly int _tableSize;
    private readonly float _sbChips;
    private readonly float _bbChips;
    private readonly float _ante;
    private readonly StraddleType _straddleType;

    private readonly Dictionary<AbsolutePosition, float> _startingStacksInChips;
    /// <summary>
    /// Maps every prefix of every input id to its distinct children one segment longer; a full id
    /// with no longer prefix maps to an empty list.
    /// </summary>
    private readonly Dictionary<string, List<string>> _nodeChildLookup = new();

    /// <summary>
    /// Constructor to create the object from a passed in node tree; a list of string node ids.
    /// </summary>
    public PreflopTreeSolver(
        IList<string> allNodeIds,
        int tableSize,
        float sbChips,
        float bbChips,
        float ante,
        List<float> stacks,
        StraddleType straddleType = StraddleType.None) {
        // One stack per seat is required; for example, tableSize 6 with 5 stacks throws
        // ArgumentException.
        if (stacks.Count != tableSize)
            throw new ArgumentException($"A {tableSize} handed table needs {tableSize} stacks, got {stacks.Count}", nameof(stacks));
        _allNodeIds = allNodeIds;
        _tableSize = tableSize;
        _sbChips = sbChips;
        _bbChips = bbChips;
        _straddleType = straddleType;
        _ante = ante;
        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        _startingStacksInChips = PokerHelper.MapStacksToPositions(stacks, straddleType, bbChips);
        // Built from the constructor arguments with no file reference; a later LoadSim replaces
        // it.
        LoadInfo = new SolverLoadInfo(null, SimFileType.Tree, true, tableSize, positions, bbChips);

        // For "a:b:c" this adds the keys "a", "a:b" and "a:b:c", links "a" to "a:b" and "a:b" to
        // "a:b:c", and leaves "a:b:c" childless. Ids that share a prefix share its key, and the
        // Contains check stops a child from being listed twice.
        foreach(var nodeId in _allNodeIds) {
            var nodes = nodeId.Split(':');
            for(var i = 0; i < nodes.Length; i++) {
                var parentId = string.Join(":", nodes.Take(i + 1));
                var childId = string.Join(":", nodes.Take(i + 2));
                if(!_nodeChildLookup.ContainsKey(parentId)) {
                    _nodeChildLookup.Add(parentId, []);
                }

                // The full id has no longer prefix, so it stays a key without children.
                if (i + 1 == nodes.Length)
                    continue;
                if (_nodeChildLookup[parentId].Contains(childId))
                    continue;
                _nodeChildLookup[parentId].Add(childId);
            }
        }
    }

    public Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token) {
        return Task.FromResult<float?>(null);
    }

    public Task<IReadOnlyDictionary<string, float>?> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut, CancellationToken token) {
        return Task.FromResult<IReadOnlyDictionary<string, float>?>(null);
    }

    public void Dispose() {
    }

    /// <summary>
    /// Keys and children are merged, and the HashSet drops duplicates; street is not used.
    /// </summary>
    public  Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token) {
        var nodeIds = new HashSet<string>();
        foreach(var kvp in _nodeChildLookup) {
            nodeIds.Add(kvp.Key);
            foreach(var val in kvp.Value) {
                nodeIds.Add(val);
            }
        }
        return Task.FromResult(nodeIds.ToList());
    }

    public Task<Node?> GetNode(string id, CancellationToken token) {
        // calc chips out
        var chipsOut = NodeId.GetPlayersChipsOut(id, _tableSize, _sbChips, _bbChips, _ante, _straddleType).Last();
        var chipsOutAtThisNode = chipsOut.Value;
        var chipsOut2 = new Dictionary<AbsolutePosition, float>();
        foreach(var kvp in chipsOutAtThisNode) {
            var pos = kvp.Key;
            var chips = kvp.Value.First(); // first is either the preflop # of chips in if called or the total for the node; not using this bit for preflop
            chipsOut2.Add(pos, chips);
        }

        // calc stacks
        var stacks = new Dictionary<AbsolutePosition, float>();
        // Each stack is the starting stack minus chips out, so 100 with 2.5 out leaves 97.5.
        foreach(var (position, stack) in _startingStacksInChips) {
            stacks.Add(position, stack - chipsOut2[position]);
        }

        var lastAction = NodeId.GetLastAction(id, _tableSize, _sbChips, _bbChips, _ante, _straddleType, _startingStacksInChips);

        // ChildCount indexes the lookup directly, so an id not built from the input throws
        // KeyNotFoundException. Only ids given to the constructor count as decision nodes, so a
        // prefix never listed on its own is reported as terminal. MainPot is always small blind
        // plus big blind, whatever the id.
        return Task.FromResult<Node?>(new Node() {
            ActingPlayerPosition = NodeId.GetActingPlayerPosition(id, _tableSize, _straddleType),
            Board = [],
            ChildCount = _nodeChildLookup[id].Count,
            Id = id,
            MainPot = _sbChips + _bbChips,
            PlayersChipsOut = chipsOut2,
            PlayerStacks = stacks,
            Type = _allNodeIds.Contains(id) ? NodeType.Decision : NodeType.Terminal,
            PlayerAction = lastAction
        });
    }

    /// <summary>
    /// Throws for an id that is not a lookup key, like GetNode. Children come back in the order
    /// first seen in the input ids.
    /// </summary>
    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token) {
        var childrenIds = _nodeChildLookup[id];
        var nodes = new List<Node>();
        foreach(var childId in childrenIds) {
            nodes.Add(await GetNode(childId, token).ConfigureAwait(false));
        }
        return nodes;
    }

    /// <summary>
    /// Every one of the 169 combo groups gets weight 0, whatever the position or node.
    /// </summary>
    public Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token) {
        var dict = new Dictionary<string, float>();
        for(int ii = 0; ii < 169; ii++) {
            var handString = PokerHelper.ComboGroupOrder[ii];
            dict.Add(handString, 0f);
        }
        return Task.FromResult(dict);
    }

    /// <summary>
    /// Every one of the 1326 hands gets weight 0, whatever the position or node.
    /// </summary>
    public Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token) {
        var dict = new Dictionary<string, float>();
        for (int ii = 0; ii < 1326; ii++) {
            var handString = PokerHelper.HandOrder[ii];
            dict.Add(handString, 0f);
        }
        return Task.FromResult(dict);
    }

    /// <summary>
    /// Produces one option per child, carrying the action parsed from that child's id. The two
    /// zero-filled dictionaries are shared by every option and serve as both EVs and frequencies,
    /// so writing to one changes all of them.
    /// </summary>
    public Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token) {
        var childrenIds = _nodeChildLookup[id];
        var strategy = new List<PlayerActionOption>();
        var dict1326 = new Dictionary<string, float>();
        var dictComboGroup = new Dictionary<string, float>();

        for (int ii = 0; ii < 1326; ii++) {
            var handString = PokerHelper.HandOrder[ii];
            dict1326.Add(handString, 0f);
        }

        for (int ii = 0; ii < 169; ii++) {
            var handString = PokerHelper.ComboGroupOrder[ii];
            dictComboGroup.Add(handString, 0f);
        }

        foreach (var childId in childrenIds) {
            var playerActionOption = new PlayerActionOption() {
                ComboEvs = dict1326,
                ComboFrequencies = dict1326,
                ComboGroupEvs = dictComboGroup,
                ComboGroupFrequencies = dictComboGroup,
                NodeId = childId,
                PlayerAction = NodeId.GetLastAction(childId, _tableSize, _sbChips, _bbChips, _ante, _straddleType, _startingStacksInChips)
            };
            strategy.Add(playerActionOption);
        }

        return Task.FromResult(strategy);
    }

    /// <summary>
    /// Accepts any input and only replaces LoadInfo; the tree stays as the constructor built it.
    /// </summary>
    public Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token) {
        LoadInfo = loadInput.LoadInfo;
        return Task.FromResult(true);
    }

    public Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress, CancellationToken cancelSolveToken, CancellationToken token) {
        throw new NotSupportedException();
    }

    public async Task<Node?> TryGetNode(string id, CancellationToken token) {
        // Returns null when the id is neither a key nor any listed child, so only ids from the
        // tree reach GetNode.
        if(!_nodeChildLookup.ContainsKey(id) && !_nodeChildLookup.Any(x => x.Value.Contains(id))) {
            return null;
        }

        return await GetNode(id, token).ConfigureAwait(false);
    }
}
