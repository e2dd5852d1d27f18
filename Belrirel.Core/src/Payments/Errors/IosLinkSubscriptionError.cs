/*
 * Describes a failed attempt to link an iOS subscription as a kind, a technical message, and
 * optionally an HTTP status and the causing exception. Callers build it through the static
 * factories, or from a raw response status through FromHttpStatus, then show GetUserMessage to the
 * user while Message keeps the technical detail.
 */
using System.Net;

namespace Belrirel.Core.Payments.Errors;

public class IosLinkSubscriptionError
{
    public IosLinkSubscriptionErrorKind Kind { get; }
    public string Message { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public IosLinkSubscriptionError(
        IosLinkSubscriptionErrorKind kind,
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
    public static IosLinkSubscriptionError NoReceiptFound() =>
        new(IosLinkSubscriptionErrorKind.NoReceiptFound, "No receipt data available");

    public static IosLinkSubscriptionError Unauthorized() =>
        new(IosLinkSubscriptionErrorKind.Unauthorized, "User is not authorized to link subscription");

    public static IosLinkSubscriptionError SubscriptionRequired() =>
        new(IosLinkSubscriptionErrorKind.SubscriptionRequired, "Subscription required");

    public static IosLinkSubscriptionError Forbidden() =>
        new(IosLinkSubscriptionErrorKind.Forbidden, "Server resource is forbidden");

    public static IosLinkSubscriptionError RateLimited() =>
        new(IosLinkSubscriptionErrorKind.RateLimited, "Rate limit exceeded");

    /// <summary>
    /// Takes the exception's message when one is given and a generic text when it is null; the
    /// exception is kept as InnerException.
    /// </summary>
    public static IosLinkSubscriptionError NetworkError(Exception? exception = null) =>
        new(IosLinkSubscriptionErrorKind.NetworkError,
            exception?.Message ?? "Network error occurred",
            innerException: exception);

    /// <summary>
    /// Details replace the default text, which embeds the status name; the status is always
    /// recorded in HttpStatus.
    /// </summary>
    public static IosLinkSubscriptionError ServerError(HttpStatusCode statusCode, string? details = null) =>
        new(IosLinkSubscriptionErrorKind.ServerError,
            details ?? $"Server returned {statusCode}",
            statusCode);

    public static IosLinkSubscriptionError SerializationFailed(Exception? exception = null) =>
        new(IosLinkSubscriptionErrorKind.SerializationFailed,
            "Failed to serialize/deserialize data",
            innerException: exception);

    public static IosLinkSubscriptionError Cancelled(Exception? exception = null) =>
        new(IosLinkSubscriptionErrorKind.Cancelled,
            "Operation was cancelled",
            innerException: exception);

    public static IosLinkSubscriptionError Unknown(string message, Exception? exception = null) =>
        new(IosLinkSubscriptionErrorKind.Unknown, message, innerException: exception);

    /// <summary>
    /// Turns a response status into a kind. 401, 402, 403 and 429 go through parameterless
    /// factories, so HttpStatus stays null for them. 404 becomes ServerError with fixed details and
    /// the status kept. Any other code, e.g. 500, becomes ServerError with the message "Server
    /// returned InternalServerError".
    /// </summary>
    public static IosLinkSubscriptionError FromHttpStatus(HttpStatusCode statusCode) =>
        statusCode switch
        {
            HttpStatusCode.Unauthorized => Unauthorized(),
            HttpStatusCode.PaymentRequired => SubscriptionRequired(),
            HttpStatusCode.Forbidden => Forbidden(),
            HttpStatusCode.TooManyRequests => RateLimited(),
            HttpStatusCode.NotFound => ServerError(statusCode, "Server resource not found"),
            _ => ServerError(statusCode)
        };

    /// <summary>
    /// Maps each kind to fixed display text. Unknown and any value outside the enum fall through to
    /// the technical Message, so the text passed to Unknown is what the user sees.
    /// </summary>
    public string GetUserMessage() => Kind switch
    {
        IosLinkSubscriptionErrorKind.NoReceiptFound => "Could not find purchase receipt to link",
        IosLinkSubscriptionErrorKind.Unauthorized => "Please log in to link your subscription",
        IosLinkSubscriptionErrorKind.SubscriptionRequired => "Active subscription required",
        IosLinkSubscriptionErrorKind.Forbidden => "Access denied",
        IosLinkSubscriptionErrorKind.NetworkError => "Connection error. Please check your network",
        IosLinkSubscriptionErrorKind.ServerError => "Server error. Please try again later",
        IosLinkSubscriptionErrorKind.RateLimited => "Too many requests. Please wait and try again",
        IosLinkSubscriptionErrorKind.SerializationFailed => "Data processing error",
        IosLinkSubscriptionErrorKind.Cancelled => "Operation cancelled",
        _ => Message
    };
}

public enum IosLinkSubscriptionErrorKind
{
    NoReceiptFound,
    Unauthorized,
    SubscriptionRequired,
    Forbidden,
    NetworkError,
    ServerError,
    RateLimited,
    SerializationFailed,
    Cancelled,
    Unknown
}
