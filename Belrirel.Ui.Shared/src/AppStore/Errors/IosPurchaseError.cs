/*
 * Defines the failure kinds for an App Store purchase and an error record that carries one of
 * them. Four static factories build errors with a fixed Message. Any other kind is built through
 * the public constructor.
 */
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Unknown is followed by three more kinds, so AwaitingApproval is the last value, not Unknown.
/// </summary>
public enum IosPurchaseErrorKind
{
    PaymentsNotAvailable,
    UserCancelled,
    TransactionFailed,
    ProductNotFound,
    PromotionalOfferUnavailable,
    NoReceiptFound,
    InvalidReceipt,
    ReceiptValidationFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    /// <summary>
    /// Six kinds follow Unknown, so VerificationPending is the last value. Members are numbered
    /// implicitly from zero in declaration order, so inserting a member shifts every later value.
    /// </summary>
    Unknown,
    PurchaseAcceptedPendingVerification,
    PurchaseInProgress,
    AwaitingApproval,
    ProductWaitingTransactionPendingError,
    ProductPurchaseFailedPromotionalOfferInvalid,
    VerificationPending
}

public record IosPurchaseError : Error<IosPurchaseErrorKind>
{
    public IosPurchaseError(IosPurchaseErrorKind kind)
        : base(kind)
    {   
    }

    /// <summary>
    /// Each factory sets only Kind and a fixed Message, and none of them takes an exception.
    /// </summary>
    public static IosPurchaseError PaymentsNotAvailable()
        => new(IosPurchaseErrorKind.PaymentsNotAvailable) { Message = "Payments are not available on this device" };

    public static IosPurchaseError PurchaseAcceptedPendingVerification()
        => new(IosPurchaseErrorKind.PurchaseAcceptedPendingVerification) { Message = "The purchase was accepted and is waiting for verification" };

    public static IosPurchaseError PurchaseInProgress()
        => new(IosPurchaseErrorKind.PurchaseInProgress) { Message = "A purchase is already in progress" };

    public static IosPurchaseError AwaitingApproval()
        => new(IosPurchaseErrorKind.AwaitingApproval) { Message = "The purchase is waiting for approval" };
}
