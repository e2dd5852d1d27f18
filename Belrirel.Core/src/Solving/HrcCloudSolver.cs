/*
 * Lazily loads preflop decision nodes from a remote HRC sim file instead of holding the whole file
 * in memory. LoadSim must run first. It copies the table that maps node ids to byte ranges, builds
 * the RawSim from the preflop info, and reads the "terminal_nodes" block to learn further node
 * ids. GetNode serves nodes from a list cache. A node with a byte range is fetched through the sim
 * manager and decoded, and an id known only from the terminal list becomes a split or end node.
 * Children, strategy and range queries are all built on GetNode.
 */
using Belrirel.Core.Sims.Interfaces;
using System.IO.Compression;
using Poker;
using Poker.Enums;
using Poker.Solvers.Hrc;
using Poker.Solvers.UniversalSolver;
using System.Net;
using Node = Poker.Solvers.Hrc.Node;
using NodeType = Poker.Solvers.Hrc.NodeType;
using PlayerActionOption = Poker.Solvers.Hrc.PlayerActionOption;

namespace Belrirel.Core.Solving;

/// <summary>
/// Lazy-loads sim nodes for cloud sims (to avoid having to load giant HRC file in memory)
/// </summary>
public class HrcCloudSolver
{
    /// <summary>
    /// Throws until LoadSim has set _rawSim; stack, position and pot lookups below depend on it.
    /// </summary>
    public RawSim Sim => _rawSim ?? throw new Exception("Sim not loaded");
    private readonly ISimManager _simManager;
    private RawSim? _rawSim;
    private CloudSimFile? _cloudSimFile;
    /// <summary>
    /// Maps each preflop node id to its byte offset and length in the cloud file, including the
    /// "terminal_nodes" block read by LoadSim.
    /// </summary>
    private Dictionary<string, (long OffsetBytes, long LengthBytes)> _preflopNodeLookup = [];
    /// <summary>
    /// Lookup keys followed by terminal ids; LoadSim appends to it without clearing, and
    /// GetNodeChildren scans it to find children.
    /// </summary>
    private readonly List<string> _allNodeIds = [];
    /// <summary>
    /// Cache of built nodes, searched linearly by Id and never evicted.
    /// </summary>
    private readonly List<Node> _nodes = [];

    public HrcCloudSolver(ISimManagerFactory simManagerFactory)
    {
        _simManager = simManagerFactory.Create();
    }

    /// <summary>
    /// Returns true on success; every failure surfaces as an exception.
    /// </summary>
    public async Task<bool> LoadSim(CloudSimFile csf, CancellationToken token)
    {
        _cloudSimFile = csf;
        _preflopNodeLookup = new(csf.LookupTable);

        _rawSim = new RawSim
        {
            Ante = csf.PreflopSimFileInfo.Ante,
            Bb = csf.PreflopSimFileInfo.BigBlind,
            Sb = csf.PreflopSimFileInfo.SmallBlind,
            Pot = csf.PreflopSimFileInfo.Pot,
            Stacks = csf.PreflopSimFileInfo.Stacks,
            Rake = csf.PreflopSimFileInfo.Rake,
            RakeCap = csf.PreflopSimFileInfo.RakeCap,
            StraddleType = csf.PreflopSimFileInfo.StraddleType
        };

        // load node ids
        var (offset, len) = _preflopNodeLookup["terminal_nodes"];
        // On an error result, a cancelled token is rethrown first, so cancellation reaches the
        // caller as OperationCanceledException rather than SolverLoadException.
        var nodeIdBytesResult = await _simManager.GetPreflopNodeBytes(offset, len, csf, token)
                                                 .ConfigureAwait(false);
        if (nodeIdBytesResult.IsError) {
            token.ThrowIfCancellationRequested();
            throw new SolverLoadException(
                "Could not load preflop node data from the server.",
                nodeIdBytesResult.Error);
        }

        // The block is an Int32 count followed by that many length-prefixed strings; each has x or
        // X replaced by c, so "r:0:x" becomes "r:0:c".
        await using var ms = new MemoryStream(nodeIdBytesResult.Value);
        using var reader = new BinaryReader(ms);
        var count = reader.ReadInt32();
        var nodeIds = new List<string>();
        for (var i = 0; i < count; i++) {
            nodeIds.Add(reader.ReadString().Replace("x", "c", StringComparison.OrdinalIgnoreCase));
        }

        _allNodeIds.AddRange(_preflopNodeLookup.Keys);
        _allNodeIds.AddRange(nodeIds);
        return true;
    }

