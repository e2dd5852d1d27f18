using Belrirel.Api.Contracts.App;
using Belrirel.Results;
using Belrirel.Ui.Utilities;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Reads the client settings (sign-in server, crash reporting) from the API without signing in.
/// The last settings fetched are kept in Current.
/// </summary>
public sealed class ClientSettingsService(IHttpClientFactory httpClientFactory)
{
    private const string ClientSettingsEndpoint = "v2/app/client-settings";

    public GetClientSettingsResponse? Current { get; set; }

    public async Task<Result<GetClientSettingsResponse, ApiError>> FetchSettingsAsync(CancellationToken token = default)
    {
        using var request = ApiHttpRequestBuilder.Build(ClientSettingsEndpoint, HttpMethod.Get);
        var result = await httpClientFactory.CreateAnonymousClient()
            .RequestJsonAsync<GetClientSettingsResponse>(request, token)
            .ConfigureAwait(false);

        if (result.IsSuccess)
            Current = result.Value;

        return result;
    }
}
