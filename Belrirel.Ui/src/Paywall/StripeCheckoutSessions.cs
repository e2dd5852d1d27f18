using System.Net;
using System.Net.Http;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Creates a Stripe Checkout session for the signed-in account and opens it, but only while
/// that same account is still signed in: after the request completes a user switch cancels
/// the checkout instead of opening it for the new account.
/// </summary>
public static class StripeCheckoutSessions
{
    public const string AccountChangedMessage =
        "The signed-in account changed. Open the paywall again to continue with this account.";
    public const string NoEmailMessage = "No email is associated with the current user.";
    public const string CheckoutNotOpenedMessage = "Could not open the checkout page. Please try again.";

    private const string Endpoint = "v2/payments/stripe/checkout/sessions";

    /// <param name="openCheckout">Opens the checkout URL.</param>
    /// <param name="token">Cancelled when the sign-in session is superseded or the window closes.</param>
    public static async Task<Result<StripeError>> CreateAndOpenAsync(
        IHttpClientFactory clients,
        UserSessionManager sessions,
        string expectedUserId,
        string tierId,
        CheckoutIntentV2 intent,
        string successUrl,
        string cancelUrl,
        Func<Uri, Task<bool>> openCheckout,
        CancellationToken token)
    {
        // Checked before the request: a user who switched away while the paywall was open gets an
        // honest "sign in again" instead of a checkout page for the wrong account.
        var currentUser = sessions.SupabaseClient.Auth.CurrentUser;
        // A missing user and a different user id are both reported as an account change; ids must
        // match exactly.
        if (currentUser is null || !string.Equals(currentUser.Id, expectedUserId, StringComparison.Ordinal))
        {
            return StripeError.SystemError(AccountChangedMessage);
        }

        if (string.IsNullOrEmpty(currentUser.Email))
        {
            return StripeError.SystemError(NoEmailMessage);
        }

        // The email comes from the live session, not from the caller.
        var request = new CreateCheckoutSessionRequest(currentUser.Email, tierId, successUrl, cancelUrl, intent);
        using var httpRequest = ApiHttpRequestBuilder.BuildWithJsonContent(
            Endpoint,
            HttpMethod.Post,
            request,
            BelrirelApiJsonContext.Default.CreateCheckoutSessionRequest);
        // Tags the request with the account the paywall was opened for.
        httpRequest.Options.Set(AccessTokenHandler.ExpectedUserIdKey, expectedUserId);

        var result = await clients.CreateAuthenticatedClient()
            .RequestJsonAsync(httpRequest, BelrirelApiJsonContext.Default.CreateCheckoutSessionResponse, token)
            .ConfigureAwait(false);

        if (result.IsError)
        {
            var error = result.Error;
            // The code is null when the error names no recognized subscription error.
            var code = Belrirel.Ui.Shared.Clients.SubscriptionErrorCode.Of(error);

            // A 409 that names no recognized subscription error gets a generic message;
            // anything else shows the server's details.
            var message = error.StatusCode == HttpStatusCode.Conflict && code is null
                ? "Your subscription could not be changed right now. Please try again later."
                : $"Failed to create checkout session: {error.Details}";

            // The code and the server's display message are carried on the error alongside the
            // text.
            return StripeError.ServerError(message, null, code, error.ServerDisplayMessage);
        }

        // Cancellation is checked only after a successful response; a failed response is reported
        // as a server error even if the token was cancelled.
        if (token.IsCancellationRequested)
        {
            return StripeError.Cancelled("Checkout was cancelled");
        }

        // Re-checked before opening the checkout page: the request above can complete after the
        // sign-in session was superseded.
        if (!string.Equals(sessions.GetUserId(), expectedUserId, StringComparison.Ordinal))
        {
            return StripeError.SystemError(AccountChangedMessage);
        }

        // A malformed URL makes the Uri constructor throw; nothing here catches it, so it reaches
        // the caller.
        var checkoutUrl = new Uri(result.Value.SessionUrl);
        // A false result from openCheckout is reported as a system error, not thrown.
        return await openCheckout(checkoutUrl).ConfigureAwait(false)
            ? Result<StripeError>.Success()
            : StripeError.SystemError(CheckoutNotOpenedMessage);
    }
}