    /// <summary>
    /// Ignores the license and always reports success.
    /// </summary>
    public Task<bool> Activate(string license)
    {
        return Task.FromResult(true);
    }

    public Task<List<string>> GetAllNodeIds()
    {
        // Returns a copy so callers cannot alter the internal id list.
        return Task.FromResult(_allNodeIds.ToList());
    }

    /// <summary>
    /// Decodes a gzip stream holding an Int32 player index, 169 range floats, a counted list of
    /// child ids, then counted lists of 169-float opponent ranges and action frequencies, into a
    /// decision node whose options line up by index with the children.
    /// </summary>
    private Node ConvertHrcNodeDataToNode(byte[] data, string nodeId)
    {
        using var memoryStream = new MemoryStream(data);
        using var zipStream = new GZipStream(memoryStream, CompressionMode.Decompress);
        using var reader = new BinaryReader(zipStream);

        // 1. Read the player index (int)
        var playerIndex = reader.ReadInt32();

        // 2. Read the player's range (169 floats)
        var playerRangeArray = new float[169];
        for (var i = 0; i < 169; i++)
        {
            playerRangeArray[i] = reader.ReadSingle();
        }

        // 3. Read child node IDs (array of strings)
        var childNodeIdsCount = reader.ReadInt32();
        var childNodeIds = new List<string>();
        for (var i = 0; i < childNodeIdsCount; i++)
        {
            childNodeIds.Add(reader.ReadString());
        }

        // 4. Read opponent ranges for each child node (array of arrays of floats)
        var opponentRangesCount = reader.ReadInt32();
        var opponentRanges = new List<List<float>>(opponentRangesCount);
        for (var i = 0; i < opponentRangesCount; i++)
        {
            opponentRanges.Add(new List<float>());
            for (var j = 0; j < 169; j++)
            {
                opponentRanges[i].Add(reader.ReadSingle());
            }
        }

        // 5. Read action frequencies for each child node (array of arrays of floats)
        var actionFrequenciesCount = reader.ReadInt32();
        var actionFrequencies = new List<List<float>>(actionFrequenciesCount);
        for (var i = 0; i < actionFrequenciesCount; i++)
        {
            actionFrequencies.Add(new List<float>());
            for (var j = 0; j < 169; j++)
            {
                actionFrequencies[i].Add(reader.ReadSingle());
            }
        }

        // The default frequency in HRC is to check/call if possible so it will always be 1-(sigma of all freqs)
        var defaultFrequencies = new List<float>(169);
        // When one frequency array fewer than children is stored, the missing one is derived per
        // combo as 1 minus the sum of the others, clamped at 0 and forced to 0 where the range is
        // 0; frequencies 0.3 and 0.5 give 0.2, while 0.7 and 0.6 give 0.
        if (actionFrequencies.Count < opponentRanges.Count)
        {
            for (var index = 0; index < 169; index++)
            {
                if (playerRangeArray[index] == 0)
                {
                    defaultFrequencies.Add(0);
                    continue;
                }
                var sumFreq = actionFrequencies.Sum(s => s[index]);
                var freq = Math.Max(0, 1 - sumFreq);
                defaultFrequencies.Add(freq);
            }
            // Added only when the default was left out, so actionFrequencies matches opponentRanges
            // and childNodeIds, which the loop below indexes with the same counter.
            actionFrequencies.Add(defaultFrequencies);
        }
        reader.Close();
        zipStream.Close();
        memoryStream.Close();

        // Action options
        var playerAtNode = PokerHelper.GetAbsolutePositions(_rawSim!.Stacks.Length, _rawSim.StraddleType)[playerIndex];

        var strategy = new List<PlayerActionOption>();

        // the new node id is consistent with PioSolver reports: e.g., "r:0:ai"
        var nodeParts = childNodeIds.Select(c => $"{nodeId}:{c.Replace("R", "b").Replace("X", "c").ToLowerInvariant()}").ToList();
        // The same counter indexes frequencies, opponent ranges, raw child ids and the built ids,
        // so all four must be at least this long.
        for (var childNodeCount = 0; childNodeCount < actionFrequencies.Count; childNodeCount++)
        {
            var freqs = actionFrequencies[childNodeCount];
            var evs = opponentRanges[childNodeCount];
            var childId = childNodeIds[childNodeCount].ToUpperInvariant();
            // Only bets and raises carry an amount, taken by parsing everything after the first
            // letter as an integer ("R250" gives 250); a decimal amount makes int.Parse throw.
            var actionAmount = 0f;
            if (childId.StartsWith('B') || childId.StartsWith('R'))
            {
                var actionParts = childId;
                actionAmount = int.Parse(actionParts[1..actionParts.Length]);
            }
            var action = childId.ToLowerInvariant()[0] switch
            {
                'f' => ActionType.Fold,
                'x' => ActionType.Check,
                'c' => ActionType.Call,
                'b' => ActionType.Bet,
                'r' => ActionType.Raise,
                _ => throw new Exception("Invalid action type")
            };

            // The opponent-range arrays are stored as the option's Evs.
            strategy.Add(new PlayerActionOption
            {
                ActionAmount = actionAmount,
                ActionType = action,
                Evs = evs.ToList(),
                Frequencies = freqs.ToList(),
                NodeId = nodeParts[childNodeCount],
            });
        }

        // The pot is the sim's starting pot for every node, not one that grows along the path.
        return new Node
        {
            ActingPlayerRange = playerRangeArray.ToList(),
            ActingPlayerStrategy = strategy,
            ChildrenIds = nodeParts,
            Id = nodeId,
            Player = playerAtNode,
            Pot = _rawSim!.Pot,
            Street = Street.Preflop,
            Type = NodeType.PlayerDecision,
        };
    }

