namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Failures when checking intro offer eligibility; a result of false means not eligible, not an
/// error.
/// </summary>
public enum IosIntroOfferCheckErrorKind
{
    /// <summary>
    /// No local receipt found - unable to determine intro offer eligibility.
    /// </summary>
    ReceiptNotFound,

    /// <summary>
    /// Invalid receipt data that cannot be validated.
    /// </summary>
    InvalidReceipt,

    /// <summary>
    /// Apple receipt validation failed.
    /// </summary>
    AppleVerificationFailed,

    /// <summary>
    /// Network error occurred while validating receipt.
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
