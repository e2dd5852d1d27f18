/*
 * Builds in-memory LUC test files. Payload writes a flop sim's body with BinaryWriter: the header,
 * both players' ranges, the node list, IP's stored frequencies, then each player's EV rows. Values
 * picks how each row is encoded. Gzip compresses a payload, LucFile appends an index and its
 * length, and MemorySource serves the finished bytes by range.
 */
using System.IO.Compression;
using Poker.Solvers.LucFiles;

namespace Poker.Solvers.LucFiles.Tests;

/// <summary>
/// Each read returns a new array copied from the slice [start, endExclusive).
/// </summary>
sealed class MemorySource(byte[] data) : ILucFileSource
{
    public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);

    public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) =>
        Task.FromResult(data[(int)start..(int)endExclusive]);
}

static class TestFiles
{
    /// <summary>
    /// Flop Ks 7d 2c, stack 100: OOP always shoves (no row stored), IP calls a quarter of the time
    /// (fold row left out). OOP wins 4 after a call and 8 after a fold.
    /// </summary>
    public static byte[] Payload(bool masked, Func<int, float> oop, Func<int, float> ip)
    {
        var stream = new MemoryStream();
        var w = new BinaryWriter(stream);
        for (int i = 0; i < 5; i++) w.Write(0f);
        w.Write("Ks 7d 2c"); w.Write(100); w.Write(0); w.Write(0); w.Write(10);
        foreach (var range in new[] { oop, ip })
        {
            // In masked mode a 166-byte bitmap comes before each range row. Bit b*8+bit is set
            // when that hand has nonzero weight, and bits at or past TWO_CARD_HANDS_COUNT stay 0.
            if (masked)
                for (int b = 0; b < 166; b++)
                    w.Write((byte)Enumerable.Range(0, 8).Sum(bit => b * 8 + bit < PokerHelper.TWO_CARD_HANDS_COUNT && range(b * 8 + bit) != 0 ? 1 << bit : 0));
            Values(w, masked, range, range, true);
        }
        w.Write("r r:0 r:0:b100 r:0:b100:c r:0:b100:f");
        w.Write(2); w.Write(0); w.Write(1);
        Values(w, masked, ip, _ => 0.25f, true);
        foreach (var (range, call, fold) in new[] { (oop, 4f, 8f), (ip, 0f, 0f) })
        {
            Values(w, masked, range, _ => call, false);
            Values(w, masked, range, _ => fold, false);
        }
        return stream.ToArray();
    }

    static void Values(BinaryWriter w, bool masked, Func<int, float> mask, Func<int, float> value, bool frequency)
    {
        // Unmasked rows hold one float per hand, whatever the frequency flag. Masked rows skip
        // zero-weight hands and store frequencies as ushorts scaled by 65535, so 0.25 becomes
        // round(16383.75) = 16384.
        for (int i = 0; i < PokerHelper.TWO_CARD_HANDS_COUNT; i++)
        {
            if (!masked) w.Write(value(i));
            else if (mask(i) != 0 && frequency) w.Write((ushort)Math.Round(value(i) * 65535));
            else if (mask(i) != 0) w.Write(value(i));
        }
    }

    public static byte[] Gzip(byte[] payload)
    {
        var stream = new MemoryStream();
        // The using block must close the GZipStream before ToArray so that its final block and
        // footer reach the MemoryStream.
        using (var gzip = new GZipStream(stream, CompressionLevel.Fastest)) gzip.Write(payload);
        return stream.ToArray();
    }

    /// <summary>
    /// Data, then the index written by <paramref name="index"/>, then the index length.
    /// </summary>
    public static byte[] LucFile(byte[] data, Action<BinaryWriter> index)
    {
        // The last four bytes hold the index length, which together with the total length gives
        // the offset where the index starts.
        var indexStream = new MemoryStream();
        index(new BinaryWriter(indexStream));
        return [.. data, .. indexStream.ToArray(), .. BitConverter.GetBytes((int)indexStream.Length)];
    }
}