    /// <summary>
    /// Cached nodes are returned first; otherwise the id is either fetched and decoded, or
    /// synthesized if it is only a terminal id, or rejected.
    /// </summary>
    public async Task<Node> GetNode(string id, CancellationToken token)
    {
        if (_nodes.Any(n => n.Id == id))
        {
            return _nodes.First(n => n.Id == id);
        }

        if (!_preflopNodeLookup.TryGetValue(id, out var offset))
        {
            // post flop node things needed for sim
            if (!_allNodeIds.Contains(id)) {
                // Ids found in neither the lookup nor the terminal list are reported as a NotFound
                // API error.
                throw new SolverLoadException(
                    "Could not load preflop node data from the server.",
                    new Belrirel.Results.ApiError(
                        Belrirel.Results.ApiErrorKind.GeneralError,
                        $"Could not load preflop node data for '{id}' from the server.",
                        HttpStatusCode.NotFound));
            }

            // we should only get here if the sim is finished. Just needs postflop stuff now
            var remainingPlayers = NodeId.GetActivePlayersAtNode(id, Sim.Stacks.Length, Sim.StraddleType);

            // More than one active player makes the node a split point for postflop play;
            // otherwise the hand has ended.
            var node = new Node
            {
                Id = id,
                Pot = _rawSim!.Pot,
                Street = Street.Preflop,
                Type = remainingPlayers.Count > 1 ? NodeType.SplitNode : NodeType.EndNode,
            };

            _nodes.Add(node);
            return node;
        }
        var (offsetBytes, lenBytes) = offset;
        // Unlike LoadSim, this error path does not check the token before throwing.
        var nodeDataResult = await _simManager.GetPreflopNodeBytes(offsetBytes, lenBytes, _cloudSimFile!, token)
                                              .ConfigureAwait(false);
        if (nodeDataResult.IsError)
        {
            throw new SolverLoadException("Could not load preflop node data from the server.", nodeDataResult.Error);
        }
        var constructedNode = ConvertHrcNodeDataToNode(nodeDataResult.Value, id);
        _nodes.Add(constructedNode);
        return constructedNode;
    }
    
    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        // Direct children only: an id must start with id plus ":" and have exactly one more
        // segment, so "r:0" matches "r:0:f" but neither "r:0:f:c" nor "r:01".
        var possibleConnectedIds = _allNodeIds.Where(n => n.StartsWith(id + ":") && n.Split(':').Length == id.Split(':').Length + 1).ToList();
        // Children are ordered by the first letter of their last segment as r, 0, f, x, c, b, and
        // any other letter throws; bets are then sorted by their parsed amount, so b250 comes
        // before b500.
        possibleConnectedIds = possibleConnectedIds
                               .OrderBy(childId => childId.Split(':').Last()[0] switch
                               {
                                   'r' => 0,
                                   '0' => 1,
                                   'f' => 2,
                                   'x' => 3,
                                   'c' => 4,
                                   'b' => 5,
                                   _ => throw new ArgumentOutOfRangeException()
                               })
                               .ThenBy(childId => childId.Split(':').Last()[0] switch
                               {
                                   'b' => float.Parse(childId.Split(':').Last()[1..childId.Split(':').Last().Length]),
                                   _ => 0
                               }).ToList();
        var nodes = new List<Node>();
        // Nodes are awaited one by one, each possibly fetching from the server, and keep the
        // sorted order.
        foreach (var possibleConnectedId in possibleConnectedIds)
        {
            nodes.Add(await GetNode(possibleConnectedId, token).ConfigureAwait(false));
        }

