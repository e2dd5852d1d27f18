using Poker.Enums;
using Poker.Solvers.LucFiles.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ZstdSharp;

namespace Poker.Solvers.LucFiles;

/// <summary>
/// One solved postflop tree, read whole into memory.
/// <para>
/// Segment bytes: byte <see cref="LucSegmentCompression"/>, byte <see cref="LucSegmentPayloadEncoding"/>,
/// then the compressed payload. The payload holds: 5 float result (EvOop, EvIp, OopMes, IpMes,
/// ExploitableFor); string board ("Ks 7d 2c"), int32 effective stack, int32 chips out OOP, int32
/// chips out IP, int32 pot; the OOP and then the IP starting range; string node ids separated by
/// spaces, each parent before its children; int32 decision node count, then per decision node in
/// id order int32 row count and the rows, one per child in id order, where a left-out last row is
/// what each hand's frequencies leave over; the OOP evs of every end and split node in id order,
/// then the IP evs likewise.
/// </para>
/// <para>
/// Every value array covers the 1326 combos of PokerHelper.HandOrder. LegacyF32 writes all 1326 as
/// float. MaskedQuantizedV1 writes a starting range as a 166-byte mask (bit i % 8 of byte i / 8 set
/// for combo i) and a uint16 per set combo, and writes rows and evs only for the combos in the
/// starting range of their player (the acting player for rows); frequencies are uint16 over 65535,
/// evs stay float.
/// </para>
/// </summary>
public sealed partial class LucPostflopSegment
{
    private const int HandCount = 1326;

    /// <summary>
    /// For each combo, the combos that share a card with it, itself included.
    /// </summary>
    private static readonly Lazy<int[][]> BlockedHands = new(() =>
    {
        var hands = PokerHelper.HandOrder;
        return hands.Select(hero => Enumerable.Range(0, HandCount)
            .Where(j => hands[j].Contains(hero[..2], StringComparison.Ordinal) || hands[j].Contains(hero[2..], StringComparison.Ordinal))
            .ToArray()).ToArray();
    });

    private readonly List<string> _board;
    private readonly int _effectiveStack;
    private readonly int _chipsOutOop;
    private readonly int _chipsOutIp;
    private readonly int _pot;
    private readonly int[]? _permutation;
    private readonly Dictionary<RelativePosition, float[]> _startingRanges = [];
    private readonly List<string> _nodeIds = [];
    private readonly Dictionary<string, LucPostflopNode> _nodes = [];
    private readonly Dictionary<string, List<string>> _children = [];
    private readonly Dictionary<string, float[][]> _strategies = [];
    private readonly Dictionary<RelativePosition, Dictionary<string, float[]>> _evs = new() { [RelativePosition.OOP] = [], [RelativePosition.IP] = [] };
    private readonly ConcurrentDictionary<(RelativePosition, string), float[]> _ranges = new();
    private readonly ConcurrentDictionary<string, (float RangeTotal, float[] ActionTotals)> _actorTotals = new();

    public LucPostflopResult Result { get; }

