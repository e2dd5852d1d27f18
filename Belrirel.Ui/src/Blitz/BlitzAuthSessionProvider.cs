/*
 * Answers an auth request with the signed-in, non-anonymous user's access token, user id and
 * username, or returns a short failure code string. Calls run one at a time through a single-slot
 * semaphore. A separate lock counts calls in flight, so that disposing the semaphore waits until
 * the last pending call has finished. The origin, login state and session are checked, and the
 * state is checked again after each await.
 */
namespace Belrirel.Ui.Features.Blitz;

using global::Belrirel.Results;
using global::Belrirel.Ui.Utilities.UserSessions;

public sealed class BlitzAuthSessionProvider : IDisposable
{
    private UserSessionManager _sessionManager;
    private readonly SemaphoreSlim _gate = new(1, 1);
    private readonly Lock _lifetimeLock = new();
    /// <summary>
    /// Counts calls that got past the disposed check; whichever side brings it to zero after
    /// disposal disposes the gate.
    /// </summary>
    private int _pendingRequests;
    private bool _disposed;

    public BlitzAuthSessionProvider( UserSessionManager sessionManager ) => _sessionManager = sessionManager;

    public async Task<Result<BlitzAuthResponse, string>> GetResponseAsync( BlitzAuthRequest request, CancellationToken token )
    {
        lock ( _lifetimeLock )
        {
            ObjectDisposedException.ThrowIf( _disposed, this );
            _pendingRequests++;
        }

        var hasLock = false;
        try
        {
            await _gate.WaitAsync( token );
            hasLock = true;
            // Dispose may have run while this call waited for the gate.
            if ( Volatile.Read( ref _disposed ) )
                return "unavailable";
            if ( !BlitzAuthBridge.MatchesApiOrigin( request.ApiOrigin, Belrirel.Ui.Shared.UserConfiguration.UserConfig.Settings.Server.BaseUri ) )
                return "environment-mismatch";
            if ( !_sessionManager.IsLoggedIn )
                return "signed-out";

            var expectedUserId = _sessionManager.GetUserId();
            if ( !await _sessionManager.EnsureUnexpiredSessionAsync( token ) )
                return "unavailable";
            // The session refresh awaited, so disposal or the configured server may have changed
            // meanwhile; both are checked again.
            token.ThrowIfCancellationRequested();
            if ( Volatile.Read( ref _disposed ) )
                return "unavailable";
            if ( !BlitzAuthBridge.MatchesApiOrigin( request.ApiOrigin, Belrirel.Ui.Shared.UserConfiguration.UserConfig.Settings.Server.BaseUri ) )
                return "environment-mismatch";

            var current = _sessionManager.SupabaseClient.Auth.CurrentSession;
            // `IsAnonymous != false` also rejects a null user, and the id must still equal the one
            // read before the refresh.
            if ( current is null || current.User?.IsAnonymous != false || current.User.Id != expectedUserId || string.IsNullOrEmpty( expectedUserId ) || string.IsNullOrEmpty( current.AccessToken ) )
                return "signed-out";

            var accessToken = current.AccessToken;
            var username = _sessionManager.GetUsername();
            // Re-reads the session so a sign-in swap during GetUsername yields "signed-out", not
            // mixed identity fields.
            var latest = _sessionManager.SupabaseClient.Auth.CurrentSession;
            if ( !ReferenceEquals( current, latest ) || ( current.User?.IsAnonymous ?? true ) || current.User.Id != expectedUserId || current.AccessToken != accessToken )
                return "signed-out";

            return new BlitzAuthResponse
            {
                RequestId = request.RequestId,
                Status = "authenticated",
                AccessToken = accessToken,
                UserId = expectedUserId,
                Username = username,
            };
        }
        catch ( Exception ex ) when ( ex is not OperationCanceledException )
        {
            // Cancellation propagates to the caller; any other exception becomes "unavailable".
            return "unavailable";
        }
        finally
        {
            // Canceled WaitAsync leaves hasLock false, so the gate is not released without being
            // held.
            if ( hasLock )
                _gate.Release();
            lock ( _lifetimeLock )
            {
                _pendingRequests--;
                if ( _disposed && _pendingRequests == 0 )
                    _gate.Dispose();
            }
        }
    }

    public void Dispose()
    {
        lock ( _lifetimeLock )
        {
            if ( _disposed )
                return;
            _disposed = true;
            // With calls still pending, the last one's finally block disposes the gate instead.
            if ( _pendingRequests == 0 )
                _gate.Dispose();
        }
    }
}
