namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// Error kinds that can occur when linking a Google Play subscription to an account.
/// </summary>
public enum AndroidLinkSubscriptionErrorKind
{
    /// <summary>
    /// No Google Play subscription purchase found locally.
    /// </summary>
    NoPurchaseFound,

    /// <summary>
    /// The auth token is invalid or expired.
    /// </summary>
    Unauthorized,

    /// <summary>
    /// An active subscription is required to transfer.
    /// </summary>
    SubscriptionRequired,

    /// <summary>
    /// The subscription is already linked to another account.
    /// </summary>
    Forbidden,

    /// <summary>
    /// A network error occurred while communicating with the server.
    /// </summary>
    NetworkError,

    /// <summary>
    /// A server error occurred.
    /// </summary>
    ServerError,

    /// <summary>
    /// A rate limit was exceeded.
    /// </summary>
    RateLimited,

    /// <summary>
    /// Failed to serialize the request.
    /// </summary>
    SerializationFailed,

    /// <summary>
    /// The operation was cancelled.
    /// </summary>
    Cancelled,

    /// <summary>
    /// Failed to acknowledge the purchase with Google Play.
    /// </summary>
    AcknowledgementFailed,

    /// <summary>
    /// An unknown or unexpected error occurred.
    /// </summary>
    Unknown,

    /// <summary>
    /// The purchase is already linked to another account (HTTP 409).
    /// </summary>
    OwnershipConflict,

    /// <summary>
    /// The signed-in account no longer exists on the server (HTTP 401).
    /// </summary>
    AccountGone,
    NotFound,
    LinkedToOtherAccount,
    RegionMismatch,
    UnknownTier
}
