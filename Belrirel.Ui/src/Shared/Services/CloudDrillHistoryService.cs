/*
 * Wraps the drill hand-history endpoints of the API: submitting played hands, paging through hand
 * changes, fetching one hand or aggregate stats, and deleting a hand. Each method builds a request
 * message for a relative path and sends it through a fresh authenticated client from the injected
 * factory. Responses are read with source-generated JSON metadata from BelrirelApiJsonContext.
 * Every call returns a Result that holds either the payload or an ApiError, and no state is kept
 * between calls.
 */
using System.Net.Http;
using Flurl;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;

namespace Belrirel.Ui.Features.Shared.Services;

public class CloudDrillHistoryService(IHttpClientFactory httpClientFactory) : ICloudDrillHistoryService
{
    private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;

    public async Task<Result<SubmitDrillHandsResponse, ApiError>> SubmitHandsAsync(SubmitDrillHandsRequest request, CancellationToken ct = default)
    {
        // The request message is disposed when the method returns, and the body is serialized with
        // the source-generated type info instead of reflection.
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent("v2/drills/hands", HttpMethod.Post, request, BelrirelApiJsonContext.Default.SubmitDrillHandsRequest);

        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.SubmitDrillHandsResponse, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// The cursor comes from a previous page, and the server's page tells the caller where to
    /// continue, so the caller drives the loop across pages.
    /// </summary>
    public async Task<Result<ChangesPage<DrillHandHistory>, ApiError>> GetHandChangesAsync(string cursor, int pageSize, CancellationToken ct = default)
    {
        // Flurl builds the query string and escapes its values, so cursor "abc" and page size 50
        // give "v2/drills/hands/changes?Cursor=abc&PageSize=50".
        var url = ((Url)"v2/drills/hands/changes")
            .SetQueryParam("Cursor", cursor)
            .SetQueryParam("PageSize", pageSize);

        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.ChangesPageDrillHandHistory, ct)
            .ConfigureAwait(false);
    }

    public async Task<Result<DrillHandHistoryDetail, ApiError>> GetHandAsync(Guid handId, CancellationToken ct = default)
    {
        // The Guid is interpolated in its default hyphenated form.
        var url = $"v2/drills/hands/{handId}";
        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        var result = await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.GetDrillHandResponse, ct)
            .ConfigureAwait(false);

        // Only the Hand of the response envelope reaches the caller, and an error passes through
        // unchanged by implicit conversion to the Result.
        return result.IsError ? result.Error : result.Value.Hand;
    }

    public async Task<Result<GetDrillStatsResponse, ApiError>> GetStatsAsync(CancellationToken ct = default)
    {
        using var reqMsg = ApiHttpRequestBuilder.Build("v2/drills/hands/stats", HttpMethod.Get);

        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.GetDrillStatsResponse, ct)
            .ConfigureAwait(false);
    }

    public async Task<Result<ApiError>> DeleteHandAsync(Guid handId, CancellationToken ct = default)
    {
        var url = $"v2/drills/hands/{handId}";
        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Delete);

        // No response body is deserialized here, so success or an ApiError is all the caller gets.
        return await this._httpClientFactory.CreateAuthenticatedClient().SendForResultAsync(reqMsg, ct).ConfigureAwait(false);
    }
}
