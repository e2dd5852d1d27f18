/*
 * Describes why linking a Google Play purchase to an account failed: a kind, a technical message,
 * an optional HTTP status and an optional inner exception. Each factory builds one kind with a
 * fixed default message. FromHttpResponse classifies answers from the account-scoped link
 * endpoint. It handles 401 and 409 itself and passes every other status to FromHttpStatus, which
 * maps status codes to kinds. GetUserMessage then turns the kind into display text.
 */
using System.Net;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Ui.Shared.Clients;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// All properties are get-only and set once in the constructor, so an instance never changes after
/// it is built.
/// </summary>
public class AndroidLinkSubscriptionError
{
    public AndroidLinkSubscriptionErrorKind Kind { get; }
    public string Message { get; }
    /// <summary>
    /// Null unless a caller supplies it. Among the factories, only ServerError, OwnershipConflict
    /// and AccountGone set it, and FromHttpStatus adds it to any result that lacks it.
    /// </summary>
    public HttpStatusCode? HttpStatus { get; }
    /// <summary>
    /// Among the factories, only NetworkError, SerializationFailed, Cancelled and Unknown set this.
    /// </summary>
    public Exception? InnerException { get; }

    public AndroidLinkSubscriptionError(
        AndroidLinkSubscriptionErrorKind kind,
        string message,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    public static AndroidLinkSubscriptionError NoPurchaseFound()
        => new(AndroidLinkSubscriptionErrorKind.NoPurchaseFound, "No purchase data available");

    /// <summary>
    /// Unlike AccountGone, this kind comes out of FromHttpStatus for any 401, including a 401 that
    /// FromHttpResponse sees as rejected locally. Called directly, it has no HttpStatus.
    /// </summary>
    public static AndroidLinkSubscriptionError Unauthorized()
        => new(AndroidLinkSubscriptionErrorKind.Unauthorized, "User is not authorized to link subscription");

    public static AndroidLinkSubscriptionError SubscriptionRequired()
        => new(AndroidLinkSubscriptionErrorKind.SubscriptionRequired, "Subscription required");

    public static AndroidLinkSubscriptionError Forbidden()
        => new(AndroidLinkSubscriptionErrorKind.Forbidden, "Server resource is forbidden");

    public static AndroidLinkSubscriptionError RateLimited()
        => new(AndroidLinkSubscriptionErrorKind.RateLimited, "Rate limit exceeded");

    /// <summary>
    /// The exception's own message replaces the default text when an exception is given; with no
    /// exception the message is "Network error occurred".
    /// </summary>
    public static AndroidLinkSubscriptionError NetworkError(Exception? exception = null)
        => new(AndroidLinkSubscriptionErrorKind.NetworkError, exception?.Message ?? "Network error occurred", innerException: exception);

    /// <summary>
    /// Without details, the enum name is interpolated: ServerError(HttpStatusCode.BadGateway) gives
    /// the message "Server returned BadGateway" and HttpStatus 502.
    /// </summary>
    public static AndroidLinkSubscriptionError ServerError(HttpStatusCode statusCode, string? details = null)
        => new(AndroidLinkSubscriptionErrorKind.ServerError, details ?? $"Server returned {statusCode}", statusCode);

    /// <summary>
    /// The exception is kept only as InnerException; its message never replaces the fixed text.
    /// </summary>
    public static AndroidLinkSubscriptionError SerializationFailed(Exception? exception = null)
        => new(AndroidLinkSubscriptionErrorKind.SerializationFailed, "Failed to serialize/deserialize data", innerException: exception);

    public static AndroidLinkSubscriptionError Cancelled(Exception? exception = null)
        => new(AndroidLinkSubscriptionErrorKind.Cancelled, "Operation was cancelled", innerException: exception);

    /// <summary>
    /// The billing response code appears only inside the default message and is lost when
    /// debugMessage is given; HttpStatus stays null.
    /// </summary>
    public static AndroidLinkSubscriptionError AcknowledgementFailed(GooglePlayBillingResponseCode responseCode, string? debugMessage = null)
        => new(AndroidLinkSubscriptionErrorKind.AcknowledgementFailed,
            debugMessage ?? $"Purchase acknowledgement failed with code {responseCode}");

    /// <summary>
    /// Unknown has no arm in GetUserMessage, so this caller-supplied message is what that method
    /// returns for it.
    /// </summary>
    public static AndroidLinkSubscriptionError Unknown(string message, Exception? exception = null)
        => new(AndroidLinkSubscriptionErrorKind.Unknown, message, innerException: exception);

    /// <summary>The purchase is already linked to another account
    /// (the server answered 409).</summary>
    public static AndroidLinkSubscriptionError OwnershipConflict()
        => new(AndroidLinkSubscriptionErrorKind.OwnershipConflict,
            "The purchase belongs to another account",
            httpStatus: HttpStatusCode.Conflict);

    /// <summary>The signed-in account no longer exists on the server
    /// (the server answered 401).</summary>
    public static AndroidLinkSubscriptionError AccountGone()
        => new(AndroidLinkSubscriptionErrorKind.AccountGone,
            "The signed-in account no longer exists",
            httpStatus: HttpStatusCode.Unauthorized);

    /// <summary>Status-only classification. The account-scoped link endpoint
    /// goes through FromHttpResponse instead.</summary>
    public static AndroidLinkSubscriptionError FromHttpStatus(HttpStatusCode statusCode)
    {
        // Several arms produce errors with no status. For example, 429 yields RateLimited with
        // HttpStatus null. The 404 and fallback arms go through ServerError, which already stores
        // the status.
        var error = statusCode switch
        {
            HttpStatusCode.Unauthorized => Unauthorized(),
            HttpStatusCode.PaymentRequired => SubscriptionRequired(),
            HttpStatusCode.Forbidden => Forbidden(),
            HttpStatusCode.TooManyRequests => RateLimited(),
            HttpStatusCode.NotFound => ServerError(statusCode, "Server resource not found"),
            _ => ServerError(statusCode)
        };

        // Makes every result carry the status it came from. The 429 case is rebuilt with
        // HttpStatus 429, and a 404 is returned as is because ServerError already set it.
        return error.HttpStatus.HasValue ? error : new AndroidLinkSubscriptionError(
            error.Kind, error.Message, statusCode, error.InnerException);
    }

    /// <summary>
    /// Classification for the account-scoped link endpoint:
    ///
    /// - 401 not rejected locally: the account is gone.
    /// - 401 rejected locally: handled as a plain status.
    /// - 409 with an empty body: the purchase belongs to another account.
    /// - 409 with a body: a server error carrying the body's message.
    /// - anything else: handled as a plain status.
    /// </summary>
    public static AndroidLinkSubscriptionError FromHttpResponse(
        HttpStatusCode status, LinkResponseBody body, bool locallyRejected)
        => status switch
        {
            HttpStatusCode.Unauthorized when !locallyRejected => AccountGone(),
            HttpStatusCode.Conflict => body.IsEmpty
                ? OwnershipConflict()
                : ServerError(status, ErrorResponse.ExtractDisplayMessage(body.Content)),
            _ => FromHttpStatus(status)
        };

    /// <summary>
    /// Message holds technical text, while this returns fixed display text chosen by Kind. Unknown
    /// and any kind without an arm fall back to Message, so their text comes from whoever built the
    /// error.
    /// </summary>
    public string GetUserMessage()
    {
        return Kind switch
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
            AndroidLinkSubscriptionErrorKind.OwnershipConflict => "This purchase belongs to another Belrirel account. Sign in with the account you bought with; if that account was deleted, request a refund from Google Play.",
            AndroidLinkSubscriptionErrorKind.AccountGone => "The account you're signed in with no longer exists, so this purchase can't be linked to it. If you don't want it to keep renewing, cancel it in Google Play. For a charge you can't use, request a refund from Google Play.",
            _ => Message
        };
    }
}
