using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.AppStore.Models;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Service for handling iOS in-app purchases.
/// </summary>
public interface IIosPaymentService
{
    /// <summary>
    /// Queries the App Store for product information.
    /// </summary>
    /// <param name="productIdStrings">Product identifiers to fetch.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Collection of product details.</returns>
    Task<ICollection<Product>> GetProductList(ICollection<string> productIdStrings, CancellationToken token);

    /// <summary>
    /// Initiates a purchase for the specified product.
    /// </summary>
    /// <param name="productId">Product identifier to purchase.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Success or IosPurchaseError with details about the failure.</returns>
    Task<Result<IosPurchaseError>> Purchase(string productId, CancellationToken token);

    /// <summary>
    /// Restores previous purchases from the App Store.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>IosReceiptValidationResponse on success or IosRestorePurchaseError with details about the failure.</returns>
    Task<Result<IosReceiptValidationResponse, IosRestorePurchaseError>> RestorePurchase(CancellationToken token);

    /// <summary>
    /// Links an App Store subscription to the user's account.
    /// </summary>
    /// <param name="authToken">The authentication token for the API request.</param>
    /// <param name="token">Cancellation token.</param>
    /// <returns>Success or IosLinkSubscriptionError with details about the failure.</returns>
    Task<Result<IosLinkSubscriptionError>> LinkSubscription(string authToken, CancellationToken token);

    /// <summary>
    /// Checks if the current Apple ID is eligible for introductory offers.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>True if eligible for intro offers, false if not eligible, or IosIntroOfferCheckError on failure.</returns>
    Task<Result<bool, IosIntroOfferCheckError>> CheckIntroOfferEligibility(CancellationToken token);
}
