using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Reads one sim file straight from its signed blob link with HTTP range requests. The link is
/// used as the API returned it, so no API credentials are sent with these requests.
/// </summary>
public sealed class BelrirelBlobClient(CloudSasService cloudSasService, ILogger<BelrirelBlobClient> logger, string sasUrl)
{
    private static readonly HttpClient Http = new();

    /// <summary>
    /// The total size, taken from the Content-Range of a one-byte read.
    /// </summary>
    public async Task<long> GetLengthAsync(CancellationToken token = default)
    {
        using var response = await SendRangeAsync(0, 1, token).ConfigureAwait(false);
        return response.Content.Headers.ContentRange?.Length
            ?? throw new InvalidDataException("The sim blob did not report its length");
    }

    public async Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default)
    {
        using var response = await SendRangeAsync(start, endExclusive, token).ConfigureAwait(false);
        return await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
    }

    private async Task<HttpResponseMessage> SendRangeAsync(long start, long endExclusive, CancellationToken token)
    {
        // There is no refresh endpoint here: an expired link fails, and the owner of the source
        // opens a new one with a fresh link.
        var url = await cloudSasService.EnsureUnexpiredSasUrl(sasUrl, null!, forceUpdate: false, token).ConfigureAwait(false);
        if (url.IsError)
            throw new InvalidOperationException(url.Error.Details);

        using var request = new HttpRequestMessage(HttpMethod.Get, url.Value);
        // HTTP ranges are inclusive at both ends.
        request.Headers.Range = new RangeHeaderValue(start, endExclusive - 1);
        logger.LogDebug("Reading sim blob bytes {Start}-{End}", start, endExclusive);
        var response = await Http.SendAsync(request, token).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return response;
    }
}
