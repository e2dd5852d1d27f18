using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Flurl;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Diagnostics;
using Belrirel.Ui.Shared.Logging;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Polly.CircuitBreaker;
using Polly.Timeout;

namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Cloud backed <see cref="ICloudFlopReportService"/>. Resolves a report's content address, then
/// serves each named segment off that address: every segment URL carries the blob key, so an
/// immutable report is an immutable cache entry and a re-run is a new address
/// </summary>
public class CloudFlopReportService : ICloudFlopReportService
{
    /// <summary>
    /// How long a resolved address may be reused. The address answers only "which version is
    /// current", and a re-run inside this window is exactly when a cached one goes stale, so it is
    /// kept short; the bodies it points at are cached separately, by URL
    /// </summary>
    private static readonly TimeSpan ResolveExpiry = TimeSpan.FromSeconds(30);

    /// <summary>
    /// A safety valve on a body cached by URL: a body nobody has asked for within this span is dropped
    /// </summary>
    private static readonly TimeSpan BodyExpiry = TimeSpan.FromMinutes(20);

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IMemoryCache _reportCache;
    private readonly ILogger<CloudFlopReportService> _logger;

    /// <inheritdoc />
    public CloudFlopReportService(
        IHttpClientFactory httpClientFactory,
        [FromKeyedServices("FlopReportCache")] IMemoryCache reportCache,
        ILogger<CloudFlopReportService> logger)
    {
        _httpClientFactory = httpClientFactory;
        _reportCache = reportCache;
        _logger = logger;
    }

    /// <inheritdoc />
    public Task<Result<FlopReportRef, ApiError>> ResolveAsync(Guid simInfoId, CancellationToken ct = default) =>
        ResolveAsync(simInfoId, forceRefresh: false, ct);

