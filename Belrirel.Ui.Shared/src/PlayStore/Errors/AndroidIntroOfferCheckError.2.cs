using System;
using System.Net;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// Represents errors that can occur during intro offer eligibility checking operations
/// </summary>
public class AndroidIntroOfferCheckError
{
    /// <summary>
    /// The specific kind of error that occurred
    /// </summary>
    public AndroidIntroOfferCheckErrorKind Kind { get; }
    
    /// <summary>
    /// Human-readable error message
    /// </summary>
    public string Message { get; }
    
    /// <summary>
    /// HTTP status code if applicable
    /// </summary>
    public HttpStatusCode? HttpStatus { get; }
    
    /// <summary>
    /// Inner exception if available
    /// </summary>
    public Exception InnerException { get; }

    /// <summary>
    /// Every factory below ends here; only ServerError sets HttpStatus, and only NetworkError,
    /// JsonParsingFailed and Unknown can set InnerException.
    /// </summary>
    public AndroidIntroOfferCheckError(
        AndroidIntroOfferCheckErrorKind kind, 
        string message, 
        HttpStatusCode? httpStatus = null,
        Exception innerException = null)
    {
        // The fields are only assigned here, so an error never changes after it is built.
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    /// <summary>
    /// Creates an error for when no purchase data is found
    /// </summary>
    public static AndroidIntroOfferCheckError PurchaseNotFound() =>
        new(AndroidIntroOfferCheckErrorKind.PurchaseNotFound, 
            "No purchase data available on this device");

    /// <summary>
    /// Creates an error for when purchase validation fails
    /// </summary>
    public static AndroidIntroOfferCheckError InvalidPurchase() =>
        new(AndroidIntroOfferCheckErrorKind.InvalidPurchase, 
            "Purchase validation failed");

    /// <summary>
    /// Creates an error for when Google verification fails
    /// </summary>
    public static AndroidIntroOfferCheckError GoogleVerificationFailed(string reason) =>
        new(AndroidIntroOfferCheckErrorKind.GoogleVerificationFailed, 
            $"Google verification failed: {reason}");

    /// <summary>
    /// Creates an error for network problems
    /// </summary>
    public static AndroidIntroOfferCheckError NetworkError(Exception exception = null) =>
        new(AndroidIntroOfferCheckErrorKind.NetworkError, 
            exception?.Message ?? "Network error occurred",
            innerException: exception);

    /// <summary>
    /// Creates an error for server errors
    /// </summary>
    public static AndroidIntroOfferCheckError ServerError(HttpStatusCode statusCode, string details = null) =>
        new(AndroidIntroOfferCheckErrorKind.ServerError, 
            details ?? $"Server returned {statusCode}",
            httpStatus: statusCode);

    /// <summary>
    /// Creates an error for JSON parsing failures
    /// </summary>
    public static AndroidIntroOfferCheckError JsonParsingFailed(Exception exception = null) =>
        new(AndroidIntroOfferCheckErrorKind.JsonParsingFailed, 
            "Failed to parse server response",
            innerException: exception);

    /// <summary>
    /// Creates an unknown error
    /// </summary>
    public static AndroidIntroOfferCheckError Unknown(string message, Exception exception = null) =>
        new(AndroidIntroOfferCheckErrorKind.Unknown, 
            message,
            innerException: exception);

    /// <summary>
    /// Gets a user-friendly error message
    /// </summary>
    public string GetUserMessage()
    {
        // Maps each kind to fixed text that never includes Message, so server details and
        // exception text stay out of the UI. Kinds not listed here, including Unknown, get the
        // same text as PurchaseNotFound.
        return this.Kind switch
        {
            AndroidIntroOfferCheckErrorKind.PurchaseNotFound => 
                "Could not check trial eligibility",
            AndroidIntroOfferCheckErrorKind.InvalidPurchase => 
                "Could not verify purchase history",
            AndroidIntroOfferCheckErrorKind.GoogleVerificationFailed => 
                "Could not verify with Google Play",
            AndroidIntroOfferCheckErrorKind.NetworkError => 
                "Connection error. Please check your network",
            AndroidIntroOfferCheckErrorKind.ServerError => 
                "Server error. Please try again later",
            AndroidIntroOfferCheckErrorKind.JsonParsingFailed => 
                "Invalid response received",
            _ => 
                "Could not check trial eligibility"
        };
    }
}
