/*
 * Fetches Stripe subscription tiers, switches a Stripe trial to a sale promotion and requests an
 * App Store promotional offer signature, each through an HTTP client from the injected factory.
 * The tier load uses CreateAuthenticatedClient and turns the reply into a snapshot stamped with
 * the current time. The two POST calls use CreateAuthenticatedNoRetryClient and attach the
 * expected user id to the request options.
 */
using System.Threading;
using Flurl;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Paywall;

public sealed class SalesApiClient(IHttpClientFactory httpClientFactory, TimeProvider timeProvider) : ISalesApiClient
{
    private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;

    private readonly TimeProvider _timeProvider = timeProvider;

    /// <summary>
    /// Delegates with includePlans set to false, so the query carries no includePlans parameter.
    /// </summary>
    public Task<Result<SubscriptionPlansSnapshot, ApiError>> GetSubscriptionPlansAsync(PaymentPlatform platform, CancellationToken token) => GetSubscriptionPlansAsync(platform, false, token);

    public async Task<Result<SubscriptionPlansSnapshot, ApiError>> GetSubscriptionPlansAsync(PaymentPlatform platform, bool includePlans, CancellationToken token)
    {
        // includePromotions is sent as true on every tier request, whatever the caller passes.
        string endpoint = "v2/payments/stripe/tiers"
            .SetQueryParam("platform", platform.ToWireValue())
            .SetQueryParam("includePromotions", "true");

        // When includePlans is false the parameter is left off entirely rather than sent as false.
        if (includePlans)
        {
            endpoint = endpoint.SetQueryParam("includePlans", "true");
        }

        using HttpRequestMessage request = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Get);

        Result<GetSubscriptionPlansResponseV2, ApiError> result = await _httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync(request, BelrirelApiJsonContext.Default.GetSubscriptionPlansResponseV2, token);

        // The error is handed back unchanged, and no snapshot is built.
        if (result.IsError)
        {
            return result.Error;
        }

        // The time comes from the injected TimeProvider, so a test can fix the clock the snapshot
        // is built with.
        return SubscriptionPlansSnapshot.FromResponse(result.Value, _timeProvider.GetUtcNow());
    }

    public async Task<Result<TrialToSaleResponse, ApiError>> SwitchTrialToSaleAsync(string expectedUserId, System.Guid promotionId, CancellationToken token)
    {
        // The "D" format writes the Guid as 32 hex digits in hyphenated 8-4-4-4-12 groups.
        string endpoint = "v2/payments/stripe/subscriptions/trial-to-sale"
            .SetQueryParam("promotionId", promotionId.ToString("D"));

        using HttpRequestMessage request = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Post);

        // Stored under AccessTokenHandler.ExpectedUserIdKey, so that handler can read which user
        // this request is expected to belong to.
        request.Options.Set(AccessTokenHandler.ExpectedUserIdKey, expectedUserId);

        return await _httpClientFactory.CreateAuthenticatedNoRetryClient().RequestJsonAsync(request, BelrirelApiJsonContext.Default.TrialToSaleResponse, token);
    }

    public async Task<Result<Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureResponse, ApiError>> GetPromotionalOfferSignatureAsync(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureRequest request, string expectedUserId, CancellationToken token)
    {
        using HttpRequestMessage httpRequest = ApiHttpRequestBuilder.BuildWithJsonContent("v2/appstore/promotional-offers/signature", HttpMethod.Post, request, BelrirelApiJsonContext.Default.PromotionalOfferSignatureRequest);

        // Same expected-user option as the trial-to-sale switch.
        httpRequest.Options.Set(AccessTokenHandler.ExpectedUserIdKey, expectedUserId);

        return await _httpClientFactory.CreateAuthenticatedNoRetryClient().RequestJsonAsync(httpRequest, BelrirelApiJsonContext.Default.PromotionalOfferSignatureResponse, token);
    }
}
