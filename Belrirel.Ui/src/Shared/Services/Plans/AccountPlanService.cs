using System.Net;

using CommunityToolkit.Mvvm.Messaging;

using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Services;

using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;

using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services.Plans;
/// <summary>
/// Reads the account's plan and its capability usage from the license service.
/// Nothing is signed in or out, and the saved session is never changed.
/// </summary>
public sealed class AccountPlanService(
    IHttpClientFactory httpClientFactory,
    UserSessionManager userSessionManager,
    TimeProvider timeProvider,
    ILogger<AccountPlanService> logger) : IAccountPlanService
{
    private const string Endpoint = "v2/account/plan";

    /// <summary>
    /// How long to wait between polls after a plan-changing operation.
    /// </summary>
    internal TimeSpan PollInterval { get; init; } = TimeSpan.FromSeconds(2);

    /// <summary>
    /// How long to follow a plan change before giving up.
    /// </summary>
    internal TimeSpan PollTimeout { get; init; } = TimeSpan.FromMinutes(2);

    public async Task<AccountPlanResult> GetAsync(CancellationToken cancellationToken)
    {
        // Without a signed-in account there is nothing to read.
        if (!userSessionManager.IsLoggedIn || userSessionManager.GetUserId() is not { } accountId)
            return new AccountPlanResult.Failed(null);

        // Both are captured before the await so the checks after it compare against the state the
        // request started in.
        var environment = GlobalValues.ActiveApiUri;
        var token = userSessionManager.Jwt;

        using var request = ApiHttpRequestBuilder.Build(Endpoint, HttpMethod.Get);

        var result = await httpClientFactory.CreateAuthenticatedClient()
                                            .RequestJsonAsync(request, BelrirelApiJsonContext.Default.GetAccountPlanResponse, cancellationToken)
                                            .ConfigureAwait(false);

        // An account or environment switch that lands during the await
        // makes the response stale, so it is dropped rather than stored.
        if (userSessionManager.GetUserId() != accountId ||
            GlobalValues.ActiveApiUri != environment)
            return new AccountPlanResult.Failed(null);

        // Errors are looked at only after the staleness check, so a stale failure is neither
        // logged nor reported.
        if (result.IsError)
        {
            // A deployment without the capability has no plan endpoint at
            // all. That is not an error to follow or to report.
            if (result.Error.StatusCode is HttpStatusCode.NotFound)
                return new AccountPlanResult.NotSupported();

            logger.LogWarning(result.Error.Exception, "Could not read the account plan: {Kind} {StatusCode} {Details}",
                result.Error.Kind, result.Error.StatusCode, result.Error.Details);
            return new AccountPlanResult.Failed(result.Error);
        }

        var response = result.Value;

        if (response.Plan is null || string.IsNullOrWhiteSpace(response.Plan.Key))
        {
            logger.LogWarning("The account plan response named no plan");
            // There is no ApiError to carry here, so Failed holds null, as it does for a
            // signed-out read.
            return new AccountPlanResult.Failed(null);
        }

        // A response that omits the list describes nothing; report it as no
        // capabilities rather than a fault.
        var normalised = response with { Capabilities = response.Capabilities ?? [] };

        // The session can change while this read is in flight; the result is
        // only published when it still belongs to the current session.
        if (string.Equals(userSessionManager.Jwt, token, StringComparison.Ordinal))
            WeakReferenceMessenger.Default.Send(new AccountPlanReadMessage(normalised));

        // The plan is returned even when the broadcast was skipped because the token changed.
        return new AccountPlanResult.Available(normalised);
    }

    public async Task<GetAccountPlanResponse?> WaitForAsync(Func<GetAccountPlanResponse, bool> settled, CancellationToken cancellationToken)
    {
        // The deadline is fixed once. With the default 2 s interval and 2 min timeout, and instant
        // reads, reads run at 0, 2, … 120 s, which is 61 in all.
        var deadline = timeProvider.GetUtcNow() + PollTimeout;

        while (true)
        {
            var result = await GetAsync(cancellationToken).ConfigureAwait(false);

            // A deployment without the capability will never show the change.
            if (result is AccountPlanResult.NotSupported)
                return null;

            // A failed read, including a stale or signed-out one, gives no plan and does not end
            // the wait.
            var plan = result.PlanOrNull;

            if (plan is not null && settled(plan))
                return plan;

            // The next poll has to fall before the deadline; a wait that
            // would only reach the timeout gives up now rather than after.
            if (timeProvider.GetUtcNow() + PollInterval > deadline)
                return null;

            // The delay runs on the injected clock. Cancelling it throws rather than returning
            // null.
            await Task.Delay(PollInterval, timeProvider, cancellationToken).ConfigureAwait(false);
        }
    }
}
