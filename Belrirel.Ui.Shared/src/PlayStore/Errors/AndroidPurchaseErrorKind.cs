/*
 * Lists the ways an Android store purchase can fail, from billing connection faults and user
 * cancellation to validation, network and parsing errors. Members have no explicit values, so
 * inserting one renumbers every member after it.
 */
namespace Belrirel.Ui.Shared.PlayStore.Errors;

public enum AndroidPurchaseErrorKind
{
    BillingUnavailable,

    ServiceDisconnected,

    ServiceUnavailable,

    UserCancelled,

    ItemAlreadyOwned,

    ItemUnavailable,

    PurchaseFailed,

    ProductNotFound,

    NoPurchaseFound,

    InvalidPurchase,

    PurchaseValidationFailed,

    PurchasePending,

    NetworkError,

    ServerError,

    DeveloperError,

    JsonParsingFailed,

    Unknown,

    /// <summary>
    /// The purchase is linked to another account.
    /// </summary>
    PurchaseNotOwned,
    OfferUnavailable
}
