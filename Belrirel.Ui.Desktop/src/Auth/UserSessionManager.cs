/*
 * Keeps the desktop app's Supabase Gotrue sign-in state and reads subscription details out of the
 * current access token. Initialize must run first: it hooks auth-state changes into the app-wide
 * messenger, installs desktop session persistence, restores any stored session and refreshes it.
 * After that, callers use Login and Logout, poll EnsureUnexpiredSessionAsync to keep the token
 * fresh, and read claims through the metadata and subscription getters. Each of these getters
 * decodes the current Jwt again on every call; nothing parsed is cached. Failures are logged and
 * turned into false, null or a default value rather than thrown.
 */
using Belrirel.Core.Subscription;
using Belrirel.Ui.Utilities.UserSessions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Supabase.Gotrue;
using Supabase.Gotrue.Exceptions;
using Supabase.Gotrue.Interfaces;
using System.IdentityModel.Tokens.Jwt;
using System.Text.Json;

namespace Belrirel.Ui.Desktop.Auth
{
    public class UserSessionManager
    {
        private readonly GotrueClient _gotrueClient;
        private readonly ILogger<UserSessionManager> _logger;

        /// <summary>
        /// Static, so one count is shared by every instance; it goes up on each restore attempt and
        /// on each refresh that reaches RefreshSession, and nothing in this class reads or resets
        /// it.
        /// </summary>
        public static int RefreshAttempts { get; set; } = 0;

        public UserSessionManager(GotrueClient gotrueClient, ILogger<UserSessionManager> logger)
        {
            _gotrueClient = gotrueClient;
            _logger = logger;
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so a caller cannot tell a failed initialization
        /// from a run with no stored session.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                // Registered before loading so that auth-state changes raised during restore or
                // refresh already reach subscribers.
                _gotrueClient.AddStateChangedListener(HandleAuthChanged);

                // Must come before TryRestoreSession, because LoadSession reads the stored session
                // through this persistence handler.
                _gotrueClient.SetPersistence(new DesktopSessionHandler());

                // A restored session may hold a stale access token, so it is refreshed at once;
                // when nothing was restored, no network call is made.
                if (TryRestoreSession())
                {
                    await RefreshToken().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not initialize user session");
            }
        }

        /// <summary>
        /// Returns true only when LoadSession leaves a current session in place. Every failure
        /// becomes false, with a missing refresh token or an HTTP 400 logged as a warning and
        /// anything else as an error.
        /// </summary>
        private bool TryRestoreSession()
        {
            try
            {
                RefreshAttempts++;
                _gotrueClient.LoadSession();
                return _gotrueClient.CurrentSession != null;
            }
            catch (GotrueException ge)
            {
                if (ge.Reason == FailureHint.Reason.RefreshTokenNotFound || ge.StatusCode == 400)
                {
                    _logger.LogWarning(ge, "Could not restore session due to expired or invalid refresh token");
                    return false;
                }

                _logger.LogError(ge, "Could not restore session due to Supabase error");
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not restore session due to unexpected error");
                return false;
            }
        }


        /// <summary>
        /// A null user makes IsAnonymous == false evaluate to false, so IsLoggedIn is false. Both
        /// properties can be false at once when there is no user.
        /// </summary>
        public bool IsLoggedIn => _gotrueClient.CurrentUser?.IsAnonymous == false && _gotrueClient.CurrentSession != null;
        public bool IsAnonymous => _gotrueClient.CurrentUser?.IsAnonymous ?? false;

        /// <summary>
        /// Broadcast through WeakReferenceMessenger.Default, so any recipient registered for
        /// UserAuthChangedMessage is told of the new state.
        /// </summary>
        private void HandleAuthChanged(IGotrueClient<User, Session> sender, Supabase.Gotrue.Constants.AuthState statechanged)
        {
            WeakReferenceMessenger.Default.Send(new UserAuthChangedMessage(statechanged));
        }

