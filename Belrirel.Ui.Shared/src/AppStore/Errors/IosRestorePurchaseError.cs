/*
 * Defines the failure kinds for restoring App Store purchases and the error record that carries
 * one. There are no factories, so callers pass a kind to the constructor and set any Message
 * themselves.
 */
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore.Errors;

public enum IosRestorePurchaseErrorKind
{
    PaymentsNotAvailable,
    NoPurchasesFound,
    NoReceiptFound,
    InvalidReceipt,
    ExpiredSubscription,
    RestoreFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    Unknown,
    NoReceipt,
    NoActiveSubscription,
    AlreadyLinked
}

/// <summary>
/// Error side of the Result returned by IIosPaymentService.RestorePurchase.
/// </summary>
public record IosRestorePurchaseError : Error<IosRestorePurchaseErrorKind>
{
    public IosRestorePurchaseError(IosRestorePurchaseErrorKind kind) : base(kind)
    {
    }
}
