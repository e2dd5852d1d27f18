/*
 * Categories of sign-in failure, from bad credentials to timeouts.
 */
namespace Belrirel.Core.SignIn.Errors;

public enum SignInErrorKind
{
    InvalidCredentials,
    ServerError,
    NetworkError,
    InvalidSession,
    OAuthFlowFailed,
    NativeSignInFailed,
    TokenExchangeFailed,
    Timeout,
    Unknown
}
