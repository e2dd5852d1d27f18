namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Values match the Play Billing library's response codes, so they must not be renumbered. Zero is
/// success, and failures are both negative and positive, so test for Ok rather than the sign.
/// Members are declared out of numeric order, with -3 after 0, so declaration order differs from
/// value order.
/// </summary>
public enum GooglePlayBillingResponseCode
{
    /**
     * Request was successful.
     */
    Ok = 0,

    /**
     * The service currently isn't able to process requests due to system timeouts. Retrying your request later will help.
     */
    ServiceTimeout = -3,

    /**
     * The requested billing feature isn't supported by the client, such as alternative billing only in the Play Store, User Choice Billing, or external offer.
     * Check the billing feature's support before calling related methods.
     */
    FeatureNotSupported = -2,

    /**
     * Request can't be made because the service is disconnected. The service may be reconnected by re-establishing the connection with startConnection().
     */
    ServiceDisconnected = -1,

    /**
     * User pressed back or canceled the dialog.
     */
    UserCancelled = 1,

    /**
     * The service is currently unavailable. This may be due to network timeouts or server-side maintenance. Retrying your request later will help.
     */
    ServiceUnavailable = 2,

    /**
     * Some components may be outdated or some provided information - like the Package name - is invalid.
     * Make sure Google Play is updated to the latest version, and the correct package name is used.
     */
    BillingUnavailable = 3,

    /**
     * The requested item doesn't exist. This may be due to requesting an incorrect productId for a product or subscription.
     */
    ItemUnavailable = 4,

    /**
     * A developer error occurred. For example, Google Play Billing was not integrated correctly, or the app lacks required permissions. Verify the Google Play Billing
     * integration, and check the permissions declared in the library's AndroidManifest.xml file. For more details, see debug logs tagged with "BillingClient".
     */
    DeveloperError = 5,

    /**
     * An internal error occurred in Google Play Billing. The request may be retried.
     */
    Error = 6,

    /**
     * The requested product is already owned.
     */
    ItemAlreadyOwned = 7,

    /**
     * The requested product wasn't purchased.
     */
    ItemNotOwned = 8,
}
