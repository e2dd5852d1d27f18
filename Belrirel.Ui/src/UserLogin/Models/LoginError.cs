/*
 * Describes a failed sign-in as an immutable value: a kind, an internal message, an optional
 * exception and optional server-supplied display text. Static factories fix the kind for each
 * case, and some of them supply a default message.
 */
namespace Belrirel.Ui.Features.UserLogin.Models;

public class LoginError
{
    public LoginErrorKind Kind { get; }

    public string Message { get; }

    public Exception? Exception { get; }

    /// <summary>
    /// User-safe message to show on the sign-in screen when the server flagged the cause
    /// as one; null means fall back to <see cref="Kind"/>'s default copy.
    /// </summary>
    public string? ServerDisplayMessage { get; }

    /// <summary>
    /// Assigns the arguments as given, with no checks. All properties are get-only, so an instance
    /// cannot change after it is built.
    /// </summary>
    public LoginError(
        LoginErrorKind kind,
        string message,
        Exception? exception = null,
        string? serverDisplayMessage = null)
    {
        Kind = kind;
        Message = message;
        Exception = exception;
        ServerDisplayMessage = serverDisplayMessage;
    }

    /// <summary>
    /// Only this, ServerError and NoSubscriptionThroughSolvovan accept a server display message;
    /// every other factory leaves it null.
    /// </summary>
    public static LoginError InvalidCredentials(string message = "Invalid credentials", string? serverDisplayMessage = null)
        => new(LoginErrorKind.InvalidCredentials, message, serverDisplayMessage: serverDisplayMessage);

    /// <summary>
    /// The only factory that takes both an exception and a server display message.
    /// </summary>
    public static LoginError ServerError(string message, Exception? exception = null, string? serverDisplayMessage = null)
        => new(LoginErrorKind.ServerError, message, exception, serverDisplayMessage);

    /// <summary>
    /// NetworkError, OAuthFlowFailed, NativeSignInFailed and TokenExchangeFailed share one shape: a
    /// required message and an optional exception, with no display message.
    /// </summary>
    public static LoginError NetworkError(string message, Exception? exception = null)
        => new(LoginErrorKind.NetworkError, message, exception);

    /// <summary>
    /// InvalidSession, Timeout and UserCancelled take no exception and each has a default message,
    /// so they can be called with no arguments.
    /// </summary>
    public static LoginError InvalidSession(string message = "Invalid session")
        => new(LoginErrorKind.InvalidSession, message);

    public static LoginError OAuthFlowFailed(string message, Exception? exception = null)
        => new(LoginErrorKind.OAuthFlowFailed, message, exception);

    public static LoginError NativeSignInFailed(string message, Exception? exception = null)
        => new(LoginErrorKind.NativeSignInFailed, message, exception);

    public static LoginError TokenExchangeFailed(string message, Exception? exception = null)
        => new(LoginErrorKind.TokenExchangeFailed, message, exception);

    public static LoginError Timeout(string message = "Sign in timed out")
        => new(LoginErrorKind.Timeout, message);

    public static LoginError UserCancelled(string message = "Sign in cancelled")
        => new(LoginErrorKind.UserCancelled, message);

    public static LoginError NoSubscriptionThroughSolvovan(string message = "No subscription found through Solvovan", string? serverDisplayMessage = null)
        => new(LoginErrorKind.NoSubscriptionThroughSolvovan, message, serverDisplayMessage: serverDisplayMessage);


    /// <summary>
    /// Unlike the defaulted factories, Unknown requires a message, and the exception stays
    /// optional.
    /// </summary>
    public static LoginError Unknown(string message, Exception? exception = null)
        => new(LoginErrorKind.Unknown, message, exception);
}
