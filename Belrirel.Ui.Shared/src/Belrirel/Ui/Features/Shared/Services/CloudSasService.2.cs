#if !__ANDROID__
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Logging;
using Poker.Solvers.UniversalSolver;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Belrirel.Ui.Features.Shared.Services;
public class CloudSasService
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger<CloudSasService> _logger;

    public CloudSasService(IHttpClientFactory httpClientFactory, ILogger<CloudSasService> logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    public async Task<Result<string, ApiError>> GetSasUrl(string endpoint, CancellationToken token = default)
    {
        using HttpRequestMessage reqMsg = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Get);
        return await _httpClientFactory.CreateAuthenticatedClient()
            .RequestJsonAsync<string>(reqMsg, token)
            .ConfigureAwait(false);
    }

    public async Task<Result<string, ApiError>> EnsureUnexpiredSasUrl(string sasUrl, string? sasRefreshUrl, bool forceUpdate, CancellationToken token = default)
    {
        bool isExpired = IsSasExpired(sasUrl);
        if (isExpired && sasRefreshUrl is null)
        {
            return new ApiError(ApiErrorKind.Unknown, "SAS URL has expired and no refresh URL was provided");
        }
        if ((forceUpdate || isExpired) && sasRefreshUrl != null)
        {
            return await GetSasUrl(sasRefreshUrl, token).ConfigureAwait(false);
        }
        return sasUrl;
    }

    public async Task<Result<string, ApiError>> EnsureUnexpiredSasUrl(CloudSimFile cloudSimFile, bool forceUpdate, CancellationToken token = default)
    {
        var result = await EnsureUnexpiredSasUrl(cloudSimFile.SasUrl, cloudSimFile.SasRefreshUrl, forceUpdate, token).ConfigureAwait(false);
        if (result.IsError) return result.Error;
        cloudSimFile.SasUrl = result.Value;
        return cloudSimFile.SasUrl;
    }

    private bool IsSasExpired(string sasUrl, TimeSpan? bufferTime = null)
    {
        var buffer = bufferTime ?? TimeSpan.FromMinutes(2);
        try
        {
            var uri = new Uri(sasUrl);
            // Use .NET's built-in HttpUtility.ParseQueryString
            var queryParams = HttpUtility.ParseQueryString(uri.Query);
            string? expiryString = queryParams["se"];
            if (string.IsNullOrEmpty(expiryString)) return true;
            if (!DateTime.TryParse(expiryString, null, System.Globalization.DateTimeStyles.RoundtripKind, out var expiryTime))
                return true;
            return DateTime.UtcNow >= expiryTime.Subtract(buffer);
        }
        catch
        {
            return true;
        }
    }
}
#endif
