using Poker.Enums;
using Poker.Solvers.LucFiles.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.LucFiles;

/// <summary>
/// Reads a preflop solution file node by node through an <see cref="ILucFileSource"/>. Only the
/// index is read up front; each node is read by its own byte range when first asked for, then kept.
/// <para>
/// Layout: [node records ...][index][int32 index length]. The index holds the metadata (int32
/// Version, int32 FormatStreet, int32 Pot, int32 stack count and that many int32 Stacks in
/// preflop seat order, int32 BigBlind, int32 SmallBlind, int32 Ante, float Rake, int32 RakeCap,
/// int32 StraddleType), then int32 node count and per node: string id, int64 offset, int32
/// length. A node record holds byte type and int32 pot; a decision node goes on with byte
/// player (AbsolutePosition), 169 float range of the acting player (combo group order), int32
/// option count and per option: string child node id, byte ActionType, float amount, 169 float
/// frequencies, 169 float evs.
/// </para>
/// </summary>
public sealed class LucPreflopReader(ILucFileSource source)
{
    private readonly SemaphoreSlim _indexGate = new(1, 1);
    private readonly ConcurrentDictionary<string, LucPreflopNode> _nodes = new();
    private LucPreflopMetadata? _metadata;
    private Dictionary<string, (long Offset, int Length)>? _lookup;
    private List<string> _nodeIds = [];

    public async Task<IReadOnlyList<string>> GetAllNodeIdsAsync(CancellationToken token = default)
    {
        await EnsureIndexAsync(token).ConfigureAwait(false);
        return _nodeIds;
    }

    public async Task<LucPreflopMetadata> GetMetadataAsync(CancellationToken token = default)
    {
        await EnsureIndexAsync(token).ConfigureAwait(false);
        return _metadata!;
    }

    /// <summary>
    /// Stacks in chips, keyed by the seat each stack belongs to.
    /// </summary>
    public async Task<Dictionary<AbsolutePosition, float>> GetStartingStacksAsync(CancellationToken token = default)
    {
        LucPreflopMetadata metadata = await GetMetadataAsync(token).ConfigureAwait(false);
        return PokerHelper.MapStacksToPositions(metadata.Stacks, metadata.StraddleType);
    }

    public async Task<LucPreflopNode> GetNodeAsync(string id, CancellationToken token = default)
    {
        return await TryGetNodeAsync(id, token).ConfigureAwait(false)
            ?? throw new KeyNotFoundException($"Node {id} is not in the preflop file.");
    }

    public async Task<LucPreflopNode?> TryGetNodeAsync(string id, CancellationToken token = default)
    {
        await EnsureIndexAsync(token).ConfigureAwait(false);
        if (_nodes.TryGetValue(id, out LucPreflopNode? cached))
            return cached;
        if (!_lookup!.TryGetValue(id, out var entry))
            return null;

        byte[] bytes = await source.ReadRangeAsync(entry.Offset, entry.Offset + entry.Length, token).ConfigureAwait(false);
        return _nodes.GetOrAdd(id, ReadNode(id, bytes));
    }

    public async Task<IReadOnlyList<LucPreflopNode>> GetNodeChildrenAsync(string id, CancellationToken token = default)
    {
        LucPreflopNode node = await GetNodeAsync(id, token).ConfigureAwait(false);
        List<LucPreflopNode> children = [];
        foreach (string childId in node.ChildrenIds)
            children.Add(await GetNodeAsync(childId, token).ConfigureAwait(false));
        return children;
    }

    public async Task<IReadOnlyList<LucPreflopActionOption>> GetStrategyAsync(string id, CancellationToken token = default)
    {
        return (await GetNodeAsync(id, token).ConfigureAwait(false)).ActingPlayerStrategy;
    }

