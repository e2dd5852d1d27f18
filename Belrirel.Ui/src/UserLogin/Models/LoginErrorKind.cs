namespace Belrirel.Ui.Features.UserLogin.Models;
/// <summary>
/// The kind decides the dialog's response: UserCancelled stays silent, TokenExchangeFailed allows a
/// retry, and NoSubscriptionThroughSolvovan prompts sign-out and retry.
/// </summary>
public enum LoginErrorKind
{
    /// <summary>Top-level email or password is wrong.</summary>
    InvalidCredentials,

    /// <summary>5xx from the server.</summary>
    ServerError,

    /// <summary>Network unreachable / DNS failure / TLS error.</summary>
    NetworkError,

    /// <summary>The session cookie isn't accepted by V2.</summary>
    InvalidSession,

    /// <summary>OAuth flow could not be completed — browser failed to open, provider returned an error,
    /// or opened callback listener rejected the request.</summary>
    OAuthFlowFailed,

    /// <summary>Native platform sign-in (Google via the GoogleSignIn SDK, Apple via AuthenticationServices)
    /// failed before the tokens could be handed to Supabase — OAuth client misconfigured, SDK error.</summary>
    NativeSignInFailed,

    /// <summary>Supabase rejected the OAuth provider tokens — expired or mismatched nonce.
    /// User can retry the provider (opening a fresh browser).</summary>
    TokenExchangeFailed,

    /// <summary>Native OAuth handler didn't complete within the deadline; listener was shut down.</summary>
    Timeout,

    /// <summary>User dismissed the browser tab intentionally. Distinct from <see cref="Timeout"/> so
    /// the dialog can stay silent instead of "didn't complete in time".</summary>
    UserCancelled,

    /// <summary>
    /// Login succeeded but the V2 server returned 402 SubscriptionDoesNotAllowed, or the post-login
    /// email check failed. The user has an account, but it wasn't accepted by Belrirel
    /// because no active subscription was found under that email. UI prompts sign-out + retry.
    /// </summary>
    NoSubscriptionThroughSolvovan,

    /// <summary>
    /// Fallback for failures matching no kind above; give new specific cases their own member
    /// instead.
    /// </summary>
    Unknown
}