    /// <inheritdoc />
    public Task<Result<FlopReportMetaResponse, ApiError>> GetMetaAsync(
        FlopReportRef report,
        CancellationToken ct = default) =>
        GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportMetaResponse,
            r => SegmentPath(r, "meta"), ct);

    /// <inheritdoc />
    public Task<Result<FlopReportBoardsResponse, ApiError>> GetBoardsAsync(
        FlopReportRef report,
        CancellationToken ct = default) =>
        GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportBoardsResponse,
            r => SegmentPath(r, "boards"), ct);

    /// <inheritdoc />
    public Task<Result<FlopReportEagerResponse, ApiError>> GetEagerAsync(
        FlopReportRef report,
        string line,
        CancellationToken ct = default) =>
        GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportEagerResponse,
            r => SegmentPath(r, "eager").SetQueryParam("line", line, isEncoded: true), ct);

    /// <inheritdoc />
    public Task<Result<FlopReportDetailResponse, ApiError>> GetDetailAsync(
        FlopReportRef report,
        string line,
        string board,
        CancellationToken ct = default) =>
        GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportDetailResponse,
            r => SegmentPath(r, "detail")
                .SetQueryParam("line", line, isEncoded: true)
                .SetQueryParam("board", board, isEncoded: true), ct);

    /// <inheritdoc />
    public Task<Result<FlopReportHandAggResponse, ApiError>> GetHandAggAsync(
        FlopReportRef report,
        string line,
        ReportHandSelection selection,
        CancellationToken ct = default)
    {
        // An empty selection is rejected here, before any cache lookup or request, so it never
        // reaches the server as a query with no filter at all.
        if (selection.IsEmpty)
        {
            return Task.FromResult<Result<FlopReportHandAggResponse, ApiError>>(new ApiError(
                ApiErrorKind.BadRequest,
                "A hand aggregation needs a made category, a draw category or at least one combo"));
        }

        // Flurl leaves out a parameter whose value is null, so an empty list or an unused combine
        // adds nothing to the URL. The full URL is the cache key, so the same combos in a
        // different order make a separate entry.
        return GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportHandAggResponse,
            r => SegmentPath(r, "hand-agg")
                .SetQueryParam("line", line, isEncoded: true)
                .SetQueryParam("made", Join(selection.Made), isEncoded: true)
                .SetQueryParam("draw", Join(selection.Draw), isEncoded: true)
                .SetQueryParam("combine", selection.CombinesCategories ? Token(selection.Combine) : null, isEncoded: true)
                .SetQueryParam("combos", Join(selection.Combos), isEncoded: true), ct);
    }

    /// <inheritdoc />
    public Task<Result<FlopReportCategoryTotalsResponse, ApiError>> GetCategoryTotalsAsync(
        FlopReportRef report,
        string line,
        IReadOnlyList<int>? boards = null,
        int boardCount = 0,
        CancellationToken ct = default) =>
        GetSegmentAsync(report, BelrirelApiJsonContext.Default.FlopReportCategoryTotalsResponse,
            r => SegmentPath(r, "category-totals")
                .SetQueryParam("line", line, isEncoded: true)
                .SetQueryParam("boards", ReportBoardMask.Encode(boards, boardCount), isEncoded: true), ct);

    private async Task<Result<FlopReportRef, ApiError>> ResolveAsync(
        Guid simInfoId,
        bool forceRefresh,
        CancellationToken ct)
    {
        // One resolve entry per sim, reused by every segment request for that sim until it
        // expires.
        var key = $"resolve:{simInfoId}";

        if (forceRefresh)
        {
            // Dropping the entry first makes the lookup below ask the server instead of returning
            // the address that just proved stale.
            _reportCache.Remove(key);
        }

        return await _reportCache.GetOrCreateResultAsync<FlopReportRef>(key, async entry =>
        {
            var resolved = await SendJsonAsync("v2/reports/flop/" + simInfoId,
                BelrirelApiJsonContext.Default.ResolveFlopReportResponse,
                ct).ConfigureAwait(false);

            if (resolved.IsError)
            {
                return resolved.Error;
            }

            // Size and expiry are set only on success. Each entry counts as one unit of the
            // cache's size, whatever its body length.
            entry.Size = 1;
            entry.AbsoluteExpirationRelativeToNow = ResolveExpiry;

            return new FlopReportRef(simInfoId, resolved.Value.BlobKey);
        }).ConfigureAwait(false);
    }

    private async Task<Result<T, ApiError>> GetSegmentAsync<T>(
        FlopReportRef report,
        JsonTypeInfo<T> typeInfo,
        Func<FlopReportRef, string> endpoint,
        CancellationToken ct)
    {
        var result = await GetCachedSegmentAsync(endpoint(report), typeInfo, ct).ConfigureAwait(false);
        // Only a version-gone problem leads to a re-resolve; a success and every other error come
        // back as they are.
        if (result.IsSuccess || !IsVersionGone(result.Error))
        {
            return result;
        }

        // The version this ref points at is gone, so the address is resolved again past the cached one
        var reresolved = await ResolveAsync(report.SimInfoId, forceRefresh: true, ct).ConfigureAwait(false);
        // A failed re-resolve is returned in place of the original version-gone error.
        if (reresolved.IsError)
        {
            return reresolved.Error;
        }

        // If the fresh address is the one this ref had, a re-run was not the cause, and retrying
        // would ask the question the server already answered. Surfacing it keeps a genuinely removed
        // version from costing a second request on every attempt
        if (string.Equals(reresolved.Value.BlobKey, report.BlobKey, StringComparison.Ordinal))
        {
            return result;
        }

        // One retry only: if this address is gone too, that error is returned rather than
        // resolving again.
        return await GetCachedSegmentAsync(endpoint(reresolved.Value), typeInfo, ct).ConfigureAwait(false);
    }

    private async Task<Result<T, ApiError>> GetCachedSegmentAsync<T>(
        string endpoint,
        JsonTypeInfo<T> typeInfo,
        CancellationToken ct)
    {
        // The endpoint string, query included, is the cache key, so refs with different blob keys
        // never share a body.
        return await _reportCache.GetOrCreateResultAsync(endpoint, async entry =>
        {
            var result = await SendJsonAsync(endpoint, typeInfo, ct).ConfigureAwait(false);
            if (result.IsError)
            {
                return result.Error;
            }

            entry.Size = 1;

            // Sliding rather than absolute, so a body still in use stays cached
            entry.SlidingExpiration = BodyExpiry;

            return result;
        }).ConfigureAwait(false);
    }

    private async Task<Result<T, ApiError>> SendJsonAsync<T>(
        string endpoint,
        JsonTypeInfo<T> typeInfo,
        CancellationToken ct)
    {
        var httpClient = _httpClientFactory.CreateAuthenticatedClient();

        try
        {
            var stopwatch = Stopwatch.StartNew();

            using var request = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Get);

            using var response = await httpClient
                .SendAsync(request, ct)
                .ConfigureAwait(false);

            // Error bodies go through ToErrorAsync and are not counted by TrackDownload.
            if (!response.IsSuccessStatusCode)
            {
                return await ToErrorAsync(response, ct).ConfigureAwait(false);
            }

            var value = await response.Content.ReadFromJsonAsync(typeInfo, ct).ConfigureAwait(false);
            TrackDownload(endpoint, response, stopwatch);

            // A JSON body of literal null deserializes to null rather than throwing, hence this
            // check.
            return value is null
                ? new ApiError(
                    ApiErrorKind.Serialization,
                    "Received invalid response from server",
                    response.StatusCode)
                : value;
        }
        catch (HttpRequestException httpEx)
        {
            return new ApiError(ApiErrorKind.Network, httpEx.Message, Exception: httpEx);
        }
        catch (OperationCanceledException ocEx) when (ct.IsCancellationRequested)
        {
            // Only the caller's token counts as cancellation. Any other cancellation, such as an
            // HttpClient timeout, falls to the next clause as a network error, so this filtered
            // clause has to stay above it.
            return new ApiError(ApiErrorKind.ClientCanceled, ocEx.Message, Exception: ocEx);
        }
        catch (OperationCanceledException ocEx)
        {
            return new ApiError(ApiErrorKind.Network, ocEx.Message, Exception: ocEx);
        }
        catch (TimeoutRejectedException timeoutEx)
        {
            return new ApiError(ApiErrorKind.Network, timeoutEx.Message, Exception: timeoutEx);
        }
        catch (BrokenCircuitException circuitEx)
        {
            return new ApiError(ApiErrorKind.Network, circuitEx.Message, Exception: circuitEx);
        }
        catch (JsonException jsonEx)
        {
            return new ApiError(ApiErrorKind.Serialization, jsonEx.Message, Exception: jsonEx);
        }
        catch (Exception ex)
        {
            return new ApiError(ApiErrorKind.Unspecified, ex.Message, Exception: ex);
        }
    }

    private void TrackDownload(string endpoint, HttpResponseMessage response, Stopwatch stopwatch)
    {
        // A response without a Content-Length header, such as a chunked one, is counted as zero
        // bytes.
        var contentSize = response.Content.Headers.ContentLength ?? 0;
        NetworkUsage.AddReportBytes(contentSize);

        if (BelrirelLog.InternalDiagnosticsEnabled)
        {
            _logger.LogInformation(
                "Downloaded {size} bytes in {duration}ms from {uri}",
                contentSize,
                (int)stopwatch.ElapsedMilliseconds,
                endpoint);
        }
    }

    private static async Task<ApiError> ToErrorAsync(HttpResponseMessage response, CancellationToken ct)
    {
        // The status code names what failed; the problem type names why. Two reasons can share a
        // code, so reading only the first would lose the one the interface acts on
        var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
        var (slug, detail) = ReportProblem.Parse(body);

        var error = StatusCodeMapper.ToError(response, detail);
        // Without a problem type the plain status error is returned, and IsVersionGone can never
        // match it.
        if (slug is null)
        {
            return error;
        }

        // The status error's own exception becomes the inner one. The problem's detail is used
        // when present, otherwise the status error's details.
        return new ApiError(error.Kind, error.Details, error.StatusCode, error.InnerError,
            new ReportProblemException(slug, detail ?? error.Details, ParseRetryAfter(response.Headers.RetryAfter), error.Exception));
    }

    private static bool IsVersionGone(ApiError error) =>
        error.Exception is ReportProblemException
        {
            // Matched on the slug alone, whatever the status code.
            Slug: "report-version-gone"
        };

    private static string SegmentPath(FlopReportRef report, string segment) =>
        $"v2/reports/flop/{report.SimInfoId}/{report.BlobKey}/{segment}";

    private static string? Join<T>(IReadOnlyList<T>? values) =>
        values is { Count: > 0 } ? string.Join(',', values) : null;

    /// <summary>
    /// The API accepts spellings rather than the enum's numbers. An integer would ship fine today
    /// and split meaning the moment either side is reordered
    /// </summary>
    private static string Token(ReportSelectionCombine combine) =>
        combine == ReportSelectionCombine.Or ? "or" : "and";

    /// <summary>
    /// Always a span from now, whatever form the header took. A date already in the past is
    /// floored at zero
    /// </summary>
    private static TimeSpan? ParseRetryAfter(System.Net.Http.Headers.RetryConditionHeaderValue? header)
    {
        // The delta form is checked first. A date ten seconds in the past gives TimeSpan.Zero
        // rather than a negative span.
        if (header?.Delta is { } delta)
        {
            return delta;
        }

        if (header?.Date is { } date)
        {
            var span = date - DateTimeOffset.UtcNow;
            return span > TimeSpan.Zero ? span : TimeSpan.Zero;
        }

        return null;
    }
}
