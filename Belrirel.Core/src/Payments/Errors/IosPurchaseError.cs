/*
 * Describes a failed iOS in-app purchase as a kind, a technical message, and optionally an HTTP
 * status and the causing exception. Factories cover device, StoreKit, receipt, network and server
 * failures. FromStoreKitError turns a raw StoreKit code into a kind, and GetUserMessage gives
 * display text separate from Message.
 */
using System.Net;

namespace Belrirel.Core.Payments.Errors;

public class IosPurchaseError
{
    public IosPurchaseErrorKind Kind { get; }
    public string Message { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public IosPurchaseError(
        IosPurchaseErrorKind kind,
        string message,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    // Factory methods for common error scenarios
    public static IosPurchaseError PaymentsNotAvailable() =>
        new(IosPurchaseErrorKind.PaymentsNotAvailable,
            "Purchases are not enabled on this device");

    public static IosPurchaseError UserCancelled() =>
        new(IosPurchaseErrorKind.UserCancelled,
            "Purchase was cancelled");

    public static IosPurchaseError TransactionFailed(string reason) =>
        new(IosPurchaseErrorKind.TransactionFailed, reason);

    /// <summary>
    /// The id is quoted in the technical message, e.g. ProductNotFound("pro") gives "Product 'pro'
    /// not found".
    /// </summary>
    public static IosPurchaseError ProductNotFound(string productId) =>
        new(IosPurchaseErrorKind.ProductNotFound,
            $"Product '{productId}' not found");

    public static IosPurchaseError NoReceiptFound() =>
        new(IosPurchaseErrorKind.NoReceiptFound,
            "No receipt data available");

    public static IosPurchaseError InvalidReceipt() =>
        new(IosPurchaseErrorKind.InvalidReceipt,
            "Receipt validation failed");

    public static IosPurchaseError NetworkError(Exception? exception = null) =>
        new(IosPurchaseErrorKind.NetworkError,
            exception?.Message ?? "Network error occurred",
            innerException: exception);

    public static IosPurchaseError ServerError(HttpStatusCode statusCode, string? details = null) =>
        new(IosPurchaseErrorKind.ServerError,
            details ?? $"Server returned {statusCode}",
            statusCode);

    public static IosPurchaseError JsonParsingFailed(Exception? exception = null) =>
        new(IosPurchaseErrorKind.JsonParsingFailed,
            "Failed to parse server response",
            innerException: exception);

    // Factory methods for StoreKit errors
    public static IosPurchaseError FromStoreKitError(string errorDescription, int? errorCode = null)
    {
        // StoreKit error codes
        if (errorCode == 2) // SKErrorPaymentCancelled
            return UserCancelled();

        // Code 5 keeps StoreKit's own description as the message rather than the formatted
        // ProductNotFound text, because this method has no product id to insert.
        if (errorCode == 5) // SKErrorStoreProductNotAvailable
            return new(IosPurchaseErrorKind.ProductNotFound, errorDescription);

        // Any other code, or a null code, becomes TransactionFailed with the StoreKit description
        // as its message; e.g. errorCode 0 lands here, while code 2 has already returned
        // UserCancelled.
        return TransactionFailed(errorDescription);
    }

    /// <summary>
    /// ReceiptValidationFailed and Unknown have no arm, so they fall through to the technical
    /// Message.
    /// </summary>
    public string GetUserMessage() => Kind switch
    {
        IosPurchaseErrorKind.PaymentsNotAvailable => "Purchases are not enabled on this device",
        IosPurchaseErrorKind.UserCancelled => "Purchase cancelled",
        IosPurchaseErrorKind.TransactionFailed => "Purchase failed. Please try again",
        IosPurchaseErrorKind.ProductNotFound => "Product not available",
        IosPurchaseErrorKind.NoReceiptFound => "Could not verify purchase",
        IosPurchaseErrorKind.InvalidReceipt => "Purchase verification failed",
        IosPurchaseErrorKind.NetworkError => "Connection error. Please check your network",
        IosPurchaseErrorKind.ServerError => "Server error. Please try again later",
        IosPurchaseErrorKind.JsonParsingFailed => "Invalid response received",
        _ => Message
    };
}

public enum IosPurchaseErrorKind
{
    PaymentsNotAvailable,
    UserCancelled,
    TransactionFailed,
    ProductNotFound,
    NoReceiptFound,
    InvalidReceipt,
    ReceiptValidationFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    Unknown
}
