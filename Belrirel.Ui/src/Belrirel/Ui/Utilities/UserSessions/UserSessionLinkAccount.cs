/*
 * Exposes the session manager's user id and access token to App Store purchase recovery.
 * Credentials come back only when the session is unexpired, the user is logged in with a non-empty
 * id, and a token bound to that id exists; otherwise the result is null.
 */
using Belrirel.Ui.Shared.AppStore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Adapts <see cref="UserSessionManager"/> to the
/// account boundary required by App Store Purchase Intent recovery.
/// </summary>
public sealed class UserSessionLinkAccount : IIosLinkAccount
{
  private readonly UserSessionManager _sessions;
  private readonly ILogger _logger;

  public UserSessionLinkAccount(UserSessionManager sessions, ILogger logger)
  {
    _sessions = sessions;
    _logger = logger;
  }

  public string? CurrentUserId => _sessions.GetUserId();

  public async Task<IosLinkCredentials?> GetCredentialsAsync(
      CancellationToken token)
  {
    // Expiry is checked first, so a false result returns null before the user id or token is read.
    if (!await _sessions.EnsureUnexpiredSessionAsync(token)
        .ConfigureAwait(false))
    {
      return null;
    }

    if (!_sessions.IsLoggedIn ||
        _sessions.GetUserId() is not { Length: > 0 } userId)
    {
      return null;
    }

    return
        _sessions.TryGetAccountBoundAccessToken(
            userId,
            out var accessToken)
            ? new IosLinkCredentials(userId, accessToken)
            : null;
  }

  public void RefreshSessionInBackground()
  {
    // The task is discarded, so RefreshAsync logs every failure itself instead of throwing it to a
    // caller.
    _ = RefreshAsync();
  }

  private async Task RefreshAsync()
  {
    try
    {
      var result = await _sessions.RefreshToken()
          .ConfigureAwait(false);
      if (result.IsError)
      {
        _logger.LogWarning(
            "Refreshing the session after a recovered App Store link failed: {Error}",
            result.Error);
      }
    }
    catch (Exception exception)
    {
      _logger.LogWarning(
          exception,
          "Refreshing the session after a recovered App Store link failed");
    }
  }
}
