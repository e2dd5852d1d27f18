/*
 * Declares a cancellable asynchronous byte source that reports its total length and returns
 * requested byte ranges as arrays.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.LucFiles;

public interface ILucFileSource
{
    Task<long> GetLengthAsync(CancellationToken token = default);

    /// <summary>
    /// By the parameter names, start is inclusive and endExclusive is not, so (0, 16) asks for 16
    /// bytes.
    /// </summary>
    Task<byte[]> ReadRangeAsync(
        long start,
        long endExclusive,
        CancellationToken token = default);
}

internal enum LucSegmentCompression
{
    Gzip = 0,
    Zstd = 1
}

internal enum LucSegmentPayloadEncoding
{
    LegacyF32 = 0,
    MaskedQuantizedV1 = 1
}
