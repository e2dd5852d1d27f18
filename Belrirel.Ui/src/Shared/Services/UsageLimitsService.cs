/*
 * Fetches the free usage limits with an authenticated GET and returns the typed result, value or
 * error, as the client produced it.
 */
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;

namespace Belrirel.Ui.Features.Shared.Services;

public class UsageLimitsService(IHttpClientFactory httpClientFactory) : IUsageLimitsService
{
    public async Task<Result<GetFreeUsageLimitsResponse, ApiError>> GetFreeUsageLimits(CancellationToken cancellationToken = default)
    {
        // The request is disposed when the method returns, which happens only after the awaited
        // call has finished with it.
        using var requestMessage = ApiHttpRequestBuilder.Build("v2/account/usage", HttpMethod.Get);
        return await httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(
                requestMessage,
                BelrirelApiJsonContext.Default.GetFreeUsageLimitsResponse,
                cancellationToken
            ).ConfigureAwait(false);
    }
}
