using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.LucFiles;

/// <summary>
/// A postflop solution file: compressed segments looked up by key ("flop", "turn", "river", or the
/// node id of a dealt card). Only the index and the one segment asked for are read.
/// <para>
/// Layout: [segments ...][index][int32 index length]. The index holds int32 entry count and per
/// entry: string lookup key, int64 offset, int32 length, byte transform kind, sbyte swap from,
/// sbyte swap to (suits as indexes into c d h s, -1 for Identity). Keys of suit-isomorphic spots
/// point at one stored segment and carry the suit swap that turns it into theirs. Each segment is
/// laid out as <see cref="LucPostflopSegment.FromCompressedBytes(byte[])"/> reads it.
/// </para>
/// </summary>
public sealed class LucPostflopFile(ILucFileSource source)
{
    private readonly SemaphoreSlim _indexGate = new(1, 1);
    private Dictionary<string, (long Offset, int Length, LucSegmentTransform Transform)>? _index;

    public async Task<LucPostflopSegment> LoadSegmentAsync(string lookupKey, CancellationToken token = default)
    {
        await _indexGate.WaitAsync(token).ConfigureAwait(false);
        try
        {
            _index ??= await ReadIndexAsync(token).ConfigureAwait(false);
        }
        finally
        {
            _indexGate.Release();
        }

        if (!_index.TryGetValue(lookupKey, out var entry))
            throw new KeyNotFoundException($"Segment {lookupKey} is not in the postflop file.");

        byte[] bytes = await source.ReadRangeAsync(entry.Offset, entry.Offset + entry.Length, token).ConfigureAwait(false);
        return LucPostflopSegment.FromCompressedBytes(bytes, entry.Transform);
    }

    private async Task<Dictionary<string, (long, int, LucSegmentTransform)>> ReadIndexAsync(CancellationToken token)
    {
        using BinaryReader reader = await source.ReadIndexAsync(token).ConfigureAwait(false);
        int count = reader.ReadInt32();
        Dictionary<string, (long, int, LucSegmentTransform)> index = new(count);
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString();
            long offset = reader.ReadInt64();
            int length = reader.ReadInt32();
            LucSegmentTransformKind kind = (LucSegmentTransformKind)reader.ReadByte();
            index[key] = (offset, length, new LucSegmentTransform(kind, reader.ReadSByte(), reader.ReadSByte()));
        }

        return index;
    }
}
