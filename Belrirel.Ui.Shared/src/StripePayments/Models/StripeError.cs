namespace Belrirel.Ui.Shared.StripePayments.Models;

/// <summary>
/// Represents an error from Stripe payment operations
/// </summary>
public class StripeError
{
    public string Message { get; }
    public StripePaymentErrorKind Kind { get; }
    /// <summary>
    /// Null when the failure came from a status or response rather than a thrown exception.
    /// </summary>
    public Exception? Exception { get; }
    /// <summary>
    /// The kebab code of a recognized subscription error (a 409); null when the server named none.
    /// </summary>
    public string? Code { get; }
    /// <summary>
    /// User-safe message the server sent with the failure; null when it sent none.
    /// </summary>
    public string? DisplayMessage { get; }

    /// <summary>
    /// Every field is set once here and exposed through getters only, so an error cannot change
    /// after it is built; callers should branch on Kind rather than on Message text.
    /// </summary>
    public StripeError(StripePaymentErrorKind kind, string message, Exception? exception = null,
        string? code = null, string? displayMessage = null)
    {
        Kind = kind;
        Message = message;
        Exception = exception;
        Code = code;
        DisplayMessage = displayMessage;
    }

    /// <summary>
    /// Creates an error for when user cancels checkout
    /// </summary>
    public static StripeError Cancelled(string message = "Checkout was cancelled", Exception? exception = null)
    {
        // The three factories differ only in Kind and their default message, and each passes an
        // optional exception through unchanged as the cause.
        return new StripeError(StripePaymentErrorKind.Cancelled, message, exception);
    }

    /// <summary>
    /// Creates an error for server-side failures (HTTP 5xx, invalid response, etc.)
    /// </summary>
    public static StripeError ServerError(string message = "Server error", Exception? exception = null)
    {
        return new StripeError(StripePaymentErrorKind.ServerError, message, exception);
    }

    /// <summary>
    /// Creates a server-side failure that also carries the server's error code and display message
    /// </summary>
    public static StripeError ServerError(string message, Exception? exception, string? code, string? displayMessage)
    {
        return new StripeError(StripePaymentErrorKind.ServerError, message, exception, code, displayMessage);
    }

    /// <summary>
    /// Creates an error for client-side/system issues (network errors, timeouts, etc.)
    /// </summary>
    public static StripeError SystemError(string message = "System error", Exception? exception = null)
    {
        return new StripeError(StripePaymentErrorKind.SystemError, message, exception);
    }
}
