using Microsoft.Extensions.Caching.Memory;
using Poker.Solvers.LucFiles;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// A sim file read from the cloud. Each range read is kept in the shared sim-data cache under the
/// source's key (its API endpoint), so a source opened again later with a new link still finds
/// the bytes already read.
/// </summary>
public sealed class CloudLucFileSource(BelrirelBlobClient blobClient, IMemoryCache simDataCache, string cacheKey) : ILucFileSource
{
    private long? _length;

    public async Task<long> GetLengthAsync(CancellationToken token = default)
        => _length ??= await blobClient.GetLengthAsync(token).ConfigureAwait(false);

    public async Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default)
        => (await simDataCache.GetOrCreateAsync($"{cacheKey}|{start}-{endExclusive}", async entry =>
        {
            var bytes = await blobClient.ReadRangeAsync(start, endExclusive, token).ConfigureAwait(false);
            // The cache's size limit is in bytes.
            entry.Size = bytes.Length;
            return bytes;
        }).ConfigureAwait(false))!;
}
