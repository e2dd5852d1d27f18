/*
 * Deletes the caller's account by sending one DELETE request to the account endpoint, authorized
 * with the given session token. It returns the API result to the caller and logs any failure
 * first.
 */
using System.Net.Http.Headers;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Account;

public class AccountService(IHttpClientFactory httpClientFactory, ILogger<AccountService> logger) : IAccountService
{
    private const string DeleteAccountEndpoint = "v2/account";

    public async Task<Result<ApiError>> DeleteAccountAsync(string sessionToken, CancellationToken cancellationToken = default)
    {
        using var request = ApiHttpRequestBuilder.Build(DeleteAccountEndpoint, HttpMethod.Delete, ApiRetry.None);
        // The bearer token is set on this request only, not on the client from the factory.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", sessionToken);

        var client = httpClientFactory.CreateAnonymousClient();
        var result = await client.SendForResultAsync(request, cancellationToken).ConfigureAwait(false);

        if (result.IsError)
        {
            logger.LogError(result.Error.Exception, "Failed to delete account: {Error}", result.Error.Details);
        }

        // Errors are logged and then returned unchanged, so the caller still decides how to handle
        // them.
        return result;
    }
}
