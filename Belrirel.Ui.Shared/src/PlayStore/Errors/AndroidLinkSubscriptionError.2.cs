using System;
using System.Net;
using Belrirel.Api.Contracts.PlayStore;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// Represents errors that can occur during subscription linking operations
/// </summary>
public class AndroidLinkSubscriptionError
{
    /// <summary>
    /// The specific kind of error that occurred
    /// </summary>
    public AndroidLinkSubscriptionErrorKind Kind { get; }
    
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
    /// Only ServerError, directly or through FromHttpStatus, sets HttpStatus. NetworkError,
    /// SerializationFailed, Cancelled and Unknown can carry an inner exception.
    /// AcknowledgementFailed keeps the billing code only inside its message text.
    /// </summary>
    public AndroidLinkSubscriptionError(
        AndroidLinkSubscriptionErrorKind kind, 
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
    /// Creates an error for when no purchase is found
    /// </summary>
    public static AndroidLinkSubscriptionError NoPurchaseFound() =>
        new(AndroidLinkSubscriptionErrorKind.NoPurchaseFound, "No purchase data available");

    /// <summary>
    /// Creates an error for unauthorized access
    /// </summary>
    public static AndroidLinkSubscriptionError Unauthorized() =>
        new(AndroidLinkSubscriptionErrorKind.Unauthorized, "User is not authorized to link subscription");

    /// <summary>
    /// Creates an error for subscription required
    /// </summary>
    public static AndroidLinkSubscriptionError SubscriptionRequired() =>
        new(AndroidLinkSubscriptionErrorKind.SubscriptionRequired, "Subscription required");

    /// <summary>
    /// Creates an error for forbidden access
    /// </summary>
    public static AndroidLinkSubscriptionError Forbidden() =>
        new(AndroidLinkSubscriptionErrorKind.Forbidden, "Server resource is forbidden");

    /// <summary>
    /// Creates an error for rate limiting
    /// </summary>
    public static AndroidLinkSubscriptionError RateLimited() =>
        new(AndroidLinkSubscriptionErrorKind.RateLimited, "Rate limit exceeded");

    /// <summary>
    /// Creates an error for network issues
    /// </summary>
    public static AndroidLinkSubscriptionError NetworkError(Exception exception = null) =>
        new(AndroidLinkSubscriptionErrorKind.NetworkError, 
            exception?.Message ?? "Network error occurred",
            innerException: exception);

    /// <summary>
    /// Creates an error for server errors
    /// </summary>
    public static AndroidLinkSubscriptionError ServerError(HttpStatusCode statusCode, string details = null) =>
        new(AndroidLinkSubscriptionErrorKind.ServerError, 
            details ?? $"Server returned {statusCode}",
            httpStatus: statusCode);

    /// <summary>
    /// Creates an error for serialization issues
    /// </summary>
    public static AndroidLinkSubscriptionError SerializationFailed(Exception exception = null) =>
        new(AndroidLinkSubscriptionErrorKind.SerializationFailed, 
            "Failed to serialize/deserialize data",
            innerException: exception);

    /// <summary>
    /// Creates an error for cancelled operations
    /// </summary>
    public static AndroidLinkSubscriptionError Cancelled(Exception exception = null) =>
        new(AndroidLinkSubscriptionErrorKind.Cancelled, 
            "Operation was cancelled",
            innerException: exception);

    /// <summary>
    /// Creates an error for acknowledgement failure
    /// </summary>
    public static AndroidLinkSubscriptionError AcknowledgementFailed(GooglePlayBillingResponseCode responseCode, string debugMessage = null) =>
        new(AndroidLinkSubscriptionErrorKind.AcknowledgementFailed, 
            debugMessage ?? $"Purchase acknowledgement failed with code {responseCode}");

    /// <summary>
    /// Creates an unknown error
    /// </summary>
    public static AndroidLinkSubscriptionError Unknown(string message, Exception exception = null) =>
        new(AndroidLinkSubscriptionErrorKind.Unknown, 
            message,
            innerException: exception);

    /// <summary>
    /// Creates an error from an HTTP status code
    /// </summary>
    public static AndroidLinkSubscriptionError FromHttpStatus(HttpStatusCode statusCode)
    {
        // 401, 402, 403 and 429 get their own kinds, so callers can act on them without reading
        // the status code. These kinds leave HttpStatus null. 404 and every other code, including
        // success codes, become ServerError with the status kept. For example, 500 gives the
        // message "Server returned InternalServerError", because the enum name is formatted, not
        // the number.
        return statusCode switch
        {
            HttpStatusCode.Unauthorized => Unauthorized(),
            HttpStatusCode.PaymentRequired => SubscriptionRequired(),
            HttpStatusCode.Forbidden => Forbidden(),
            HttpStatusCode.TooManyRequests => RateLimited(),
            HttpStatusCode.NotFound => ServerError(statusCode, "Server resource not found"),
            _ => ServerError(statusCode)
        };
    }

    /// <summary>
    /// Gets a user-friendly error message
    /// </summary>
    public string GetUserMessage()
    {
        // Unlike the intro offer error, the fallback shows Message itself. Unknown therefore shows
        // whatever text its caller passed in, and any kind added later without a case here does
        // the same. AcknowledgementFailed never shows its debug message, only fixed text.
        return this.Kind switch
        {
            AndroidLinkSubscriptionErrorKind.NoPurchaseFound => "Could not find purchase to link",
            AndroidLinkSubscriptionErrorKind.Unauthorized => "Please log in to link your subscription",
            AndroidLinkSubscriptionErrorKind.SubscriptionRequired => "Active subscription required",
            AndroidLinkSubscriptionErrorKind.Forbidden => "Access denied",
            AndroidLinkSubscriptionErrorKind.NetworkError => "Connection error. Please check your network",
            AndroidLinkSubscriptionErrorKind.ServerError => "Server error. Please try again later",
            AndroidLinkSubscriptionErrorKind.RateLimited => "Too many requests. Please wait and try again",
            AndroidLinkSubscriptionErrorKind.SerializationFailed => "Data processing error",
            AndroidLinkSubscriptionErrorKind.AcknowledgementFailed => "Purchase acknowledgement failed. Please try again",
            AndroidLinkSubscriptionErrorKind.Cancelled => "Operation cancelled",
            _ => this.Message
        };
    }
}
