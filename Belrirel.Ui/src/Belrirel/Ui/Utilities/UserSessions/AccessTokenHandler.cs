using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Attaches the bearer token to outgoing requests. Per-request behaviour is chosen through the
/// option keys below, set on the request before sending.
/// </summary>
public class AccessTokenHandler(UserSessionManager userSessionManager) : DelegatingHandler
{
    public static readonly HttpRequestOptionsKey<bool> LocallyRejectedKey = new("Belrirel.AccessToken.LocallyRejected");
    public static readonly HttpRequestOptionsKey<string> ExpectedUserIdKey = new("Belrirel.AccessToken.ExpectedUserId");
    public static readonly HttpRequestOptionsKey<bool> AllowAnonymousKey = new("Belrirel.AccessToken.AllowAnonymous");

    /// <summary>
    /// Tells a 401 made here from one the server returned. It is true only when RejectLocally
    /// flagged the request.
    /// </summary>
    public static bool WasLocallyRejected(HttpResponseMessage response) =>
        response.RequestMessage?.Options.TryGetValue(LocallyRejectedKey, out var rejected) is true && rejected;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        var usable = await userSessionManager.EnsureUnexpiredSessionAsync(ct).ConfigureAwait(false);
        if (!usable)
        {
            // Anonymous callers opt out and run unauthenticated; every other request is rejected locally
            // instead of being sent with a stale token.
            if (request.Options.TryGetValue(AllowAnonymousKey, out var allowAnonymous) && allowAnonymous)
            {
                return await base.SendAsync(request, ct).ConfigureAwait(false);
            }

            return RejectLocally(request, "Access token expired and could not be refreshed");
        }

        string? jwt;
        // With an expected user id set, only that account's token may be attached. The ambient Jwt
        // is never a fallback.
        if (request.Options.TryGetValue(ExpectedUserIdKey, out var expectedUserId))
        {
            if (!userSessionManager.TryGetAccountBoundAccessToken(expectedUserId, out jwt))
            {
                // The client was asked to act as an account it does not know. Sending the singleton's token
                // would perform the operation as whichever account happens to be ambient.
                return RejectLocally(request, "Access token is unavailable for the expected account");
            }
        }
        else
        {
            jwt = userSessionManager.Jwt;
        }

        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", jwt);
        return await base.SendAsync(request, ct).ConfigureAwait(false);
    }

    private static HttpResponseMessage RejectLocally(HttpRequestMessage request, string reason)
    {
        request.Options.Set(LocallyRejectedKey, true);
        // A 401 lets callers reuse their server-rejection handling. RequestMessage is set so
        // WasLocallyRejected can read the flag.
        return new HttpResponseMessage(HttpStatusCode.Unauthorized)
        {
            Content = new StringContent(reason),
            RequestMessage = request,
        };
    }
}
