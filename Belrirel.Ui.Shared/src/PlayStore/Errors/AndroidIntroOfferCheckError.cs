/*
 * Carries a typed failure from the Android intro-offer eligibility check: a kind, a
 * developer-facing message, an optional HTTP status and an optional inner exception. Static
 * factories fix the kind and build the message for each case, while GetUserMessage maps only the
 * kind to the text shown to the user, independent of Message.
 */
using System;
using System.Net;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>Typed failure from the Android intro-offer eligibility call back to the backend.</summary>
public class AndroidIntroOfferCheckError
{
    public AndroidIntroOfferCheckErrorKind Kind { get; }
    public string Message { get; }
    /// <summary>
    /// Only the constructor's caller or ServerError sets this; every other factory leaves it null.
    /// </summary>
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public AndroidIntroOfferCheckError(
        AndroidIntroOfferCheckErrorKind kind,
        string message,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    public static AndroidIntroOfferCheckError PurchaseNotFound()
        => new(AndroidIntroOfferCheckErrorKind.PurchaseNotFound, "No purchase data available on this device");

    public static AndroidIntroOfferCheckError InvalidPurchase()
        => new(AndroidIntroOfferCheckErrorKind.InvalidPurchase, "Purchase validation failed");

    public static AndroidIntroOfferCheckError GoogleVerificationFailed(string reason)
        => new(AndroidIntroOfferCheckErrorKind.GoogleVerificationFailed, $"Google verification failed: {reason}");

    /// <summary>
    /// Uses the exception's own message when one is given, else fixed text, so a null exception
    /// yields "Network error occurred".
    /// </summary>
    public static AndroidIntroOfferCheckError NetworkError(Exception? exception = null)
        => new(AndroidIntroOfferCheckErrorKind.NetworkError, exception?.Message ?? "Network error occurred", innerException: exception);

    /// <summary>
    /// Details win over the status. With no details and a 503, the message reads "Server returned
    /// ServiceUnavailable", because the enum formats by name.
    /// </summary>
    public static AndroidIntroOfferCheckError ServerError(HttpStatusCode statusCode, string? details = null)
        => new(AndroidIntroOfferCheckErrorKind.ServerError, details ?? $"Server returned {statusCode}", statusCode);

    /// <summary>
    /// The message stays fixed even when an exception is passed; the exception survives only as
    /// InnerException.
    /// </summary>
    public static AndroidIntroOfferCheckError JsonParsingFailed(Exception? exception = null)
        => new(AndroidIntroOfferCheckErrorKind.JsonParsingFailed, "Failed to parse server response", innerException: exception);

    public static AndroidIntroOfferCheckError Unknown(string message, Exception? exception = null)
        => new(AndroidIntroOfferCheckErrorKind.Unknown, message, innerException: exception);

    /// <summary>
    /// Unknown and any unlisted kind fall to the default arm, which shares PurchaseNotFound's text.
    /// </summary>
    public string GetUserMessage() => Kind switch
    {
        AndroidIntroOfferCheckErrorKind.PurchaseNotFound => "Could not check trial eligibility",
        AndroidIntroOfferCheckErrorKind.InvalidPurchase => "Could not verify purchase history",
        AndroidIntroOfferCheckErrorKind.GoogleVerificationFailed => "Could not verify with Google Play",
        AndroidIntroOfferCheckErrorKind.NetworkError => "Connection error. Please check your network",
        AndroidIntroOfferCheckErrorKind.ServerError => "Server error. Please try again later",
        AndroidIntroOfferCheckErrorKind.JsonParsingFailed => "Invalid response received",
        _ => "Could not check trial eligibility"
    };
}
