/*
 * An immutable error for restoring Google Play purchases, shaped like the purchase error: a kind,
 * a user-facing message, and an optional HTTP status and exception. It has no factories and no
 * transient check, so every instance is built through the constructor.
 */
using System.Net;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>Typed failure of restoring Google Play purchases.</summary>
public class AndroidRestorePurchaseError
{
    public AndroidRestorePurchaseErrorKind Kind { get; }
    public string Message { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public AndroidRestorePurchaseError(
        AndroidRestorePurchaseErrorKind kind,
        string message,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    public string GetUserMessage() => Message;
}
