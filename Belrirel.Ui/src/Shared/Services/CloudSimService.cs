/*
 * Fetches sim library lists from the API, opens cloud-backed Luc file sources for preflop and
 * postflop sims, posts river solve requests for raw bytes, and runs recalc jobs whose progress
 * arrives as server-sent events. Library lists and opened sources are memoized through
 * GetOrCreateResultAsync in separate keyed memory caches, while every CloudLucFileSource built
 * here shares one sim data cache. Opening a source follows one chain: an endpoint string is built,
 * CloudSasService turns it into a SAS URL, and a BelrirelBlobClient over that URL backs a
 * CloudLucFileSource identified by the same string. The recalc path instead reads a download URL
 * from the event stream and builds the source from it directly. The failures the code catches are
 * returned as ApiError values inside Result rather than rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Logging;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Solvers.LucFiles;

namespace Belrirel.Ui.Features.Shared.Services;

public class CloudSimService : ICloudSimService
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly CloudSasService _cloudSasService;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IMemoryCache _simLibraryCache;
    private readonly IMemoryCache _leaderboardSimLibraryCache;
    private readonly IMemoryCache _lucFileSourceCache;
    private readonly IMemoryCache _simDataCache;
    /// <summary>
    /// Both library caches use this same key, so the two lists stay apart only as long as the two
    /// keyed registrations resolve to different cache instances.
    /// </summary>
    private const string SimLibraryCacheKey = "CurrentSimLibraries";
    /// <summary>
    /// Absolute lifetime shared by the library list and the leaderboard list.
    /// </summary>
    private readonly TimeSpan _simLibrariesExpiryDuration = TimeSpan.FromMinutes(20);

    public CloudSimService(
        IHttpClientFactory httpClientFactory,
        CloudSasService cloudSasService,
        ILoggerFactory loggerFactory,
        [FromKeyedServices("SimLibraryCache")] IMemoryCache simLibraryCache,
        [FromKeyedServices("LeaderboardSimLibraryCache")] IMemoryCache leaderboardSimLibraryCache,
        [FromKeyedServices("LucFileSourceCache")] IMemoryCache lucFileSourceCache,
        [FromKeyedServices("SimDataCache")] IMemoryCache simDataCache)
    {
        _httpClientFactory = httpClientFactory;
        _cloudSasService = cloudSasService;
        _loggerFactory = loggerFactory;
        _simLibraryCache = simLibraryCache;
        _leaderboardSimLibraryCache = leaderboardSimLibraryCache;
        _lucFileSourceCache = lucFileSourceCache;
        _simDataCache = simDataCache;
    }

    public async Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default)
    {
        return await _simLibraryCache.GetOrCreateResultAsync(SimLibraryCacheKey, async entry =>
        {
            using var reqMsg = ApiHttpRequestBuilder.Build("v2/sims/libraries", HttpMethod.Get);
            var resultObj = await _httpClientFactory
                .CreateAuthenticatedClient()
                .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.SimLibrariesResponse, token).ConfigureAwait(false);

            // The expiry is set before the outcome is checked, so it is on the entry in both
            // cases; whether an error result is kept is decided by GetOrCreateResultAsync.
            entry.AbsoluteExpirationRelativeToNow = _simLibrariesExpiryDuration;

            // On success the response Items become an array; on failure the ApiError passes
            // through unchanged and is converted to the Result.
            return resultObj.IsSuccess
                ? new Result<SimLibrary[], ApiError>(resultObj.Value.Items.ToArray())
                : resultObj.Error;
        });
    }

    public async Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default)
    {
        // Leaderboard entries come from a different endpoint and response type but are returned in
        // the same SimLibrary array shape.
        return await _leaderboardSimLibraryCache.GetOrCreateResultAsync(SimLibraryCacheKey, async entry =>
        {
            using var reqMsg = ApiHttpRequestBuilder.Build("v2/drills/leaderboards", HttpMethod.Get);
            var resultObj = await _httpClientFactory
                .CreateAuthenticatedClient()
                .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.DrillLeaderboardsResponse, token).ConfigureAwait(false);

            entry.AbsoluteExpirationRelativeToNow = _simLibrariesExpiryDuration;

            return resultObj.IsSuccess
                ? new Result<SimLibrary[], ApiError>(resultObj.Value.Items.ToArray())
                : resultObj.Error;
        });
    }

    public async Task<Result<ILucFileSource, ApiError>> OpenPreflopSource(Guid preflopSimInfoId, CancellationToken token = default)
    {
        // This one string is the cache key, the path sent to the SAS service, and the identity
        // passed to CloudLucFileSource.
        var endpoint = $"v2/sims/preflop/{preflopSimInfoId}";

        // Cache by endpoint (preflop SimInfoId) — each instance gets its own
        // cached ILucFileSource entry.
        return await _lucFileSourceCache.GetOrCreateResultAsync(endpoint, async entry =>
        {
            var sasResult = await _cloudSasService.GetSasUrl(endpoint, token).ConfigureAwait(false);
            // A SAS failure returns before any blob client is built.
            if (sasResult.IsError)
                return sasResult.Error;

            var blobLogger = _loggerFactory.CreateLogger<BelrirelBlobClient>();
            var source = new CloudLucFileSource(
                new BelrirelBlobClient(_cloudSasService, blobLogger, sasResult.Value),
                _simDataCache, endpoint);

            // Each source counts as one unit however large its file is; a size-limited MemoryCache
            // rejects entries that carry no Size.
            entry.Size = 1;
            entry.SlidingExpiration = TimeSpan.FromMinutes(20);
            // The sliding window is capped, so a preflop source in steady use is still dropped and
            // reopened one hour after it was created.
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(1);
            return new Result<ILucFileSource, ApiError>(source);
        });
    }

    public async Task<Result<ILucFileSource, ApiError>> OpenPostflopSource(
        Guid simInfoId, string board, BelrirelFeature? featureContext = null, CancellationToken token = default)
    {
        // The key holds only the flop and feature, so boards that differ only in turn or river
        // cards reuse one cached source.
        var endpoint = GetPostflopSourceEndpoint(simInfoId, board, featureContext);

        return await _lucFileSourceCache.GetOrCreateResultAsync(endpoint, async entry =>
        {
            var sasResult = await _cloudSasService.GetSasUrl(endpoint, token).ConfigureAwait(false);
            if (sasResult.IsError)
                return sasResult.Error;

            var blobLogger = _loggerFactory.CreateLogger<BelrirelBlobClient>();
            var source = new CloudLucFileSource(
                new BelrirelBlobClient(_cloudSasService, blobLogger, sasResult.Value),
                _simDataCache, endpoint);

            entry.Size = 1;
            // Postflop sources have no absolute cap, so one touched at least every five minutes
            // stays cached indefinitely.
            entry.SlidingExpiration = TimeSpan.FromMinutes(5);
            return new Result<ILucFileSource, ApiError>(source);
        });
    }

    private static string GetPostflopSourceEndpoint(Guid simInfoId, string board, BelrirelFeature? featureContext)
    {
        // Trainer requests ignore the board entirely, so every board for a given sim resolves to
        // the same sample endpoint and cache entry.
        if (featureContext == BelrirelFeature.Trainer)
            return $"v2/sims/postflop/{simInfoId}/sample";

        var cards = PokerHelper.GetCardsFromString(board);
        // Only the first three parsed cards contribute, so a five-card board and its three-card
        // flop produce the same path segment.
        var flopCards = string.Join("", cards.Take(3));
        var endpoint = $"v2/sims/postflop/{simInfoId}/{flopCards}";
        // A non-Trainer feature is appended as its integer enum value; with no feature there is no
        // query string.
        if (featureContext.HasValue)
            endpoint += $"?feature={(int)featureContext.Value}";
        return endpoint;
    }

    public async Task<Result<byte[], ApiError>> GetRiverSolveData(RiverSolveInfo riverSolveInfo, CancellationToken token = default)
    {
        // River solves are not cached, and each call posts the info as JSON and returns the
        // response body as raw bytes.
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent("v2/sims/calculate-river", HttpMethod.Post,
            riverSolveInfo, BelrirelApiJsonContext.Default.RiverSolveInfo);
        return await _httpClientFactory.CreateAuthenticatedClient().RequestBytesAsync(reqMsg, retryLog: true, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Submits a recalc request, reads its progress events from the streamed response, then opens
    /// an <see cref="ILucFileSource"/> from the download URL the server returns on completion.
    /// This bypasses the shared SAS service and the <c>LucFileSourceCache</c> deliberately:
    /// a fresh recalc per request is intentional, so caching would defeat the purpose.
    /// </summary>
    public async Task<Result<ILucFileSource, ApiError>> SubmitRecalcAndOpenSource(
        RecalcRequest request, Action<float>? onProgress = null, CancellationToken token = default)
    {
        // Uses the streaming client rather than the one used by the cached calls.
        var httpClient = _httpClientFactory.CreateAuthenticatedStreamingClient();
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent(
            "v2/sims/recalc", HttpMethod.Post, request, BelrirelApiJsonContext.Default.RecalcRequest);

        // Stream the response body after the headers arrive so we can read SSE events line
        // by line as the downloadUrl becomes available.
        HttpResponseMessage response;
        try
        {
            // With ResponseHeadersRead the send completes once headers arrive, so the event body
            // can be read while the server is still writing it.
            response = await httpClient.HttpClient
                .SendAsync(reqMsg, HttpCompletionOption.ResponseHeadersRead, token)
                .ConfigureAwait(false);
        }
        catch (HttpRequestException ex)
        {
            return new ApiError(ApiErrorKind.Network, ex.Message, Exception: ex);
        }
        catch (OperationCanceledException ex)
        {
            // An HttpClient timeout also surfaces as an OperationCanceledException, so it is
            // reported here as ClientCanceled too.
            return new ApiError(ApiErrorKind.ClientCanceled, ex.Message, Exception: ex);
        }

        // Disposing the response closes the connection on every return path, including after the
        // source has been opened.
        using (response)
        {
            // A non-success status is mapped from the response alone, without reading the body.
            if (!response.IsSuccessStatusCode)
                return StatusCodeMapper.ToError(response);

            var logger = _loggerFactory.CreateLogger("RecalcSSE");
            // Counts every line, blank or not, and is used only in log messages.
            var lineCount = 0;

            // Stream the response body line-by-line and parse SSE data: frames as they arrive.
            // ReadAsStreamAsync with HttpCompletionOption.ResponseHeadersRead ensures the
            // connection stays open until we exit the using block.
            try
            {
                using var stream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
                using var reader = new StreamReader(stream);
                logger.LogInformation("SSE stream opened, reading events...");

                // The loop ends when ReadLineAsync returns null at end of stream.
                while (await reader.ReadLineAsync(token).ConfigureAwait(false) is { } line)
                {
                    lineCount++;
                    logger.LogDebug("SSE line #{LineCount}: {Length} chars", lineCount, line.Length);

                    // Other SSE fields and blank separator lines are skipped, and each data line
                    // is parsed by itself, so a payload split over several data lines would not be
                    // joined.
                    if (!line.StartsWith("data:")) continue;

                    // For example "data:  {...}  " becomes "{...}" after dropping the
                    // five-character prefix and trimming.
                    var json = line["data:".Length..].Trim();
                    if (string.IsNullOrEmpty(json)) continue;

                    RecalcProgressEvent? evt;
                    try
                    {
                        evt = JsonSerializer.Deserialize(json, BelrirelApiJsonContext.Default.RecalcProgressEvent);
                    }
                    catch (JsonException ex)
                    {
                        // A malformed frame is logged and skipped; the stream keeps being read.
                        logger.LogWarning(ex, "SSE: failed to parse JSON: {Json}", json);
                        continue;
                    }

                    // Deserialize yields null when the payload is the JSON literal null.
                    if (evt is null)
                    {
                        logger.LogWarning("SSE: failed to deserialize: {Json}", json);
                        continue;
                    }

                    logger.LogInformation("SSE event: Status={Status}, Progress={Progress}, DownloadUrl={HasUrl}, Error={Error}",
                        evt.Status, evt.Progress, evt.DownloadUrl != null, evt.Error);

                    switch (evt.Status)
                    {
                        // A processing event without a progress value does not match here and
                        // falls through to the default branch's unrecognized-status warning.
                        case "processing" when evt.Progress is { } p:
                            onProgress?.Invoke(p);
                            break;
                        // The first completed event ends reading; any later lines are left unread
                        // and discarded when the stream is disposed.
                        case "completed":
                            if (evt.DownloadUrl is { } downloadUrl)
                            {
                                // Only the path of the URL is logged, which keeps its query string
                                // out of the logs.
                                if (BelrirelLog.InternalDiagnosticsEnabled)
                                    logger.LogInformation("SSE: completed, creating Luc file source from {Blob}", DescribeDownload(downloadUrl));
                                return await OpenLucFileSourceFromUrl(downloadUrl, token).ConfigureAwait(false);
                            }
                            logger.LogError("SSE: job completed but no download URL was provided");
                            return new ApiError(ApiErrorKind.Unspecified,
                                "On-demand solve completed but the server did not provide a download URL");
                        case "failed":
                            logger.LogError("SSE: job failed: {Error}", evt.Error);
                            // The server's error text is used when present, otherwise a generic
                            // message.
                            return new ApiError(ApiErrorKind.Unspecified,
                                evt.Error ?? "On-demand solve failed");
                        default:
                            logger.LogWarning("SSE: unrecognized event status '{Status}'", evt.Status);
                            break;
                    }
                }

                // Stream ended without a terminal event — surface as Unknown.
                logger.LogError("SSE stream ended after {LineCount} lines without a result", lineCount);
                return new ApiError(ApiErrorKind.Unspecified,
                    "On-demand solve stream ended without a result");
            }
            catch (HttpRequestException ex)
            {
                logger.LogWarning(ex, "SSE stream failed with HttpRequestException after {LineCount} lines", lineCount);
                // Network errors after the headers arrive are mapped the same way as errors during
                // the send.
                return new ApiError(ApiErrorKind.Network, ex.Message, Exception: ex);
            }
            catch (IOException ex)
            {
                logger.LogWarning(ex, "SSE stream failed with IOException after {LineCount} lines", lineCount);
                // An IOException from reading the body is treated as a network failure.
                return new ApiError(ApiErrorKind.Network, ex.Message, Exception: ex);
            }
            catch (OperationCanceledException ex)
            {
                logger.LogInformation(ex, "SSE stream canceled after {LineCount} lines", lineCount);
                // Cancellation mid-stream is logged at information level, not as a warning.
                return new ApiError(ApiErrorKind.ClientCanceled, ex.Message, Exception: ex);
            }
        }
    }

    private static string DescribeDownload(string downloadUrl) =>
        Uri.TryCreate(downloadUrl, UriKind.Absolute, out var uri) ? uri.AbsolutePath : "(unparseable)";

    /// <summary>
    /// Builds a <see cref="CloudLucFileSource"/> against <paramref name="downloadUrl"/>, the
    /// SAS URL the API returned at recalc completion.
    /// </summary>
    private async Task<Result<ILucFileSource, ApiError>> OpenLucFileSourceFromUrl(string downloadUrl, CancellationToken token)
    {
        // Trust the SAS URL as-is; it is not rechecked for expiry here.
        var blobLogger = _loggerFactory.CreateLogger<BelrirelBlobClient>();
        // The download URL is used directly as the blob address, with no SAS request through the
        // shared service.
        var blobClient = new BelrirelBlobClient(_cloudSasService, blobLogger, downloadUrl);
        // The URL also serves as the source's identity in the shared sim data cache, and the
        // source itself is never added to the source cache.
        var source = new CloudLucFileSource(blobClient, _simDataCache, downloadUrl);
        // This path cannot fail, so the result is always a success; problems with the URL would
        // only appear once the source is read.
        return new Result<ILucFileSource, ApiError>(source);
    }
}
