namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Failures when restoring App Store purchases; no purchases and an expired subscription are
/// separate kinds from plain failures.
/// </summary>
public enum IosRestorePurchaseErrorKind
{
    /// <summary>
    /// Payments are not available on this device.
    /// </summary>
    PaymentsNotAvailable,

    /// <summary>
    /// No previous purchases found to restore.
    /// </summary>
    NoPurchasesFound,

    /// <summary>
    /// Failed to get App Store receipt.
    /// </summary>
    NoReceiptFound,

    /// <summary>
    /// Invalid receipt data that cannot be validated.
    /// </summary>
    InvalidReceipt,

    /// <summary>
    /// Subscription has expired.
    /// </summary>
    ExpiredSubscription,

    /// <summary>
    /// Restore operation failed.
    /// </summary>
    RestoreFailed,

    /// <summary>
    /// Network error occurred while validating receipt.
    /// </summary>
    NetworkError,

    /// <summary>
    /// Server error occurred while processing restore.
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