        return nodes;
    }

    /// <summary>
    /// The range of playerPosition at id is the acting range if that player acts here, all ones if
    /// the player has not acted on the path, or else the range at their last decision scaled by the
    /// frequency of the option leading toward id.
    /// </summary>
    public async Task<List<float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        var node = await GetNode(id, token).ConfigureAwait(false);
        if (node.Player == playerPosition)
        {
            return node.ActingPlayerRange;
        }

        var nodeParts = id.Split(':').ToList();
        // Holds the id one step below the current node; the first pass loads id itself, whose
        // player is already known to differ, so it is set before any match.
        var lastNodeId = "";

        var playersAtNode = NodeId.PlayersWithActions(id, Sim.Stacks.Length, Sim.StraddleType);
            
        if (!playersAtNode.Contains(playerPosition))
        {
            return Enumerable.Repeat(1.0f, 169).ToList();
        }

        while (true)
        {
            var currentNodeId = string.Join(':', nodeParts);
            // The walk stops at the root "r" without inspecting it and falls through to the
            // all-ones range.
            if (currentNodeId == "r")
            {
                break;
            }

            var node2 = await GetNode(currentNodeId, token).ConfigureAwait(false);

            if (node2.Player == playerPosition)
            {
                var rangeBeforeDecision = node2.ActingPlayerRange;
                var strategyAtNode = await GetStrategy(currentNodeId, token).ConfigureAwait(false);
                // First throws if no option at that decision leads to lastNodeId.
                var oldPlayerOption = strategyAtNode.First(s => s.NodeId == lastNodeId);

                var newRange1 = new List<float>();
                // Scales combo by combo; a range of 0.8 with frequency 0.5 gives 0.4.
                for (var index = 0; index < oldPlayerOption.Frequencies.Count; index++)
                {
                    var frequencyAtCombo = oldPlayerOption.Frequencies[index];
                    newRange1.Add(rangeBeforeDecision[index] * frequencyAtCombo);
                }
                return newRange1;
            }
            lastNodeId = currentNodeId;
            nodeParts.RemoveAt(nodeParts.Count - 1);
        }

        // rare error case, we basically just give the full range so that the EVs and Freqs calculated don't cause the entire sim to fail
        var ret = new List<float>(169);
        for (var index = 0; index < 169; index++)
        {
            ret.Add(1f);
        }

        return ret;
    }

    public async Task<List<PlayerActionOption>> GetStrategy(string nodeId, CancellationToken token)
    {
        var node = await GetNode(nodeId, token).ConfigureAwait(false);
        if (node.Type != NodeType.PlayerDecision)
        {
            return [];
        }
        // Sorted by the integer value of ActionType and then by amount into a new list, leaving
        // the node's own list unchanged.
        return node.ActingPlayerStrategy.OrderBy(s => (int)s.ActionType).ThenBy(s => s.ActionAmount).ToList();
    }

    public Task<Dictionary<AbsolutePosition, float>> GetStartingStacks()
    {
        // Stacks are paired with positions by seat index; a repeated position would make
        // Dictionary.Add throw.
        var positions = PokerHelper.GetAbsolutePositions(Sim.Stacks.Length, Sim.StraddleType);
        var startingStacks = new Dictionary<AbsolutePosition, float>();
        for (var index = 0; index < Sim.Stacks.Length; index++)
        {
            var stack = Sim.Stacks[index];
            var position = positions[index];
            startingStacks.Add(position, stack);
        }

        return Task.FromResult(startingStacks);
    }
}
