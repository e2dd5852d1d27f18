namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Error kinds that can occur when linking an App Store subscription to an account.
/// </summary>
public enum IosLinkSubscriptionErrorKind
{
    /// <summary>
    /// No App Store receipt found locally.
    /// </summary>
    NoReceiptFound,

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
    /// An unknown or unexpected error occurred.
    /// </summary>
    Unknown
}
