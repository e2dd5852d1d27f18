namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Failures of an App Store purchase, from the device and store through receipt checking to the
/// server response.
/// </summary>
public enum IosPurchaseErrorKind
{
    /// <summary>
    /// Payments are not available on this device.
    /// </summary>
    PaymentsNotAvailable,

    /// <summary>
    /// The purchase was cancelled by the user.
    /// </summary>
    UserCancelled,

    /// <summary>
    /// The purchase transaction failed.
    /// </summary>
    TransactionFailed,

    /// <summary>
    /// The product was not found.
    /// </summary>
    ProductNotFound,

    /// <summary>
    /// Failed to get App Store receipt.
    /// </summary>
    NoReceiptFound,

    /// <summary>
    /// Invalid receipt data that cannot be validated.
    /// </summary>
    InvalidReceipt,

    /// <summary>
    /// Receipt validation failed.
    /// </summary>
    ReceiptValidationFailed,

    /// <summary>
    /// Network error occurred while validating receipt.
    /// </summary>
    NetworkError,

    /// <summary>
    /// Server error occurred while processing purchase.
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
