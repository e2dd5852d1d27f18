namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// Failures when checking Google Play intro offer eligibility; a result of false means not
/// eligible, not an error.
/// </summary>
public enum AndroidIntroOfferCheckErrorKind
{
    /// <summary>
    /// No local purchase found - unable to determine intro offer eligibility.
    /// </summary>
    PurchaseNotFound,

    /// <summary>
    /// Invalid purchase data that cannot be validated.
    /// </summary>
    InvalidPurchase,

    /// <summary>
    /// Google receipt validation failed.
    /// </summary>
    GoogleVerificationFailed,

    /// <summary>
    /// Network error occurred while validating purchase.
    /// </summary>
    NetworkError,

    /// <summary>
    /// Server error occurred while processing validation request.
    /// </summary>
    ServerError,

    /// <summary>
    /// Failed to parse JSON response from server.
    /// </summary>
    JsonParsingFailed,

    /// <summary>
    /// An unknown or unexpected error occurred.
    /// </summary>
    Unknown
}
