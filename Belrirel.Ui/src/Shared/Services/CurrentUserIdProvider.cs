using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Provides the DI-registered <see cref="ICurrentUserIdProvider"/> backed by the live user session.
/// </summary>
/// <remarks>
/// Kept deliberately thin: it forwards to <see cref="UserSessionManager.GetUserId"/> and holds no cached value. The point of routing per-user data access through this indirection is
/// that switching profiles becomes a targeted data-reload concern rather than an app restart, not that the lookup itself needs caching here.
/// </remarks>
public sealed class CurrentUserIdProvider : ICurrentUserIdProvider
{
    private readonly UserSessionManager _userSessionManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentUserIdProvider"/> class.
    /// </summary>
    /// <param name="userSessionManager">The active user session manager.</param>
    public CurrentUserIdProvider(UserSessionManager userSessionManager)
    {
        // Whatever GetUserId returns, including when nobody is signed in, is passed through
        // unchanged. This class adds no checks of its own.
        _userSessionManager = userSessionManager;
    }

    /// <inheritdoc />
    public string UserId => _userSessionManager.GetUserId();
}
