/*
 * An immutable error for a Google Play purchase. It holds a kind to branch on, a message shown to
 * the user as is, and an optional HTTP status and exception from a failed call. The static
 * factories build common kinds with fixed messages and never attach a status.
 */
using System.Net;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>Typed failure of a Google Play purchase.</summary>
public class AndroidPurchaseError
{
    public AndroidPurchaseErrorKind Kind { get; }
    public string Message { get; }
    public HttpStatusCode? HttpStatus { get; }
    public Exception? InnerException { get; }

    public AndroidPurchaseError(
        AndroidPurchaseErrorKind kind,
        string message,
        HttpStatusCode? httpStatus = null,
        Exception? innerException = null)
    {
        Kind = kind;
        Message = message;
        HttpStatus = httpStatus;
        InnerException = innerException;
    }

    /// <summary>
    /// Returns Message unchanged, so the text the user sees is whatever the creator of the error
    /// passed in.
    /// </summary>
    public string GetUserMessage() => Message;

    /// <summary>Verification failed after the store took the purchase, for a reason other than a refusal (no answer or a server fault).</summary>
    public bool IsTransientVerificationFailure => Kind == AndroidPurchaseErrorKind.PurchaseValidationFailed
        && (HttpStatus is null || (int)HttpStatus >= 500);

    /// <summary>
    /// None of these factories makes a PurchaseValidationFailed, so IsTransientVerificationFailure
    /// is always false for them. By contrast, that kind with status 503 or with no status is
    /// transient, and with 404 it is not.
    /// </summary>
    public static AndroidPurchaseError UserCancelled()
        => new(AndroidPurchaseErrorKind.UserCancelled, "The purchase was cancelled");

    public static AndroidPurchaseError InvalidPurchase()
        => new(AndroidPurchaseErrorKind.InvalidPurchase, "Purchase validation failed");

    public static AndroidPurchaseError PurchasePending()
        => new(AndroidPurchaseErrorKind.PurchasePending, "The purchase is pending");

    public static AndroidPurchaseError PurchaseNotOwned()
        => new(AndroidPurchaseErrorKind.PurchaseNotOwned, "The purchase belongs to another account");
}
