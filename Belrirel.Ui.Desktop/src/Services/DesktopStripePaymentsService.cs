/*
 * Drives Stripe billing from the desktop client through the app's authenticated API, and each
 * public method returns a Result with a StripeError instead of throwing. One method asks the API
 * for a billing portal URL and opens it. Another creates a checkout session, opens it in the
 * browser, then listens on a loopback port for the browser's redirect back and turns its path into
 * success or cancel. A third polls the API until the account reports an active subscription. The
 * success and cancel URLs sent with the checkout request must match the port and paths the
 * listener checks.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Desktop.Services;

public class DesktopStripePaymentsService : IStripePaymentsService
{
    /// <summary>
    /// A fresh authenticated client is created from this factory for every request.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;
    /// <summary>
    /// Supplies the current user's email, which the portal call requires and the checkout request
    /// sends along.
    /// </summary>
    private readonly UserSessionManager _userSessionManager;
    /// <summary>
    /// Opens the portal and checkout URLs outside the app.
    /// </summary>
    private readonly ILauncherService _launcherService;

    public DesktopStripePaymentsService(IHttpClientFactory httpClientFactory, UserSessionManager userSessionManager,
        ILauncherService launcherService)
    {
        _httpClientFactory = httpClientFactory;
        _userSessionManager = userSessionManager;
        _launcherService = launcherService;
    }

    public async Task<Result<StripeError>> GoToBillingPortal(CancellationToken token)
    {
        try
        {
            // A null or empty email fails early with a system error before any request is sent.
            if (string.IsNullOrEmpty(_userSessionManager.GetEmail()))
                return StripeError.SystemError("No email found for current user");

            using var req = ApiHttpRequestBuilder.Build("/v1/payments/billing-portal", HttpMethod.Post);
            var res = await _httpClientFactory
                .CreateAuthenticatedClient()
                .RequestJsonAsync<CreateBillingPortalUrlResponse>(req, token).ConfigureAwait(false);

            // Details is read through a null-conditional, so a missing error body yields just the
            // prefix text.
            if (res.IsError)
                return StripeError.ServerError("Failed to create portal url: " + res.Error?.Details);

            // new Uri throws on a malformed URL, and the catch below turns that into a system
            // error.
            await _launcherService.LaunchUriAsync(new Uri(res.Value.PortalUrl)).ConfigureAwait(false);

            return Result<StripeError>.Success();
        }
        catch (Exception e)
        {
            return StripeError.SystemError("Failed to open billing portal: " + e.Message, e);
        }
    }

    public async Task<Result<StripeError>> Purchase(string tierId, CancellationToken token)
    {
        try
        {
            // Unlike GoToBillingPortal, this method does not check the email, so null or empty is
            // sent as is.
            var email = _userSessionManager.GetEmail();
            // JsonContent.Create serialises this anonymous object, so its property names become
            // the JSON fields. Both URLs lead back to the listener in WaitForCallback, so host,
            // port 5824 and paths must stay in step with it.
            var pack = new
            {
                Email = email,
                Tier = tierId,
                SuccessUrl = "http://127.0.0.1:5824/checkout-success",
                CancelUrl = "http://127.0.0.1:5824/checkout-cancel"
            };

            using var request = ApiHttpRequestBuilder.Build("/v1/payments/checkout", HttpMethod.Post);
            request.Content = JsonContent.Create(pack);
            var res = await _httpClientFactory
                .CreateAuthenticatedClient()
                .RequestJsonAsync<CheckoutReponse>(request, token).ConfigureAwait(false);

            if (res.IsError)
                return StripeError.ServerError("Failed to create checkout session: " + res.Error.Details);

            // open checkout session in browser
            await _launcherService.LaunchUriAsync(new Uri(res.Value.SessionUrl)).ConfigureAwait(false);

            // wait for the callback from the browser - for this simple proof of concept, just have our app listen to a temp
            // api web response (as long as the fake server 'redirected' to here, we'll just continue the flow)
            return await WaitForCallback(token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Any exception thrown here, an OperationCanceledException included, becomes a system
            // error carrying its message.
            return StripeError.SystemError(e.Message, e);
        }
    }

    /// <summary>
    /// Serves exactly one browser request on the loopback prefix, answers it with a bundled HTML
    /// page, and maps the request path to success, cancel, or a system error for any other path.
    /// </summary>
    private async Task<Result<StripeError>> WaitForCallback(CancellationToken cancellationToken = default)
    {
        using var httpListener = new HttpListener();
        httpListener.Prefixes.Add("http://127.0.0.1:5824/"); // port used in Success and Cancel URLs above
        // Start sits outside the try, so a failure here propagates to Purchase's catch rather than
        // becoming a callback server error.
        httpListener.Start();

        try
        {
            // GetContextAsync takes no token, so WaitAsync is what lets cancellation end the wait;
            // the using then disposes the listener.
            var context = await httpListener.GetContextAsync().WaitAsync(cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            var request = context.Request;
            var path = request.Url?.LocalPath;

            // Determine response based on path
            bool isSuccess = false;
            string htmlFile;
            
            // Paths are compared exactly, so a trailing slash or different casing falls through to
            // the processing page.
            if (path == "/checkout-success")
            {
                htmlFile = "StripeCheckoutSuccess.html";
                isSuccess = true;
            }
            else if (path == "/checkout-cancel")
            {
                htmlFile = "StripeCheckoutCancel.html";
            }
            else
            {
                // Any other path still receives a page but yields a system error below, and the
                // listener does not wait for a second request.
                htmlFile = "StripeCheckoutProcessing.html";
            }

            // load and serve the provided HTML file
            var htmlPath = Path.Combine(AppContext.BaseDirectory, "Services", "StripePayments", htmlFile);
            var html = await File.ReadAllTextAsync(htmlPath, cancellationToken).ConfigureAwait(false);
            var buffer = Encoding.UTF8.GetBytes(html);

            // The content length is the UTF-8 byte count, which can differ from the string length.
            context.Response.ContentLength64 = buffer.Length;
            context.Response.ContentType = "text/html";
            await context.Response.OutputStream.WriteAsync(buffer, cancellationToken).ConfigureAwait(false);
            context.Response.Close();

            // Return appropriate result based on path
            if (isSuccess)
                return Result<StripeError>.Success();
            
            if (path == "/checkout-cancel")
                return StripeError.Cancelled("Payment cancelled by user");
            
            return StripeError.SystemError("Unexpected callback path");
        }
        catch (OperationCanceledException)
        {
            // This catches cancellation raised by WaitAsync, the file read or the response write.
            return StripeError.Cancelled("Checkout was cancelled");
        }
        catch (Exception e)
        {
            return StripeError.SystemError("Callback server error: " + e.Message, e);
        }
    }

    /// <summary>
    /// Polls up to 30 times with a 2-second delay after each of the first 29 attempts, so about 58
    /// seconds of waiting plus request time before the timeout error.
    /// </summary>
    public async Task<Result<StripeError>> WaitForSubscriptionConfirmation(CancellationToken token)
    {
        try
        {
            const int maxAttempts = 30; // 30 attempts * 2 seconds = 60 seconds max
            const int pollIntervalMs = 2000; // 2 seconds between polls

            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                // Checking here means cancellation between polls returns without sending another
                // request.
                if (token.IsCancellationRequested)
                    return StripeError.Cancelled("Subscription confirmation cancelled");

                using var req = ApiHttpRequestBuilder.Build("/api/v1/user/subscription-status", HttpMethod.Get);
                var res = await _httpClientFactory
                    .CreateAuthenticatedClient()
                    .RequestJsonAsync<SubscriptionStatusResponse>(req, token).ConfigureAwait(false);

                if (res.IsError)
                {
                    // Only a 401 stops the loop; other errors, including a null error, fall
                    // through to the next poll, as does a success response whose
                    // HasActiveSubscription is false.
                    if (res.Error?.StatusCode == HttpStatusCode.Unauthorized)
                        return StripeError.SystemError("Authentication failed during subscription confirmation");
                    
                    // Don't fail immediately on transient errors - continue polling
                }
                else if (res.Value?.HasActiveSubscription == true)
                {
                    // Subscription confirmed!
                    return Result<StripeError>.Success();
                }

                // Wait before next poll
                if (attempt < maxAttempts - 1)
                    await Task.Delay(pollIntervalMs, token).ConfigureAwait(false);
            }

            // Timeout reached
            return StripeError.SystemError("Subscription confirmation is taking longer than expected. Your payment was successful, but it may take a few more moments to activate. Please try refreshing your account status.");
        }
        catch (OperationCanceledException)
        {
            // Cancellation of the token during a request or delay ends here with the same message
            // as the check at the top of the loop.
            return StripeError.Cancelled("Subscription confirmation cancelled");
        }
        catch (Exception e)
        {
            return StripeError.SystemError("Error confirming subscription: " + e.Message, e);
        }
    }

    /// <summary>
    /// Response shapes for RequestJsonAsync; the JSON is bound to their property names.
    /// </summary>
    private record CheckoutReponse(string SessionUrl);

    private record CreateBillingPortalUrlResponse(string PortalUrl);

    private record SubscriptionStatusResponse(bool HasActiveSubscription);
}
