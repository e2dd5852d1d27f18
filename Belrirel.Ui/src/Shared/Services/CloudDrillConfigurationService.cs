/*
 * Calls the drill configuration endpoints: paging through changes, and get, create, update and
 * delete by id. Each method builds a request message with ApiHttpRequestBuilder and sends it
 * through a new authenticated client from the factory. Responses are read with source-generated
 * JSON metadata from BelrirelApiJsonContext. Results carry either the value or an ApiError.
 */
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using System.Net.Http.Json;
using Flurl;

namespace Belrirel.Ui.Features.Shared.Services;

public class CloudDrillConfigurationService(IHttpClientFactory httpClientFactory) : ICloudDrillConfigurationService
{
    public async Task<Result<ChangesPage<DrillConfigurationDto>, ApiError>> GetConfigurationChangesAsync(
        string cursor,
        int pageSize,
        CancellationToken ct = default)
    {
        // The query parameter names come from ChangesRequest's property names through nameof, so
        // renaming those properties changes the names sent on the wire.
        var url = "v2/drills/configurations/changes"
            .SetQueryParam(nameof(ChangesRequest.Cursor), cursor)
            .SetQueryParam(nameof(ChangesRequest.PageSize), pageSize);

        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        // ConfigureAwait(false) lets the continuation resume off the caller's context, so UI
        // callers must marshal back before touching controls.
        var result = await httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync(
            reqMsg,
            BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto,
            ct)
            .ConfigureAwait(false);

        return result;
    }

    public async Task<Result<DrillConfigurationDto, ApiError>> GetDrillConfigurationAsync(
        Guid configurationId,
        CancellationToken ct = default)
    {
        var url = $"v2/drills/configurations/{configurationId}";
        // The request message is disposed when the method exits, which happens only after the
        // awaited send has completed.
        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        var response = await httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync(
            reqMsg,
            BelrirelApiJsonContext.Default.GetDrillConfigurationResponse,
            ct)
            .ConfigureAwait(false);

        // The configuration arrives wrapped in a response envelope, and only its Configuration is
        // returned. An error is passed on unchanged, with both branches converted implicitly to
        // the Result type.
        return response.IsError
            ? response.Error
            : response.Value.Configuration;
    }

    public async Task<Result<CreateDrillConfigurationResponse, ApiError>> CreateDrillConfigurationAsync(
        CreateDrillConfigurationRequest request,
        CancellationToken ct = default)
    {
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent(
            "v2/drills/configurations",
            HttpMethod.Post,
            request,
            BelrirelApiJsonContext.Default.CreateDrillConfigurationRequest);

        var result = await httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync(
            reqMsg,
            BelrirelApiJsonContext.Default.CreateDrillConfigurationResponse,
            ct)
            .ConfigureAwait(false);

        return result;
    }

    public async Task<Result<UpdateDrillConfigurationResponse, ApiError>> UpdateDrillConfigurationAsync(
        Guid configurationId,
        UpdateDrillConfigurationRequest request,
        CancellationToken ct = default)
    {
        var url = $"v2/drills/configurations/{configurationId}";
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent(
            url,
            HttpMethod.Put,
            request,
            BelrirelApiJsonContext.Default.UpdateDrillConfigurationRequest);

        var result = await httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync(
            reqMsg,
            BelrirelApiJsonContext.Default.UpdateDrillConfigurationResponse,
            ct)
            .ConfigureAwait(false);

        return result;
    }

    public async Task<Result<ApiError>> DeleteDrillConfigurationAsync(
        Guid configurationId,
        CancellationToken ct = default)
    {
        var url = $"v2/drills/configurations/{configurationId}";
        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Delete);

        // Delete reads no response body, so the result holds only success or an ApiError.
        var result = await httpClientFactory.CreateAuthenticatedClient().SendForResultAsync(reqMsg, ct)
            .ConfigureAwait(false);

        return result;
    }
}
