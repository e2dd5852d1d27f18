/*
 * Describes a failed check of iOS intro offer eligibility as a kind, a technical message, and
 * optionally an HTTP status and the causing exception. Instances are immutable and are normally
 * built through the static factories, each of which fixes the kind and a default message.
 * GetUserMessage maps the kind to short display text and never shows the technical Message.
 */
using System.Net;

namespace Belrirel.Core.Payments.Errors;

public class IosIntroOfferCheckError
{
    public IosIntroOfferCheckErrorKind Kind { get; }
    public string Message { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public IosIntroOfferCheckError(
        IosIntroOfferCheckErrorKind kind,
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
    public static IosIntroOfferCheckError ReceiptNotFound() =>
        new(IosIntroOfferCheckErrorKind.ReceiptNotFound, "No receipt data available on this device");

    public static IosIntroOfferCheckError InvalidReceipt() =>
        new(IosIntroOfferCheckErrorKind.InvalidReceipt, "Receipt validation failed");

    public static IosIntroOfferCheckError AppleVerificationFailed(string reason) =>
        new(IosIntroOfferCheckErrorKind.AppleVerificationFailed, $"Apple verification failed: {reason}");

    /// <summary>
    /// Uses the exception's own message when one is passed and a generic text when it is null; the
    /// exception is kept as InnerException.
    /// </summary>
    public static IosIntroOfferCheckError NetworkError(Exception? exception = null) =>
        new(IosIntroOfferCheckErrorKind.NetworkError, exception?.Message ?? "Network error occurred", innerException: exception);

    /// <summary>
    /// Details, when given, replace the default text, which embeds the enum name of the status,
    /// e.g. HttpStatusCode.BadGateway gives "Server returned BadGateway"; the status is stored in
    /// HttpStatus either way.
    /// </summary>
    public static IosIntroOfferCheckError ServerError(HttpStatusCode statusCode, string? details = null) =>
        new(IosIntroOfferCheckErrorKind.ServerError,
            details ?? $"Server returned {statusCode}",
            statusCode);

    public static IosIntroOfferCheckError JsonParsingFailed(Exception? exception = null) =>
        new(IosIntroOfferCheckErrorKind.JsonParsingFailed,
            "Failed to parse server response",
            innerException: exception);

    public static IosIntroOfferCheckError Unknown(string message, Exception? exception = null) =>
        new(IosIntroOfferCheckErrorKind.Unknown, message, innerException: exception);

    /// <summary>
    /// Unknown and any value outside the enum reach the discard arm and show the same text as
    /// ReceiptNotFound.
    /// </summary>
    public string GetUserMessage() => Kind switch
    {
        IosIntroOfferCheckErrorKind.ReceiptNotFound => "Could not check trial eligibility",
        IosIntroOfferCheckErrorKind.InvalidReceipt => "Could not verify purchase history",
        IosIntroOfferCheckErrorKind.AppleVerificationFailed => "Could not verify with App Store",
        IosIntroOfferCheckErrorKind.NetworkError => "Connection error. Please check your network",
        IosIntroOfferCheckErrorKind.ServerError => "Server error. Please try again later",
        IosIntroOfferCheckErrorKind.JsonParsingFailed => "Invalid response received",
        _ => "Could not check trial eligibility"
    };
}

public enum IosIntroOfferCheckErrorKind
{
    ReceiptNotFound,
    InvalidReceipt,
    AppleVerificationFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    Unknown
}
