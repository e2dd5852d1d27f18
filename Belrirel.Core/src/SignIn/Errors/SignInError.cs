/*
 * Represents a failed sign-in as a kind, a message and an optional exception, with one static
 * factory per kind so callers never pass the kind by hand. The factories for invalid credentials,
 * invalid session and timeout supply a default message and attach no exception. The other
 * factories require a message and accept an optional exception.
 */
using System;

namespace Belrirel.Core.SignIn.Errors
{
    public class SignInError
    {
        public SignInErrorKind Kind { get; }
        public string Message { get; }
        public Exception? Exception { get; }

        /// <summary>
        /// All properties are get-only, so an instance cannot change after construction.
        /// </summary>
        public SignInError(SignInErrorKind kind, string message, Exception? exception = null)
        {
            Kind = kind;
            Message = message;
            Exception = exception;
        }
        public static SignInError InvalidCredentials(string message = "Invalid credentials")
            => new(SignInErrorKind.InvalidCredentials, message);

        public static SignInError ServerError(string message, Exception? exception = null)
            => new(SignInErrorKind.ServerError, message, exception);

        public static SignInError NetworkError(string message, Exception? exception = null)
            => new(SignInErrorKind.NetworkError, message, exception);

        public static SignInError InvalidSession(string message = "Invalid session")
            => new(SignInErrorKind.InvalidSession, message);

        public static SignInError OAuthFlowFailed(string message, Exception? exception = null)
            => new(SignInErrorKind.OAuthFlowFailed, message, exception);

        public static SignInError NativeSignInFailed(string message, Exception? exception = null)
            => new(SignInErrorKind.NativeSignInFailed, message, exception);

        public static SignInError TokenExchangeFailed(string message, Exception? exception = null)
            => new(SignInErrorKind.TokenExchangeFailed, message, exception);

        public static SignInError Timeout(string message = "Sign in timed out")
            => new(SignInErrorKind.Timeout, message);

        public static SignInError Unknown(string message, Exception? exception = null)
            => new(SignInErrorKind.Unknown, message, exception);
    }
}
