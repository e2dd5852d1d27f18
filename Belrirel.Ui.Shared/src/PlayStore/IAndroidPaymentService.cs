using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Errors;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.PlayStore.Models;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// Service for handling Android in-app purchases.
/// </summary>
public interface IAndroidPaymentService
{
    /// <summary>
    /// Queries Google Play for subscription product information.
    /// </summary>
    /// <param name="productIdStrings">Product identifiers to fetch.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Collection of product details.</returns>
    Task<ICollection<Product>> GetProductList(ICollection<string> productIdStrings, CancellationToken token);

    /// <summary>
    /// Initiates a subscription purchase for the specified base plan.
    /// </summary>
    /// <param name="basePlanId">Base plan identifier to purchase.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Success or AndroidPurchaseError with details about the failure.</returns>
    Task<Result<AndroidPurchaseError>> Purchase(string basePlanId, CancellationToken token);

    /// <summary>
    /// Purchases one offer of a base plan (a sale or trial offer, or a replacement of the running
    /// subscription); progress reports a purchase left pending by the store.
    /// </summary>
    Task<Result<AndroidPurchaseError>> PurchaseOffer(AndroidPurchaseRequest request, CancellationToken token, IProgress<AndroidPurchaseError>? progress = null);

    /// <summary>
    /// Restores previous purchases from Google Play.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>AndroidPurchaseValidationResponse on success or AndroidRestorePurchaseError with details about the failure.</returns>
    Task<Result<AndroidPurchaseValidationResponse, AndroidRestorePurchaseError>> RestorePurchase(CancellationToken token);

    /// <summary>
    /// Links a Google Play subscription to the user's account.
    /// </summary>
    /// <param name="authToken">The authentication token for the API request.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Success or AndroidLinkSubscriptionError with details about the failure.</returns>
    Task<Result<AndroidLinkSubscriptionError>> LinkSubscription(string authToken, CancellationToken token);

    /// <summary>
    /// Checks if the current Google account is eligible for an introductory offer.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>True if eligible for intro offers, false if not eligible, or AndroidIntroOfferCheckError on failure.</returns>
    Task<Result<bool, AndroidIntroOfferCheckError>> CheckIntroOfferEligibility(CancellationToken token);
}
