using System.Net.Http;
using Belrirel.Api.Contracts;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Creates a Stripe billing portal session for the signed-in account and opens it, but only
/// while the same account is still signed in: after the request completes a user switch
/// cancels instead of opening the portal for the new account.
/// </summary>
public static class StripeBillingPortalSessions
{
    public const string NoEmailMessage = "No email found for current user";
    public const string PortalNotOpenedMessage = "Unable to open the billing portal in a browser";
    public const string NotOpenedForThisAccountMessage =
        "The billing portal was not opened: the request was cancelled or the signed-in account changed.";

    private const string Endpoint = "v2/payments/stripe/billing-portal/sessions";

    /// <param name="openPortal">Opens the portal URL.</param>
    /// <param name="token">Cancelled when the sign-in session is superseded or the window closes.</param>
    public static async Task<Result<StripeError>> CreateAndOpenAsync(
        IHttpClientFactory clients,
        UserSessionManager sessions,
        Func<Uri, Task<bool>> openPortal,
        CancellationToken token)
    {
        try
        {
            // A token that is already cancelled returns before any session lookup or network call.
            if (token.IsCancellationRequested)
            {
                return StripeError.Cancelled(NotOpenedForThisAccountMessage);
            }

            var currentUser = sessions.SupabaseClient.Auth.CurrentUser;
            var expectedUserId = currentUser?.Id;
            if (string.IsNullOrEmpty(expectedUserId) || string.IsNullOrEmpty(currentUser?.Email))
            {
                // Checked before the request so a signed-out user never reaches the API.
                return StripeError.SystemError(NoEmailMessage);
            }

            using var request = ApiHttpRequestBuilder.Build(Endpoint, HttpMethod.Post);
            // Tags the request with the account it was made for, matching the id checked after the
            // response.
            request.Options.Set(AccessTokenHandler.ExpectedUserIdKey, expectedUserId);

            var portalResult = await clients.CreateAuthenticatedClient()
                .RequestJsonAsync(request, BelrirelApiJsonContext.Default.CreateBillingPortalSessionResponse, token)
                .ConfigureAwait(false);

            // Re-checked after the request: a cancellation or a user switch that landed
            // mid-request must not open the portal for another account.
            if (token.IsCancellationRequested ||
                !string.Equals(sessions.GetUserId(), expectedUserId, StringComparison.Ordinal))
            {
                return StripeError.Cancelled(NotOpenedForThisAccountMessage);
            }

            // This is checked only after the account check, so a switched account yields Cancelled
            // even when the request failed.
            if (portalResult.IsError)
            {
                return StripeError.ServerError($"Failed to create portal session: {portalResult.Error?.Details}");
            }

            // A malformed URL makes the Uri constructor throw, which the general catch below
            // reports as a system error.
            var portalUrl = new Uri(portalResult.Value.PortalUrl);
            // A false result from openPortal is reported as a system error, not thrown.
            return await openPortal(portalUrl).ConfigureAwait(false)
                ? Result<StripeError>.Success()
                : StripeError.SystemError(PortalNotOpenedMessage);
        }
        // Cancellation during the request must not surface as a system error.
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            return StripeError.Cancelled(NotOpenedForThisAccountMessage);
        }
        catch (Exception ex)
        {
            return StripeError.SystemError($"Failed to open billing portal: {ex.Message}", ex);
        }
    }
}