    private LucPostflopSegment(BinaryReader reader, LucSegmentPayloadEncoding encoding, LucSegmentTransform transform)
    {
        _permutation = SwapPermutation(transform);
        Result = new LucPostflopResult
        {
            EvOop = reader.ReadSingle(),
            EvIp = reader.ReadSingle(),
            OopMes = reader.ReadSingle(),
            IpMes = reader.ReadSingle(),
            ExploitableFor = reader.ReadSingle(),
        };
        _board = reader.ReadString().Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(card => SwapSuits(card, transform)).ToList();
        _effectiveStack = reader.ReadInt32();
        _chipsOutOop = reader.ReadInt32();
        _chipsOutIp = reader.ReadInt32();
        _pot = reader.ReadInt32();

        // Masks and rows are read in stored combo order; the suit swap is applied as each array is
        // kept.
        float[] storedOop = ReadStartingRange(reader, encoding);
        float[] storedIp = ReadStartingRange(reader, encoding);
        Dictionary<RelativePosition, float[]> storedRanges = new() { [RelativePosition.OOP] = storedOop, [RelativePosition.IP] = storedIp };
        _startingRanges[RelativePosition.OOP] = Swap(storedOop);
        _startingRanges[RelativePosition.IP] = Swap(storedIp);

        foreach (string storedId in reader.ReadString().Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string id = SwapSuits(storedId, transform);
            _nodeIds.Add(id);
            _children[id] = [];
            if (Parent(id) is string parent)
                _children[parent].Add(id);
        }

        foreach (string id in _nodeIds)
            _nodes[id] = CreateNode(id);

        List<string> decisionIds = _nodeIds.Where(id => Actor(id) is not null).ToList();
        int decisionCount = reader.ReadInt32();
        for (int i = 0; i < decisionCount; i++)
        {
            string id = decisionIds[i];
            float[] mask = storedRanges[Actor(id)!.Value];
            List<float[]> rows = [];
            int rowCount = reader.ReadInt32();
            for (int row = 0; row < rowCount; row++)
                rows.Add(ReadValues(reader, encoding, mask, true));

            if (rows.Count < _children[id].Count)
            {
                float[] rest = new float[HandCount];
                float[] saved = new float[rows.Count];
                for (int hand = 0; hand < HandCount; hand++)
                {
                    if (mask[hand] == 0)
                        continue;
                    for (int row = 0; row < rows.Count; row++)
                        saved[row] = rows[row][hand];
                    rest[hand] = PokerHelper.ReconstructMissingStrategyFrequency(saved);
                    for (int row = 0; row < rows.Count; row++)
                        rows[row][hand] = saved[row];
                }
                rows.Add(rest);
            }

            _strategies[id] = rows.Select(Swap).ToArray();
        }

        foreach (RelativePosition position in new[] { RelativePosition.OOP, RelativePosition.IP })
        {
            foreach (string id in _nodeIds.Where(id => _nodes[id].Type is LucPostflopNodeType.End or LucPostflopNodeType.Split))
                _evs[position][id] = Swap(ReadValues(reader, encoding, storedRanges[position], false));
        }
    }

    /// <summary>
    /// Reads segment bytes as laid out above, standing alone or cut from a postflop file.
    /// </summary>
    public static LucPostflopSegment FromCompressedBytes(byte[] bytes) => FromCompressedBytes(bytes, LucSegmentTransform.Identity);

    internal static LucPostflopSegment FromCompressedBytes(byte[] bytes, LucSegmentTransform transform)
    {
        MemoryStream compressed = new(bytes, 2, bytes.Length - 2);
        using Stream payload = (LucSegmentCompression)bytes[0] switch
        {
            LucSegmentCompression.Gzip => new GZipStream(compressed, CompressionMode.Decompress),
            LucSegmentCompression.Zstd => new DecompressionStream(compressed),
            var other => throw new NotSupportedException($"Unknown segment compression {other}."),
        };
        using BinaryReader reader = new(payload, Encoding.UTF8);
        return new LucPostflopSegment(reader, (LucSegmentPayloadEncoding)bytes[1], transform);
    }

    public Task<LucPostflopNode> GetNodeAsync(string id, CancellationToken token = default) => Task.FromResult(_nodes[id]);

    public Task<LucPostflopNode?> TryGetNodeAsync(string id, CancellationToken token = default) => Task.FromResult(_nodes.GetValueOrDefault(id));

    /// <summary>
    /// A split node whose cards are not in this segment gets one child per card left in the deck,
    /// each a node of the next street with nothing invested yet.
    /// </summary>
    public Task<IReadOnlyList<LucPostflopNode>> GetNodeChildrenAsync(string id, CancellationToken token = default)
    {
        LucPostflopNode node = _nodes[id];
        if (node.Type != LucPostflopNodeType.Split || _children[id].Count > 0)
            return Task.FromResult<IReadOnlyList<LucPostflopNode>>(_children[id].Select(child => _nodes[child]).ToList());

        List<LucPostflopNode> cards = PokerHelper.GetNewDeck()
            .Where(card => !node.Board.Contains(card))
            .Select(card => new LucPostflopNode
            {
                Id = $"{id}:{card}",
                Type = NodeType($"{id}:{card}"),
                Board = [.. node.Board, card],
                StartingPot = node.CurrentPot,
            })
            .ToList();
        return Task.FromResult<IReadOnlyList<LucPostflopNode>>(cards);
    }

    /// <summary>
    /// Rows per child in the order of GetNodeChildrenAsync, each holding 1326 combo frequencies.
    /// </summary>
    public Task<float[][]> GetStrategyAsync(string id, CancellationToken token = default) => Task.FromResult(_strategies[id]);

    /// <summary>
    /// The combo weights a player still holds at the node: the starting range times the frequency
    /// of every action that player took on the way. Returns a copy.
    /// </summary>
    public Task<float[]> GetRangeAsync(RelativePosition position, string id, CancellationToken token = default) => Task.FromResult(Range(position, id).ToArray());

