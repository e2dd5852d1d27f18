/*
 * Describes a failed restore of iOS purchases as a kind, a technical message, and optionally an
 * expiry date, an HTTP status and the causing exception. Instances are built through the static
 * factories. Unlike the other iOS error types, GetUserMessage prefers Message and uses the
 * per-kind text only when Message is blank.
 */
using System.Net;

namespace Belrirel.Core.Payments.Errors;

public class IosRestorePurchaseError
{
    public IosRestorePurchaseErrorKind Kind { get; }
    public string Message { get; }
    public DateTime? ExpiresAt { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public IosRestorePurchaseError(
        IosRestorePurchaseErrorKind kind,
        string message,
        DateTime? expiresAt = null,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        ExpiresAt = expiresAt;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    // Factory methods for common error scenarios
    public static IosRestorePurchaseError PaymentsNotAvailable() =>
        new(IosRestorePurchaseErrorKind.PaymentsNotAvailable,
            "Purchases are not enabled on this device");

    public static IosRestorePurchaseError NoPurchasesFound() =>
        new(IosRestorePurchaseErrorKind.NoPurchasesFound,
            "No purchases found to restore");

    public static IosRestorePurchaseError NoReceiptFound() =>
        new(IosRestorePurchaseErrorKind.NoReceiptFound,
            "No receipt data available");

    public static IosRestorePurchaseError InvalidReceipt() =>
        new(IosRestorePurchaseErrorKind.InvalidReceipt,
            "Receipt is invalid or could not be verified");

    /// <summary>
    /// With a date, the message shows it in yyyy-MM-dd form with the time dropped, and the full
    /// value is also kept in ExpiresAt; without one, a generic text is used.
    /// </summary>
    public static IosRestorePurchaseError ExpiredSubscription(DateTime? expiresAt = null) =>
        new(IosRestorePurchaseErrorKind.ExpiredSubscription,
            expiresAt.HasValue
                ? $"Subscription expired on {expiresAt:yyyy-MM-dd}"
                : "Subscription has expired",
            expiresAt);

    public static IosRestorePurchaseError RestoreFailed(string reason, Exception? exception = null) =>
        new(IosRestorePurchaseErrorKind.RestoreFailed,
            reason,
            innerException: exception);

    /// <summary>
    /// Takes the exception's message when one is given and a generic text otherwise; the exception
    /// is kept as InnerException.
    /// </summary>
    public static IosRestorePurchaseError NetworkError(Exception? exception = null) =>
        new(IosRestorePurchaseErrorKind.NetworkError,
            exception?.Message ?? "Network error occurred",
            innerException: exception);

    /// <summary>
    /// The named httpStatus argument is required here because the constructor's third parameter is
    /// expiresAt.
    /// </summary>
    public static IosRestorePurchaseError ServerError(HttpStatusCode statusCode, string? details = null) =>
        new(IosRestorePurchaseErrorKind.ServerError,
            details ?? $"Server returned {statusCode}",
            httpStatus: statusCode);

    public static IosRestorePurchaseError JsonParsingFailed(Exception? exception = null) =>
        new(IosRestorePurchaseErrorKind.JsonParsingFailed,
            "Failed to parse server response",
            innerException: exception);

    /// <summary>
    /// Message wins whenever it has non-whitespace text. The per-kind table is reached mainly when
    /// a caller supplies blank text, e.g. RestoreFailed("") gives "Failed to restore purchases".
    /// Unknown with a blank Message yields an empty string.
    /// </summary>
    public string GetUserMessage() =>
        !string.IsNullOrWhiteSpace(Message)
            ? Message
            : Kind switch
            {
                IosRestorePurchaseErrorKind.PaymentsNotAvailable => "Purchases are not enabled on this device",
                IosRestorePurchaseErrorKind.NoPurchasesFound => "No purchases found to restore",
                IosRestorePurchaseErrorKind.NoReceiptFound => "Could not find purchase receipt",
                IosRestorePurchaseErrorKind.InvalidReceipt => "Could not verify your purchase",
                IosRestorePurchaseErrorKind.ExpiredSubscription => "Your subscription has expired",
                IosRestorePurchaseErrorKind.RestoreFailed => "Failed to restore purchases",
                IosRestorePurchaseErrorKind.NetworkError => "Connection error. Please check your network",
                IosRestorePurchaseErrorKind.ServerError => "Server error. Please try again later",
                IosRestorePurchaseErrorKind.JsonParsingFailed => "Invalid response received",
                _ => ""
            };
}

public enum IosRestorePurchaseErrorKind
{
    PaymentsNotAvailable,
    NoPurchasesFound,
    NoReceiptFound,
    InvalidReceipt,
    ExpiredSubscription,
    RestoreFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    Unknown
}