        /// <summary>
        /// Wrong credentials, network errors and any other exception all give false; only the log
        /// tells them apart.
        /// </summary>
        public async Task<bool> Login(string username, string password)
        {
            try
            {
                await _gotrueClient.SignInWithPassword(username, password).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to sign in");
                return false;
            }
        }

        /// <summary>
        /// With no current session this completes at once, without a sign-out call to the server.
        /// </summary>
        public Task Logout(CancellationToken cancellationToken = default)
        {
            if (_gotrueClient.CurrentSession == null)
                return Task.CompletedTask;

            return _gotrueClient.SignOut();
        }

        /// <summary>
        /// Empty string, never null, when there is no session, which is why callers test it with
        /// IsNullOrEmpty.
        /// </summary>
        public string Jwt => _gotrueClient.CurrentSession?.AccessToken ?? "";

        public GotrueClient GotrueClient => _gotrueClient;

        /// <summary>
        /// Flattens claims into a dictionary whose values are a string or a List&lt;string&gt;. For
        /// repeated types, a first role "a" is stored as "a", a second role "b" turns it into the
        /// list {"a","b"}, and a third is appended. Returns null when the token cannot be read.
        /// </summary>
        private Dictionary<string, object>? ParseJwtClaims(string jwt)
        {
            try
            {
                var handler = new JwtSecurityTokenHandler();
                var jsonToken = handler.ReadJwtToken(jwt);

                var claims = new Dictionary<string, object>();
                foreach (var claim in jsonToken.Claims)
                {
                    if (claims.ContainsKey(claim.Type))
                    {
                        if (claims[claim.Type] is List<string> list)
                        {
                            list.Add(claim.Value);
                        }
                        else
                        {
                            claims[claim.Type] = new List<string> { claims[claim.Type].ToString(), claim.Value };
                        }
                    }
                    else
                    {
                        claims[claim.Type] = claim.Value;
                    }
                }

                return claims;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to parse JWT");
                return null;
            }
        }

