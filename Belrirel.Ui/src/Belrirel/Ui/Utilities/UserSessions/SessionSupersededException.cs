namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Thrown when another operation replaces the local session while a refresh is
/// in progress. The caller should repeat its lookup and retry with the new session.
/// </summary>
public sealed class SessionSupersededException : Exception
{
  /// <summary>
  /// The message is fixed, so callers recognise this case by its type.
  /// </summary>
  public SessionSupersededException(Exception? innerException = null)
      : base("The session changed while it was being refreshed.", innerException)
  {
  }
}
