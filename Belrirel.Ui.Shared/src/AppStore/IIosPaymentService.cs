using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore.Errors;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// App Store purchase operations. Failures come back as a Result carrying a typed error kind, so
/// check the Result before assuming success.
/// </summary>
public interface IIosPaymentService
{
    /// <summary>
    /// Takes the store product ids to look up and returns the matching product models.
    /// </summary>
    Task<ICollection<Models.Product>> GetProductList(ICollection<string> productIdStrings, CancellationToken token);

    /// <summary>
    /// Purchase a regular subscription (no discount).
    /// </summary>
    Task<Result<IosPurchaseError>> Purchase(string productId, CancellationToken token);

    /// <summary>
    /// Purchase with a promotional offer (e.g., win-back, intro offer).
    /// </summary>
    Task<Result<IosPurchaseError>> PurchaseWithPromotionalOffer(
        Models.IosPromotionalPurchaseRequest request,
        CancellationToken token);

    /// <summary>
    /// Restore previously purchased subscriptions.
    /// </summary>
    Task<Result<IosReceiptValidationResponse, IosRestorePurchaseError>> RestorePurchase(
        CancellationToken token);

    /// <summary>
    /// Link a subscription to a user account.
    /// Used after login to associate existing iOS subscription with the user.
    /// </summary>
    Task<Result<IosLinkSubscriptionError>> LinkSubscription(string authToken, CancellationToken token);

    /// <summary>
    /// Synchronous and returns nothing, so callers get no outcome from this call.
    /// </summary>
    void ReconcilePurchases();

    /// <summary>
    /// Checks if the user is eligible for introductory offer.
    /// Returns true if user hasn't used an intro offer before, false if they have.
    /// </summary>
    Task<Result<bool, IosIntroOfferCheckError>> CheckIntroOfferEligibility(CancellationToken token);
}