        /// <summary>
        /// Anonymous or signed-out users get null. The claim must arrive as a single JSON string; a
        /// repeated claim becomes a list and is skipped. Values in the result are System.Text.Json
        /// JsonElement instances.
        /// </summary>
        public Dictionary<string, object>? GetUserMetadataFromJwt()
        {
            if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
                return null;

            var claims = ParseJwtClaims(Jwt);
            if (claims == null) return null;

            if (claims.TryGetValue("user_metadata", out var userMetadataValue))
            {
                if (userMetadataValue is string userMetadataJson)
                {
                    try
                    {
                        return JsonSerializer.Deserialize<Dictionary<string, object>>(userMetadataJson);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Failed to parse user_metadata JSON");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same steps as GetUserMetadataFromJwt, for the app_metadata claim; GetSubscriptionStatus
        /// and GetSubscriptionSource both read from it.
        /// </summary>
        public Dictionary<string, object>? GetAppMetadataFromJwt()
        {
            if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
                return null;

            var claims = ParseJwtClaims(Jwt);
            if (claims == null) return null;

            if (claims.TryGetValue("app_metadata", out var appMetadataValue))
            {
                if (appMetadataValue is string appMetadataJson)
                {
                    try
                    {
                        return JsonSerializer.Deserialize<Dictionary<string, object>>(appMetadataJson);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Failed to parse app_metadata JSON");
                    }
                }
            }

            return null;
        }

        public string? GetUserId() => _gotrueClient.CurrentUser?.Id;

        public string? GetEmail() => _gotrueClient.CurrentUser?.Email;

        /// <summary>
        /// Falls back to Free when there is no token, the user is anonymous (app metadata is then
        /// null), the key is missing or the text does not parse. Enum.TryParse here is
        /// case-sensitive and also accepts numeric text such as "1".
        /// </summary>
        public SubscriptionStatus GetSubscriptionStatus()
        {
            if (string.IsNullOrEmpty(Jwt))
                return SubscriptionStatus.Free;

            try
            {
                var appMetadata = GetAppMetadataFromJwt();
                if (appMetadata != null && appMetadata.TryGetValue("subscription_status", out var status))
                {
                    var statusStr = status?.ToString() ?? "Free";
                    if (Enum.TryParse<SubscriptionStatus>(statusStr, out var subscriptionStatus))
                    {
                        return subscriptionStatus;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to extract subscription status from JWT");
            }

            return SubscriptionStatus.Free;
        }

        /// <summary>
        /// Only Active and Trialing count as valid; every other status, including the Free
        /// fallback, gives false.
        /// </summary>
        public bool HasValidSubscription()
        {
            var status = GetSubscriptionStatus();
            return status == SubscriptionStatus.Active || status == SubscriptionStatus.Trialing;
        }

        /// <summary>
        /// Mirrors GetSubscriptionStatus, reading subscription_source and falling back to None.
        /// </summary>
        public SubscriptionSource GetSubscriptionSource()
        {
            if (string.IsNullOrEmpty(Jwt))
                return SubscriptionSource.None;

            try
            {
                var appMetadata = GetAppMetadataFromJwt();
                if (appMetadata != null && appMetadata.TryGetValue("subscription_source", out var source))
                {
                    var sourceStr = source?.ToString() ?? "None";
                    if (Enum.TryParse<SubscriptionSource>(sourceStr, out var subscriptionSource))
                    {
                        return subscriptionSource;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to extract subscription source from JWT");
            }

            return SubscriptionSource.None;
        }

        /// <summary>
        /// Returns false at once when there is no session. A used or missing refresh token, an HTTP
        /// 400 or rate limiting signs the user out before logging; other Gotrue errors and
        /// unexpected exceptions keep the current session.
        /// </summary>
        public async Task<bool> RefreshToken()
        {
            try
            {
                var session = _gotrueClient.CurrentSession;
                if (session == null)
                    return false;

                RefreshAttempts++;
                var refreshed = await _gotrueClient.RefreshSession().ConfigureAwait(false);
                
                if (refreshed == null)
                    return false;

                _logger.LogInformation("Token refreshed successfully");
                return true;
            }
            catch (GotrueException gte) when (gte.Reason == FailureHint.Reason.RefreshTokenAlreadyUsed || 
                                              gte.Reason == FailureHint.Reason.RefreshTokenNotFound || 
                                              gte.StatusCode == 400)
            {
                await Logout().ConfigureAwait(false);
                _logger.LogError(gte, "Could not refresh token: expired or invalid refresh token");
                return false;
            }
            catch (GotrueException gte) when (gte.Reason == FailureHint.Reason.TooManyRequests)
            {
                await Logout().ConfigureAwait(false);
                _logger.LogError(gte, "Could not refresh token: too many requests");
                return false;
            }
            catch (GotrueException gte)
            {
                _logger.LogError(gte, "Could not refresh token due to Supabase error");
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to refresh token");
                return false;
            }
        }

        /// <summary>
        /// Refreshes once 80% of the token lifetime has passed. With ExpiresIn 3600 the threshold
        /// is 2880 s, so a session created at 12:00 UTC is refreshed after 12:48. Convert.ToInt64
        /// rounds to the nearest whole second, so a remainder of -0.4 becomes 0 and still returns
        /// true without a refresh.
        /// </summary>
        public async ValueTask<bool> EnsureUnexpiredSessionAsync(CancellationToken cancellationToken)
        {
            var session = _gotrueClient.CurrentSession;
            if (session == null)
                return false;

            var refreshTime = session.ExpiresIn * 8.0 / 10.0;
            var expirationTime = (long)Math.Floor(refreshTime);
            var timeRemaining = (session.CreatedAt.AddSeconds(expirationTime) - DateTime.UtcNow).TotalSeconds;

            if (Convert.ToInt64(timeRemaining) < 0)
            {
                return await RefreshToken().ConfigureAwait(false);
            }

            return true;
        }
    }
}
