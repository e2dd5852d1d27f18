/*
 * Fetches the feature flags for one machine id with a GET through the anonymous HTTP client. It
 * returns them as a read-only map from name to bool, or returns the ApiError. The machine id is
 * URL-escaped into the query string, so ids with reserved characters reach the server intact.
 */
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;

namespace Belrirel.Ui.Shared.FeatureFlags;

/// <summary>
/// Reads the server's feature flags for this machine, without signing in.
/// </summary>
public sealed class FeatureFlagClient(IHttpClientFactory httpClientFactory)
{
    private const string FeatureFlagsEndpoint = "v2/app/feature-flags";

    public async Task<Result<IReadOnlyDictionary<string, bool>, ApiError>> FetchAsync(string machineId, CancellationToken token = default)
    {
        using var request = ApiHttpRequestBuilder.Build(
            $"{FeatureFlagsEndpoint}?machineId={Uri.EscapeDataString(machineId)}", HttpMethod.Get);
        var result = await httpClientFactory.CreateAnonymousClient()
            .RequestJsonAsync<Dictionary<string, bool>>(request, token)
            .ConfigureAwait(false);

        if (result.IsError)
            return result.Error;

        return new Result<IReadOnlyDictionary<string, bool>, ApiError>(result.Value);
    }
}