    public Task<int> GetEffectiveStackAsync(CancellationToken token = default) => Task.FromResult(_effectiveStack);

    public Task<IReadOnlyList<string>> GetAllNodeIdsAsync(Street? street, CancellationToken token = default)
    {
        IReadOnlyList<string> ids = street is null
            ? _nodeIds
            : _nodeIds.Where(id => PokerHelper.GetStreetFromCardCount(_board.Count + CardRegex().Matches(id).Count) == street).ToList();
        return Task.FromResult(ids);
    }

    /// <summary>
    /// For each combo, the opponent weight it can meet at the node (cards shared with the combo
    /// left out) times the combo's own weight.
    /// </summary>
    public Task<float[]> GetMatchupsAsync(RelativePosition position, string id, CancellationToken token = default)
    {
        float[] hero = Range(position, id);
        float[] opponent = Range(Other(position), id);
        float opponentTotal = opponent.Sum();
        float[] matchups = new float[HandCount];
        for (int hand = 0; hand < HandCount; hand++)
        {
            if (hero[hand] != 0)
                matchups[hand] = hero[hand] * (opponentTotal - BlockedHands.Value[hand].Sum(blocked => opponent[blocked]));
        }
        return Task.FromResult(matchups);
    }

    /// <summary>
    /// Each combo's EV at the node, walking down to the stored end and chance evs: own actions are
    /// weighted by the combo's own frequencies, the opponent's by how often the opponent's range,
    /// less the combos that share a card, takes each action. chipsOut is added to every combo.
    /// </summary>
    public Task<float[]> CalcEvAsync(RelativePosition position, string id, int chipsOut = 0, CancellationToken token = default)
    {
        return Task.Run(() =>
        {
            float[] evs = new float[HandCount];
            Parallel.For(0, HandCount, new ParallelOptions { CancellationToken = token },
                hand => evs[hand] = HandEv(position, id, hand, 1f) + chipsOut);
            return evs;
        }, token);
    }

    private float HandEv(RelativePosition position, string id, int hand, float reach)
    {
        if (reach == 0)
            return 0;

        List<string> children = _children[id];
        if (children.Count == 0)
        {
            float ev = _evs[position][id][hand];
            return float.IsNormal(ev) ? ev * reach : 0;
        }

        if (Actor(id) is not RelativePosition actor)
            return children.Sum(child => HandEv(position, child, hand, reach));

        float[][] strategy = _strategies[id];
        float[] actorRange = Range(actor, id);
        var totals = actor == position ? default : ActorTotals(id);
        float rangeTotal = totals.RangeTotal;
        if (actor != position)
        {
            foreach (int blocked in BlockedHands.Value[hand])
                rangeTotal -= actorRange[blocked];
        }

        float result = 0;
        for (int i = 0; i < children.Count; i++)
        {
            float childReach;
            if (actor == position)
            {
                childReach = reach * strategy[i][hand];
            }
            else
            {
                float actionTotal = totals.ActionTotals[i];
                foreach (int blocked in BlockedHands.Value[hand])
                    actionTotal -= actorRange[blocked] * strategy[i][blocked];
                childReach = rangeTotal == 0 ? 0 : reach * actionTotal / rangeTotal;
            }
            result += HandEv(position, children[i], hand, childReach);
        }
        return result;
    }

    private (float RangeTotal, float[] ActionTotals) ActorTotals(string id) => _actorTotals.GetOrAdd(id, nodeId =>
    {
        float[] range = Range(Actor(nodeId)!.Value, nodeId);
        float[][] strategy = _strategies[nodeId];
        return (range.Sum(), strategy.Select(row => row.Select((frequency, hand) => frequency * range[hand]).Sum()).ToArray());
    });

    private float[] Range(RelativePosition position, string id) => _ranges.GetOrAdd((position, id), key =>
    {
        if (Parent(id) is not string parent)
            return _startingRanges[position];

        float[] range = Range(position, parent);
        if (Actor(parent) != position)
            return range;

        float[] row = _strategies[parent][_children[parent].IndexOf(id)];
        return range.Select((weight, hand) => weight * row[hand]).ToArray();
    });

