/*
 * Posts a hand, already serialised as JSON, to the Cardles inbox endpoint with an authenticated
 * client. It turns the response into either the new item's id or a readable error message.
 */
using System.Net.Http.Json;
using System.Text;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Teltetec.Services;

public class TeltetecInboxService
{
    private readonly IHttpClientFactory _httpClientFactory;

    public TeltetecInboxService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// Submits a hand into the Cardles inbox.
    /// Returns the created inbox item's id on success.
    /// </summary>
    public async Task<Result<Guid, string>> SubmitAsync(string handJson, CancellationToken token = default)
    {
        // The using disposes the request message and its content once the call finishes.
        using var request = ApiHttpRequestBuilder.Build("v2/cms/cardles/inbox", HttpMethod.Post);
        // The JSON string is sent unchanged, encoded as UTF-8.
        request.Content = new StringContent(handJson, Encoding.UTF8, "application/json");

        var result = await _httpClientFactory.CreateAuthenticatedClient()
            .RequestJsonAsync<SubmitTeltetecInboxItemResponse>(request, PriteVexJsonContext.Default.SubmitTeltetecInboxItemResponse, token)
            .ConfigureAwait(false);

        // Both returns depend on implicit conversions from Guid and string into Result<Guid,
        // string>.
        if (result.IsSuccess)
            return result.Value.Id;

        // A 403 gets a fixed message about the missing role, a 400 shows the server's details, and
        // any other status, such as 500, gets the generic "Sending failed" text.
        return result.Error.StatusCode switch
        {
            System.Net.HttpStatusCode.Forbidden =>
                "Your account doesn't have the teltetec-admin role required to submit.",
            System.Net.HttpStatusCode.BadRequest =>
                $"The server rejected the hand: {result.Error.Details}",
            _ =>
                $"Sending failed: {result.Error.Details}"
        };
    }
}

/// <summary>
/// Only the Id field of the response body is read.
/// </summary>
internal sealed record SubmitTeltetecInboxItemResponse(Guid Id);
