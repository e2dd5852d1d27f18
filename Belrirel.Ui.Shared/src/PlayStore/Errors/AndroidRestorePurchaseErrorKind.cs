/*
 * Failure kinds for restoring earlier Android purchases; this set is smaller than the one for
 * purchase errors.
 */
namespace Belrirel.Ui.Shared.PlayStore.Errors;

public enum AndroidRestorePurchaseErrorKind
{
    BillingUnavailable,

    ServiceDisconnected,

    NoPurchasesFound,

    InvalidPurchase,

    ExpiredSubscription,

    RestoreFailed,

    NetworkError,

    ServerError,

    JsonParsingFailed,

    Unknown
}