    /// <summary>
    /// The range a seat holds at a node, per combo group. The file stores a seat's range only
    /// where it acts, so this takes the seat's last decision on the way to the node: its range
    /// there, narrowed by the frequencies of the option taken when that decision lies before the
    /// node. A seat that has not acted yet holds every hand.
    /// </summary>
    public async Task<IReadOnlyList<float>> GetPlayerComboGroupRangeAtNodeAsync(AbsolutePosition position, string id, CancellationToken token = default)
    {
        string[] segments = id.Split(':');
        for (int count = segments.Length; count > 0; count--)
        {
            LucPreflopNode? node = await TryGetNodeAsync(string.Join(':', segments, 0, count), token).ConfigureAwait(false);
            if (node is null || node.Type != LucPreflopNodeType.Decision || node.Player != position)
                continue;
            if (node.Id == id)
                return node.ActingPlayerRange;

            LucPreflopActionOption taken = node.ActingPlayerStrategy.First(option => id == option.NodeId || id.StartsWith(option.NodeId + ":", StringComparison.Ordinal));
            return node.ActingPlayerRange.Zip(taken.Frequencies, (weight, frequency) => weight * frequency).ToList();
        }

        return Enumerable.Repeat(1f, PokerHelper.TWO_CARD_COMBO_GROUP_COUNT).ToList();
    }

    private async Task EnsureIndexAsync(CancellationToken token)
    {
        if (_lookup is not null)
            return;

        await _indexGate.WaitAsync(token).ConfigureAwait(false);
        try
        {
            if (_lookup is not null)
                return;

            using BinaryReader reader = await source.ReadIndexAsync(token).ConfigureAwait(false);
            int version = reader.ReadInt32();
            int formatStreet = reader.ReadInt32();
            int pot = reader.ReadInt32();
            int[] stacks = new int[reader.ReadInt32()];
            for (int i = 0; i < stacks.Length; i++)
                stacks[i] = reader.ReadInt32();
            _metadata = new LucPreflopMetadata(version, formatStreet, pot, stacks,
                BigBlind: reader.ReadInt32(),
                SmallBlind: reader.ReadInt32(),
                Ante: reader.ReadInt32(),
                Rake: reader.ReadSingle(),
                RakeCap: reader.ReadInt32(),
                StraddleType: (StraddleType)reader.ReadInt32());

            int nodeCount = reader.ReadInt32();
            Dictionary<string, (long, int)> lookup = new(nodeCount);
            List<string> nodeIds = new(nodeCount);
            for (int i = 0; i < nodeCount; i++)
            {
                string nodeId = reader.ReadString();
                lookup[nodeId] = (reader.ReadInt64(), reader.ReadInt32());
                nodeIds.Add(nodeId);
            }

            _nodeIds = nodeIds;
            _lookup = lookup;
        }
        finally
        {
            _indexGate.Release();
        }
    }

    private static LucPreflopNode ReadNode(string id, byte[] bytes)
    {
        using BinaryReader reader = new(new MemoryStream(bytes), Encoding.UTF8);
        LucPreflopNodeType type = (LucPreflopNodeType)reader.ReadByte();
        int pot = reader.ReadInt32();
        if (type != LucPreflopNodeType.Decision)
            return new LucPreflopNode { Id = id, Type = type, Pot = pot };

        AbsolutePosition player = (AbsolutePosition)reader.ReadByte();
        float[] range = ReadComboGroupFloats(reader);
        LucPreflopActionOption[] options = new LucPreflopActionOption[reader.ReadInt32()];
        for (int i = 0; i < options.Length; i++)
        {
            options[i] = new LucPreflopActionOption
            {
                NodeId = reader.ReadString(),
                ActionType = (ActionType)reader.ReadByte(),
                ActionAmount = reader.ReadSingle(),
                Frequencies = ReadComboGroupFloats(reader),
                Evs = ReadComboGroupFloats(reader),
            };
        }

        return new LucPreflopNode
        {
            Id = id,
            Type = type,
            Pot = pot,
            Player = player,
            ActingPlayerRange = range,
            ActingPlayerStrategy = options,
            ChildrenIds = options.Select(option => option.NodeId).ToArray(),
        };
    }

    private static float[] ReadComboGroupFloats(BinaryReader reader)
    {
        float[] values = new float[PokerHelper.TWO_CARD_COMBO_GROUP_COUNT];
        for (int i = 0; i < values.Length; i++)
            values[i] = reader.ReadSingle();
        return values;
    }
}
