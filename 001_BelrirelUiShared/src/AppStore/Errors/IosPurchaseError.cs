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
    Unknown,
    PurchaseAcceptedPendingVerification,
    PurchaseInProgress,
    AwaitingApproval
}

public record IosPurchaseError : Error<IosPurchaseErrorKind>
{
    public IosPurchaseError(IosPurchaseErrorKind kind)
        : base(kind)
    {   
    }
}