    private LucPostflopNode CreateNode(string id)
    {
        List<Dictionary<string, int>> streets = LucPostflopNodeUtilities.ChipsOutOnStreets(id, _chipsOutOop, _chipsOutIp);
        LucPostflopNodeType type = NodeType(id);
        List<string> board = [.. _board, .. CardRegex().Matches(id).Select(match => match.Value)];
        return new LucPostflopNode
        {
            Id = id,
            Type = type,
            Board = board,
            OopChipsInvested = streets[^1]["OOP"],
            IpChipsInvested = streets[^1]["IP"],
            // Chips of the earlier streets in this segment are in the pot by the current street.
            StartingPot = _pot + streets.SkipLast(1).Sum(street => street["OOP"] + street["IP"]),
            ChildCount = type == LucPostflopNodeType.Split && _children[id].Count == 0 ? 52 - board.Count : _children[id].Count,
        };
    }

    private LucPostflopNodeType NodeType(string id) =>
        LucPostflopNodeUtilities.GetNodeType(id, _effectiveStack, _board.Count == 0, true, _board.Count);

    private RelativePosition? Actor(string id) => _nodes[id].Type switch
    {
        LucPostflopNodeType.OopDecision => RelativePosition.OOP,
        LucPostflopNodeType.IpDecision => RelativePosition.IP,
        _ => null,
    };

    private string? Parent(string id)
    {
        int colon = id.LastIndexOf(':');
        return colon > 0 && _children.ContainsKey(id[..colon]) ? id[..colon] : null;
    }

    private static RelativePosition Other(RelativePosition position) => position == RelativePosition.IP ? RelativePosition.OOP : RelativePosition.IP;

    private static float[] ReadStartingRange(BinaryReader reader, LucSegmentPayloadEncoding encoding)
    {
        if (encoding == LucSegmentPayloadEncoding.LegacyF32)
            return ReadValues(reader, encoding, null, true);

        byte[] bits = reader.ReadBytes((HandCount + 7) / 8);
        float[] mask = Enumerable.Range(0, HandCount).Select(hand => (bits[hand / 8] >> (hand % 8) & 1) == 1 ? 1f : 0f).ToArray();
        return ReadValues(reader, encoding, mask, true);
    }

    private static float[] ReadValues(BinaryReader reader, LucSegmentPayloadEncoding encoding, float[]? mask, bool isFrequency)
    {
        float[] values = new float[HandCount];
        for (int hand = 0; hand < HandCount; hand++)
        {
            if (encoding == LucSegmentPayloadEncoding.LegacyF32)
                values[hand] = reader.ReadSingle();
            else if (encoding != LucSegmentPayloadEncoding.MaskedQuantizedV1)
                throw new NotSupportedException($"Unknown segment payload encoding {encoding}.");
            else if (mask![hand] != 0)
                values[hand] = isFrequency ? reader.ReadUInt16() / 65535f : reader.ReadSingle();
        }
        return values;
    }

    /// <summary>
    /// For each combo, the combo with the two suits of the transform exchanged; null for Identity.
    /// </summary>
    private static int[]? SwapPermutation(LucSegmentTransform transform)
    {
        if (transform.Kind == LucSegmentTransformKind.Identity)
            return null;

        var hands = PokerHelper.HandOrder;
        Dictionary<string, int> index = [];
        for (int hand = 0; hand < HandCount; hand++)
        {
            index[hands[hand]] = hand;
            index[hands[hand][2..] + hands[hand][..2]] = hand;
        }
        return hands.Select(hand => index[SwapSuits(hand, transform)]).ToArray();
    }

    private float[] Swap(float[] values)
    {
        if (_permutation is null)
            return values;

        float[] swapped = new float[HandCount];
        for (int hand = 0; hand < HandCount; hand++)
            swapped[_permutation[hand]] = values[hand];
        return swapped;
    }

    /// <summary>
    /// Exchanges the two suits of the transform in every card of the text (board cards, combos and
    /// the card segments of node ids); actions such as "c" are left alone.
    /// </summary>
    private static string SwapSuits(string text, LucSegmentTransform transform)
    {
        if (transform.Kind == LucSegmentTransformKind.Identity)
            return text;

        string from = PokerHelper.SUITS[transform.SwapFrom];
        string to = PokerHelper.SUITS[transform.SwapTo];
        return CardRegex().Replace(text, card => card.Value[..1] + (card.Value[1..] == from ? to : card.Value[1..] == to ? from : card.Value[1..]));
    }

    [GeneratedRegex("[AKQJT2-9][cdhs]")]
    private static partial Regex CardRegex();
}
