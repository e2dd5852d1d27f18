using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Logging;
using Microsoft.Extensions.Logging;
using Polly.Timeout;
using Sentry;
using Supabase;
using Supabase.Gotrue;
using Supabase.Gotrue.Constants;
using Supabase.Gotrue.Exceptions;
using Supabase.Gotrue.Interfaces;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Owns the Supabase client used for auth and swaps it when the environment changes; claims are
/// cached per access token.
/// </summary>
public class UserSessionManager(
    Client supabaseClient,
    SupabaseClientFactory supabaseClientFactory,
    ILogger<UserSessionManager> logger,
    IHttpClientFactory httpClientFactory,
    AppCacheInvalidator? cacheInvalidator = null)
{
	private readonly ILogger<UserSessionManager> _logger = logger;
	private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;
	private readonly SupabaseClientFactory _supabaseClientFactory = supabaseClientFactory;
	private readonly AppCacheInvalidator? _cacheInvalidator = cacheInvalidator;

	/// <summary>
	/// Holds the automatic refresh under way or the last one; it is read and replaced only under
	/// _automaticRefreshLock.
	/// </summary>
	private Task<bool>? _automaticRefresh;

	private readonly AccessTokenClaimsCache _claims = new();

	/// <summary>
	/// The clock used to judge whether an access token has expired.
	/// </summary>
	internal TimeProvider TokenClock { get; set; } = TimeProvider.System;

	/// <summary>
	/// How long automatic refresh stays quiet after one of its attempts fails
	/// While it is quiet the current token is used as it is
	/// </summary>
	/// <remarks>
	/// Exists so a failed refresh does not turn every call into another one
	/// - see <see cref="EnsureUnexpiredSessionAsync"/>
	/// </remarks>
	public TimeSpan FailedRefreshCooldown { get; set; } = TimeSpan.FromSeconds(30);

	/// <summary>
	/// DateTime.MinValue means no cooldown is in force. Only a failed automatic refresh sets a
	/// later value, and any successful refresh puts it back.
	/// </summary>
	private DateTime _nextAutomaticRefreshAttemptUtc = DateTime.MinValue;

	private readonly Lock _automaticRefreshLock = new();

	public static int RefreshAttempts { get; set; }

	public Client SupabaseClient { get; private set; } = supabaseClient;

	/// <summary>
	/// Attaches the auth listener, restores any persisted session, then refreshes it once. A
	/// session that cannot be restored is not an error; a restored session whose refresh fails
	/// returns that refresh error.
	/// </summary>
	public async Task<Result<ApiError>> Initialize()
	{
		try
		{
			// The event handler is not initialized in the constructor because before injecting the user session manager into the Client Factory, the
			// user session manager must be constructed. Since the client factory takes user session manager in the constructor and the user session
			// manager constructor takes the client, both can be appropriately initialized at the same time. By doing the event handle initialization
			// here, that circular dependency problem is circumvented.
			SupabaseClient.Auth.AddStateChangedListener(HandleAuthChanged);
			await SupabaseClient.InitializeAsync().ConfigureAwait(false);

			// Restore session BEFORE UpdateSessionTelemetry so that Session is populated.
			if (await TryRestoreSession().ConfigureAwait(false))
			{
				// Load should already refresh the token if it was expired
				// If it was not expired it now makes sense to check a refresh anyways to ensure validity of token
				var refreshResult = await RefreshToken().ConfigureAwait(false);
				// Telemetry is updated before returning so the scope reflects whatever session
				// remains, including one a forced logout just cleared.
				if (refreshResult.IsError)
				{
					UpdateSessionTelemetry();
					return refreshResult.Error;
				}
			}
			UpdateSessionTelemetry();

			return Result<ApiError>.Success();
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Could not initialize user session for undetermined reason");
			return new ApiError(ApiErrorKind.Unspecified, "Could not initialize user session", null, null, e);
		}
	}

	/// <summary>
	/// Points the manager at a different Supabase project, discarding the current session
	/// </summary>
	/// <remarks>
	/// Tokens and claims already learnt belong to the old project, so they are discarded rather than carried across.
	/// </remarks>
	public async Task<Result<ApiError>> SwitchSupabaseEnvironment(string supabaseUrl, string supabaseAnonKey,
		CancellationToken cancellationToken = default)
	{
		try
		{
			// Signing out on the old client while the listener is still attached lets its
			// SignedOut event update telemetry and reach the UI.
			await Logout(cancellationToken).ConfigureAwait(false);
			// Detached so later events from the old client no longer reach this manager.
			SupabaseClient.Auth.RemoveStateChangedListener(HandleAuthChanged);

			var supabase = _supabaseClientFactory.Create(supabaseUrl, supabaseAnonKey);
			SupabaseClient = supabase;
			_claims.Clear();

			// Attached before InitializeAsync so state changes raised during initialization are
			// seen.
			supabase.Auth.AddStateChangedListener(HandleAuthChanged);
			await supabase.InitializeAsync().ConfigureAwait(false);
			UpdateSessionTelemetry();

			return Result<ApiError>.Success();
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to switch Supabase environment to {Url}", supabaseUrl);
			return new ApiError(ApiErrorKind.Unspecified, "Failed to switch API environment", null, null, e);
		}
	}

	/// <summary>
	/// Returns whether a session is present after loading the persisted one; never throws.
	/// </summary>
	private async Task<bool> TryRestoreSession()
	{
		try
		{
			// Static, so the count covers every manager in the process; both restoring and
			// refreshing add to it.
			RefreshAttempts += 1;
			// The persisted session has to be loaded first...
			SupabaseClient.Auth.LoadSession();

			// ...which then can be retrieved (does refresh if token expired)
			await SupabaseClient.Auth.RetrieveSessionAsync().ConfigureAwait(false);

			return SupabaseClient.Auth.CurrentSession is not null;
		}
		catch (GotrueException e)
		{
			// Every failure yields false, so Initialize still succeeds, only without a session.
			if (e.Reason == FailureHint.Reason.InvalidRefreshToken || e.StatusCode is 400) // equivalent to BadRequest
			{
				_logger.LogWarning(e, "Could not restore session due to expired or invalid refresh token");
				return false;
			}

			_logger.LogError(e, "Could not restore session due to Supabase error");
			return false;
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Could not restore session due to unexpected error");
			return false;
		}
	}

	/// <summary>
	/// False when there is no current user, and false for anonymous users.
	/// </summary>
	public bool IsLoggedIn => SupabaseClient.Auth.CurrentUser?.IsAnonymous is false && SupabaseClient.Auth.CurrentSession is not null;

	public bool IsAnonymous => SupabaseClient.Auth.CurrentUser?.IsAnonymous ?? false;

	private void HandleAuthChanged(IGotrueClient<User, Session> sender, AuthState statechanged)
	{
		// Update user context for Telemetry instrumentation
		if (statechanged is AuthState.SignedIn or AuthState.SignedOut)
		{
			UpdateSessionTelemetry();
		}

		// Cached data is tied to the identity it was fetched under — clear it the moment a
		// user signs in, so no stale data shows before the next refresh runs.
		if (statechanged is AuthState.SignedIn)
		{
			try
			{
				// The invalidator is optional. A failure is logged and does not stop the auth
				// message below from being sent.
				_cacheInvalidator?.InvalidateAll();
			}
			catch (Exception caughtEx)
			{
				_logger.LogError(caughtEx, "Failed to invalidate app caches on sign-in");
			}
		}

		var authChangedMessage = new UserAuthChangedMessage(statechanged);

		// Ensure UI thread interaction when the sender was in another thread
		if (Dispatcher.UIThread.CheckAccess())
		{
			// currently we are on the ui thread already: send message
			WeakReferenceMessenger.Default.Send(authChangedMessage);
		}
		else
		{
			// currently we are on another thread, thus send the message on the ui thread later
			Dispatcher.UIThread.Post(() => WeakReferenceMessenger.Default.Send(authChangedMessage));
		}
	}

	public async Task<Result<ApiError>> Login(string username, string password)
	{
		try
		{
			await SupabaseClient.Auth.SignInWithPassword(
				username,
				password).ConfigureAwait(false);

			return Result<ApiError>.Success();
		}
		catch (Exception e)
		{
			return new ApiError(ApiErrorKind.Authentication, "Failed to sign in.", Exception: e);
		}
	}

	public async Task<Result<ApiError>> LogInAnonymously(CancellationToken cancellationToken = default)
	{
		return new ApiError(ApiErrorKind.Authentication, "Anonymous login is not allowed");
	}

	public Task Logout(CancellationToken cancellationToken = default)
		// Do not call network if not necessary
		=> SupabaseClient.Auth.CurrentSession is null
			? Task.CompletedTask
			: SupabaseClient.Auth.SignOut();

	/// <summary>
	/// An empty string stands for no session; callers below treat it as not logged in.
	/// </summary>
	public string Jwt => SupabaseClient.Auth.CurrentSession?.AccessToken ?? "";

	/// <summary>
	/// Whether <paramref name="jwt"/> still works for <paramref name="expectedUserId"/>: its subject
	/// matches, and its expiry lies in the future
	/// </summary>
	/// <remarks>
	/// A token whose expiry cannot be read is refused.
	/// </remarks>
	public bool IsUsableAccessToken(string jwt, string expectedUserId)
		=> IsUnexpiredTokenOf(jwt, expectedUserId, expiresAtWithoutExpClaim: null);

	/// <summary>
	/// The signed-in access token, when it is still usable for the signed-in user
	/// </summary>
	/// <remarks>
	/// When the token lacks an <c>exp</c> claim, the session's <c>CreatedAt + ExpiresIn</c> stands in for its expiry
	/// </remarks>
	public virtual bool TryGetUnexpiredAccessToken(string expectedUserId, out string jwt)
	{
		jwt = "";
		var session = SupabaseClient.Auth.CurrentSession;
		var token = session?.AccessToken;
		if (token is not { Length: > 0 })
		{
			return false;
		}

		// session cannot be null here, since a non-empty token was read from it.
		if (!IsUnexpiredTokenOf(token, expectedUserId, session!.CreatedAt.AddSeconds(session.ExpiresIn)))
		{
			return false;
		}

		jwt = token;
		return true;
	}

	/// <summary>
	/// The signed-in access token, when its session lifetime has not run out AND it belongs
	/// to <paramref name="expectedUserId" />
	/// </summary>
	/// <remarks>
	/// A token whose claims cannot be read is held back
	/// </remarks>
	public virtual bool TryGetAccountBoundAccessToken(string expectedUserId, out string jwt)
	{
		jwt = string.Empty;
		if (string.IsNullOrEmpty(expectedUserId))
		{
			return false;
		}
		var session = SupabaseClient.Auth.CurrentSession;
		var token = session?.AccessToken;
		if (token is not { Length: > 0 } || HasLifetimeRunOut(session!.CreatedAt, session.ExpiresIn))
		{
			return false;
		}
		var claims = _claims.Peek(token);
		// The subject must match exactly, case included; expectedUserId was checked non-empty
		// above.
		if (!claims.IsReadable || !string.Equals(claims.Subject, expectedUserId, StringComparison.Ordinal))
		{
			return false;
		}
		jwt = token;
		return true;
	}

	/// <summary>
	/// Whether a token stamped at <paramref name="createdAt" /> with lifetime <paramref name="expiresIn" /> seconds
	/// is already over; a lifetime beyond the range of <see cref="DateTime"/> counts as run out
	/// </summary>
	private static bool HasLifetimeRunOut(DateTime createdAt, long expiresIn)
	{
		try
		{
			// AddSeconds throws ArgumentOutOfRangeException when the sum falls outside DateTime;
			// that case returns true below.
			return createdAt.AddSeconds(expiresIn) <= DateTime.UtcNow;
		}
		catch (ArgumentOutOfRangeException)
		{
			return true;
		}
	}

	/// <summary>
	/// Whether <paramref name="jwt"/> still works for <paramref name="expectedUserId"/>: its subject
	/// matches, and its expiry lies in the future
	/// </summary>
	/// <remarks>
	/// A token that does not carry <c>exp</c> of its own falls back on <paramref name="expiresAtWithoutExpClaim"/> -
	/// see <see cref="TryGetUnexpiredAccessToken(string, out string)"/>
	/// </remarks>
	private bool IsUnexpiredTokenOf(string jwt, string expectedUserId, DateTime? expiresAtWithoutExpClaim)
	{
		if (string.IsNullOrEmpty(jwt))
		{
			return false;
		}

		var claims = _claims.Peek(jwt);
		if (!claims.IsReadable || claims.Subject is not { } subject || !string.Equals(subject, expectedUserId, StringComparison.Ordinal))
		{
			return false;
		}

		DateTime expiresAt;
		if (claims.HasExpiry)
		{
			// exps beyond the range of DateTimeOffset would throw in the conversion below
			if (claims.Expiry is { } expiryText
				&& long.TryParse(expiryText, NumberStyles.None, CultureInfo.InvariantCulture,
					out var expirySeconds)
				&& expirySeconds <= DateTimeOffset.MaxValue.ToUnixTimeSeconds())
			{
				expiresAt = DateTimeOffset.FromUnixTimeSeconds(expirySeconds).UtcDateTime;
			}
			else
			{
				return false;
			}
		}
		else if (expiresAtWithoutExpClaim is { } fallback)
		{
			expiresAt = fallback;
		}
		else
		{
			return false;
		}

		// Strictly greater: a token whose expiry equals the current time is already refused.
		return expiresAt > TokenClock.GetUtcNow().UtcDateTime;
	}

	/// <summary>
	/// Claims of the access token, cached per distinct token; refreshing mints a new token and so a fresh lookup
	/// </summary>
	private AccessTokenClaims CurrentClaims
	{
		get
		{
			// readThisToken is true only on the read that parsed this token, so a parse error is
			// logged once per token rather than on every property read.
			var claims = _claims.Get(Jwt, out var readThisToken);

			if (readThisToken && claims.ParseError is { } parseException)
			{
				_logger.LogError(parseException, "Failed to parse JWT");
			}

			return claims;
		}
	}

	public Dictionary<string, object>? GetUserMetadataFromJwt()
	{
		if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
		{
			return null;
		}

		var metadata = CurrentClaims.UserMetadata;
		// Callers get their own dictionary, so adding or removing keys does not change the cached
		// claims.
		return metadata is null ? null : new Dictionary<string, object>(metadata);
	}

	/// <summary>
	/// The signed-in user's app metadata (role and subscription status) from the access token
	/// </summary>
	public BelrirelAppMetadata? GetAppMetadata()
	{
		if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
		{
			return null;
		}

		return CurrentClaims.AppMetadata;
	}

	public virtual string? GetUserId()
		=> SupabaseClient.Auth.CurrentUser?.Id;

	public string? GetUsername()
	{
		if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
		{
			return null;
		}

		try
		{
			var metadata = GetUserMetadataFromJwt();
			// A username key holding null returns null and does not fall back to the client
			// session.
			if (metadata is not null && metadata.TryGetValue("username", out var username))
			{
				return username?.ToString();
			}

			// Fallback to client session
			return SupabaseClient.Auth.CurrentUser!.UserMetadata!["username"] as string;
		}
		catch (Exception caughtEx)
		{
			_logger.LogError(caughtEx, "Failed to extract username from JWT");
		}

		return null;
	}

	public string? GetEmail() => SupabaseClient.Auth.CurrentUser?.Email;

	public string? GetAvatarPath()
	{
		if (!IsLoggedIn || string.IsNullOrEmpty(Jwt))
		{
			return null;
		}

		try
		{
			var metadata = GetUserMetadataFromJwt();
			if (metadata is not null && metadata.TryGetValue("avatar", out var avatar))
			{
				return avatar?.ToString();
			}

			// Fallback to client session
			if (SupabaseClient.Auth.CurrentUser?.UserMetadata is not null &&
				SupabaseClient.Auth.CurrentUser.UserMetadata.TryGetValue("avatar", out var fallbackAvatar))
			{
				return fallbackAvatar as string;
			}
		}
		catch (Exception caughtEx)
		{
			_logger.LogError(caughtEx, "Failed to extract avatar from JWT");
		}

		return null;
	}

	/// <remarks>
	/// Virtual so reads with derived state, which answer without a token of their own, can stand in for them
	/// </remarks>
	public virtual SubscriptionStatus GetSubscriptionStatus()
		=> ParseMemberName(GetAppMetadata()?.SubscriptionStatus, SubscriptionStatus.Free);

	/// <summary>
	/// Whether the signed-in user's subscription grants access to the app
	/// </summary>
	public bool HasValidSubscription()
		=> BelrirelAppMetadata.GrantsAccess(GetSubscriptionStatus());

	/// <remarks>
	/// Virtual so reads with derived state, which answer without a token of their own, can stand in for them
	/// </remarks>
	public virtual SubscriptionSource GetSubscriptionSource()
		=> ParseMemberName(GetAppMetadata()?.SubscriptionSource, SubscriptionSource.None);

	/// <summary>
	/// The signed-in user's plan, resolved against their subscription
	/// </summary>
	/// <remarks>
	/// Virtual so reads without a token of their own can report a plan they resolved elsewhere
	/// </remarks>
	public virtual string GetPlanKey()
		=> BelrirelAppMetadata.EffectivePlanKey(GetSubscriptionStatus(), GetAppMetadata()?.Plan);

	/// <summary>
	/// The signed-in user's plan, subscription status and subscription source
	/// </summary>
	public SessionEntitlement GetEntitlement()
		=> new(GetPlanKey(), GetSubscriptionStatus(), GetSubscriptionSource());

	private static TEnum ParseMemberName<TEnum>(string? value, TEnum fallback) where TEnum : struct, Enum
	{
		// Member names begin with a letter, which rules out numbers and signs that
		// TryParse would otherwise accept
		if (string.IsNullOrEmpty(value) || !char.IsLetter(value[0]))
		{
			return fallback;
		}

		// Enum.IsDefined refuses values that are not a single declared member, such as
		// comma-joined names that TryParse combines. This TryParse overload also matches case.
		if (!Enum.TryParse<TEnum>(value, out var parsed) || !Enum.IsDefined(parsed))
		{
			return fallback;
		}

		return parsed;
	}

	public async Task<bool> SetUsername(string newUsername, CancellationToken cancellationToken = default)
	{
		if (!IsLoggedIn)
		{
			return false;
		}

		try
		{
			var request = new UpdateUsernameRequest { NewUsername = newUsername };

			using var httpRequest = ApiHttpRequestBuilder.BuildWithJsonContent(
				"v2/account/username",
				HttpMethod.Put,
				request,
				BelrirelApiJsonContext.Default.UpdateUsernameRequest,
				retry: ApiRetry.None);

			var httpClient = _httpClientFactory.CreateAuthenticatedClient();
			var result = await httpClient.RequestJsonAsync(
				httpRequest,
				BelrirelApiJsonContext.Default.UpdateUsernameResponse,
				cancellationToken).ConfigureAwait(false);

			if (result.IsError)
			{
				_logger.LogError(result.Error.Exception, "Failed to update username: {Error}", result.Error.Details);
				return false;
			}

			// Refresh the token so the new JWT contains updated claims
			// WORKAROUND since RefreshToken() calls .ToAbsolutePath() (which calls .StartsWith()) internally, but CurrentSession can be still null:
			//    https://github.com/supabase-community/supabase-csharp/blob/8aa0f09525b5fcb8d26f379a880ef5e7e43eae2f/gotrue/Helpers/RequestHelper.cs#L133
			if (SupabaseClient.Auth.CurrentSession is null)
			{
				return false;
			}
			// A null result returns false even though the server already accepted the new
			// username; only the claims in the current token stay stale.
			if (await SupabaseClient.Auth.RefreshSession().ConfigureAwait(false) is null)
			{
				return false;
			}
			_logger.LogInformation("Token refreshed successfully after username update");

			return true;
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to update username");
			return false;
		}
	}

	public async Task<bool> SetAvatar(string avatarUrl, CancellationToken cancellationToken = default)
	{
		if (!IsLoggedIn)
		{
			return false;
		}

		try
		{
			var request = new UpdateAvatarRequest { AvatarUrl = avatarUrl };

			using var httpRequest = ApiHttpRequestBuilder.BuildWithJsonContent(
				"v2/account/avatar",
				HttpMethod.Put,
				request,
				BelrirelApiJsonContext.Default.UpdateAvatarRequest,
				retry: ApiRetry.None);

			var httpClient = _httpClientFactory.CreateAuthenticatedClient();
			var result = await httpClient.RequestJsonAsync(
				httpRequest,
				BelrirelApiJsonContext.Default.UpdateAvatarResponse,
				cancellationToken).ConfigureAwait(false);

			if (result.IsError)
			{
				_logger.LogError(result.Error.Exception, "Failed to update avatar: {Error}", result.Error.Details);
				return false;
			}

			// Refresh the token so the new JWT contains updated claims
			// WORKAROUND: RefreshToken() can crash when CurrentSession is null (Supabase library bug)
			if (SupabaseClient.Auth.CurrentSession is null)
			{
				return false;
			}
			// A null result returns false even though the server already accepted the new avatar;
			// only the claims in the current token stay stale.
			if (await SupabaseClient.Auth.RefreshSession().ConfigureAwait(false) is null)
			{
				return false;
			}
			_logger.LogInformation("Token refreshed successfully after avatar update");

			return true;
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to update avatar");
			return false;
		}
	}

	/// <summary>
	/// Matching is ordinal and case-sensitive; missing metadata or roles gives false.
	/// </summary>
	public bool HasRole(string roleName)
		=> GetAppMetadata()?.Roles?.Contains(roleName, StringComparer.Ordinal) == true;

	public bool HasOrganizationMemberRole() => HasRole("org_member");

	/// <summary>
	/// Refreshes the token and returns the error if access token cannot be refreshed
	/// </summary>
	public async Task<Result<ApiError>> RefreshToken()
	{
		// SessionSupersededException is caught before the catch-all clause,
		// which would otherwise report it as a failed refresh
		try
		{
			if (SupabaseClient.Auth.CurrentSession is null)
			{
				return new ApiError(ApiErrorKind.Authentication, "No active session to refresh");
			}

			RefreshAttempts += 1;
			if (await SupabaseClient.Auth.RefreshSession().ConfigureAwait(false) is null)
			{
				return new ApiError(ApiErrorKind.Authentication, "Failed to refresh token");
			}

			// A successful refresh, automatic or not, ends any cooldown left by an earlier
			// failure.
			_nextAutomaticRefreshAttemptUtc = DateTime.MinValue;
			_logger.LogInformation("Token refreshed successfully");

			return Result<ApiError>.Success();
		}
		catch (SessionSupersededException superseded)
		{
			// Expected when several callers share the one client and race to refresh the same refresh token: the first refresh holds the session, and a
			// late refresh answer is dropped rather than installed in a session that has moved on. Whatever token that session has leads on from there.
			_logger.LogInformation("Discarded a token refresh: the session changed while it was out");

			return new ApiError(ApiErrorKind.Authentication, "The session changed while it was being refreshed", Exception: superseded);
		}
		catch (GotrueException gte)
		{
			switch (gte.Reason)
			{
				// Either an invalid or expired refresh token, or any 400 answer whatever its
				// reason, means retrying cannot succeed, so the user is signed out at once.
				case FailureHint.Reason.InvalidRefreshToken or FailureHint.Reason.ExpiredRefreshToken:
				case var _ when gte.StatusCode is 400: // equivalent to BadRequest
					// Server explicitly returned 400+: {"error":"invalid_grant","error_description":"Invalid refresh token"}
					await ForceLogout("Could not refresh token: expired or invalid refresh token", gte).ConfigureAwait(false);
					return new ApiError(ApiErrorKind.Authentication, "Token refresh failed. Please log in again.", Exception: gte);
			}

			_logger.LogError(gte, "Could not refresh token due to Supabase error");

			// Being offline never signs the user out; the && stops the expiry check from running
			// at all for that reason.
			var forcedLogout = gte.Reason is not FailureHint.Reason.Offline
			                   && await ForceLogoutIfRefreshIsHopeless().ConfigureAwait(false);
			if (forcedLogout)
			{
				return new ApiError(ApiErrorKind.Authentication,
					"Your session has expired. Please log in again.", Exception: gte);
			}
			return new ApiError(ApiErrorKind.Unspecified, "Could not refresh token due to server error", Exception: gte);
		}
		catch (TimeoutRejectedException tre)
		{
			_logger.LogError(tre, "Token refresh timed out");

			if (await ForceLogoutIfRefreshIsHopeless().ConfigureAwait(false))
			{
				return new ApiError(ApiErrorKind.Authentication,
					"Your session has expired. Please log in again.", Exception: tre);
			}
			return new ApiError(ApiErrorKind.Unspecified, "Token refresh timed out", Exception: tre);
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to refresh token");
			return new ApiError(ApiErrorKind.Unspecified, "Failed to refresh token", Exception: e);
		}
	}

	/// <summary>
	/// Returns true only when it has signed the user out.
	/// </summary>
	private async Task<bool> ForceLogoutIfRefreshIsHopeless()
	{
		// A failed refresh signs the user out only once the access token has also run out; until
		// then the current token still works.
		if (!IsAccessTokenExpired())
		{
			return false;
		}

		await ForceLogout("Signing user out: access token is expired and the refresh attempt failed").ConfigureAwait(false);
		return true;
	}

	/// <summary>
	/// Always posts SessionExpiredMessage, even when Logout throws; that failure is only logged.
	/// </summary>
	private async Task ForceLogout(string reason, Exception? exception = null)
	{
		try
		{
			const string logoutErrorMessage = "Forced user logout for {Reason}";
			_logger.LogError(exception, logoutErrorMessage, reason);

			await Logout().ConfigureAwait(false);
		}
		catch (Exception logoutException)
		{
			_logger.LogWarning(logoutException, "Logout failed during forced sign-out; continuing");
		}

		// Recipients update the UI, so the message is sent on the UI thread
		Dispatcher.UIThread.Post(() =>
		{
			WeakReferenceMessenger.Default.Send(new SessionExpiredMessage());
		});
	}

	private bool IsAccessTokenExpired()
	{
		var session = SupabaseClient.Auth.CurrentSession;
		// No session counts as expired.
		return session is null
		       || session.CreatedAt.AddSeconds(session.ExpiresIn) <= DateTime.UtcNow;
	}

	/// <summary>
	/// Makes sure the session's access token is still within its lifetime, refreshing once it enters the last fifth of its lifetime
	/// </summary>
	/// <remarks>
	/// At most one refresh is under way per user manager at a time: concurrent calls wait on it
	/// after a refresh that fails, automatic refresh stays quiet for <see cref="FailedRefreshCooldown"/>
	/// </remarks>
	public virtual async ValueTask<bool> EnsureUnexpiredSessionAsync(CancellationToken cancellationToken = default)
	{
		if (SupabaseClient.Auth.CurrentSession is null)
		{
			return false;
		}

		if (!IsInRefreshWindow())
		{
			return true;
		}

		// Read outside the lock; a caller that misses a cooldown just set still only waits on the
		// shared refresh.
		if (DateTime.UtcNow < _nextAutomaticRefreshAttemptUtc)
		{
			// A failed refresh is already in the books: fall back on how the token itself
			// reads rather than sending every caller into another refresh.
			return !IsAccessTokenExpired();
		}

		Task<bool> refresh;
		lock (_automaticRefreshLock)
		{
			// A new refresh starts only when there is none yet or the last one has finished;
			// otherwise every caller awaits the same task, so one token is never refreshed twice
			// at once.
			if (_automaticRefresh is not { IsCompleted: false })
			{
				// Concurrent callers share the one refresh under way
				_automaticRefresh = Task.Run(RunAutomaticRefreshAsync);
			}
			refresh = _automaticRefresh;
		}

		return await refresh.ConfigureAwait(false);
	}

	/// <remarks>
	/// After a failed attempt the current token is used as it is while it has lifetime left
	/// </remarks>
	private async Task<bool> RunAutomaticRefreshAsync()
	{
		// May have moved on while the caller waited its own turn
		if (SupabaseClient.Auth.CurrentSession is null)
		{
			return false;
		}
		if (!IsInRefreshWindow())
		{
			return true;
		}

		var refreshed = await RefreshToken().ConfigureAwait(false);
		if (refreshed.IsSuccess)
		{
			return true;
		}

		// Only failures on the automatic path start the cooldown; a direct call to RefreshToken
		// that fails leaves it as it is.
		_nextAutomaticRefreshAttemptUtc = DateTime.UtcNow + FailedRefreshCooldown;
		// A failed refresh still reports success while the current token has lifetime left.
		return !IsAccessTokenExpired();
	}

	private bool IsInRefreshWindow()
	{
		var session = SupabaseClient.Auth.CurrentSession;
		if (session is null)
		{
			return false;
		}

		// The refresh window opens once four fifths of the token's lifetime have passed
		var refreshWindowSeconds = (long)Math.Floor(session.ExpiresIn * 8d / 10d);
		// The difference is the moment the window opens minus now, so it turns negative once the
		// window is open. For ExpiresIn 3600 the window opens 2880 s after CreatedAt; at 2900 s
		// the difference is -20 and a refresh is due.
		var secondsSinceRefreshWindow = Convert.ToInt64((session.CreatedAt.AddSeconds(refreshWindowSeconds) - DateTime.UtcNow).TotalSeconds);

		return secondsSinceRefreshWindow < 0;
	}

	private void UpdateSessionTelemetry()
	{
		// Recomputed on each sign-in and sign-out, so internal diagnostics follow the current
		// user's roles.
		BelrirelLog.InternalDiagnosticsEnabled = GlobalValues.IsInDev || HasOrganizationMemberRole();

		// After sign-out Id and Email are null and the subscription fields fall back to their None
		// values.
		SentrySdk.ConfigureScope(scope =>
		{
			scope.User = new SentryUser
			{
				Id = SupabaseClient.Auth.CurrentSession?.User?.Id,
				Email = SupabaseClient.Auth.CurrentSession?.User?.Email,
				Other = new Dictionary<string, string>
				{
					["subscription_source"] = GetSubscriptionSource().ToString(),
					["subscription_status"] = GetSubscriptionStatus().ToString(),
					["plan"] = GetPlanKey(),
					["anonymous"] = IsAnonymous.ToString(),
				},
			};
		});
	}
}
