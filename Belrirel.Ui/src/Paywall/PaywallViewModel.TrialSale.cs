/*
 * Runs the paywall's sale purchases through the app stores: an Android switch from a running trial
 * to the sale offer, an Android sale purchase, and an iOS sale purchase. The iOS path picks one of
 * four routes: a trial with the sale attached, a promotional offer, the App Store redemption
 * sheet, or a regular purchase. Each store call runs inside RunStorePurchaseGuarded, whose body
 * sets StoreAccepted on a shared StorePurchaseAttempt as soon as the store takes the purchase, so
 * a later exception is reported as accepted rather than failed. After every await the code
 * rechecks OwnsPurchaseOperation(context) before touching status or buttons. Accepted purchases
 * then go to linking and CompletePurchaseAndClose, and the field _saleFallbackUsed decides whether
 * a fallback to the regular offer still carries its notice.
 */
using System.Net;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.PlayStore.Errors;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel
{
    /// <summary>
    /// The Android switch-mode deal: switches the running trial to the sale offer, so the
    /// sale price applies after the trial. When no card can buy the switch any more, the
    /// sale is ended.
    /// </summary>
    internal async Task SwitchAndroidTrialToSale()
    {
        // Returns quietly when there is no Android payment service, so none of the Play calls
        // below can run without one.
        if (_androidPaymentService is null)
        {
            return;
        }

        // The pattern copies Promotion into the local promotion, so the lambda below captures that
        // value and not whatever Promotion holds after the awaits.
        if (!IsSwitchMode || Promotion is not { } promotion)
        {
            return;
        }

        // With an empty catalog no card can be checked. The lambda handed to the recovery states
        // when it is still wanted: the view is still in switch mode and still has no products.
        if (MobilePlanProducts.Count == 0)
        {
            await RecoverMobileCatalogAsync(
                AndroidCatalogUnavailableNotice,
                LoadAndroidProducts,
                () => IsSwitchMode && MobilePlanProducts.Count == 0);
            return;
        }

        // Both conditions are needed. The property pattern binds offerToken, so the request below
        // gets a non-null token, and BuysTheSwitch must also accept the card with needsPlayToken
        // set.
        var display = SelectedSaleDisplay();
        if (display is not { SaleOfferToken: { } offerToken } ||
            !BuysTheSwitch(display, promotion, needsPlayToken: true))
        {
            // While products are still loading, a card that is missing or unusable is not treated
            // as a dead sale.
            if (IsLoading)
            {
                return;
            }

            // When another card can still buy the switch, only the selected card is unusable, so
            // the sale stays alive and nothing is announced.
            if (AnyCardBuysTheSwitch(promotion, needsPlayToken: true))
            {
                return;
            }

            if (_retiredQuotesAwaitStoreListing)
            {
                // Keep the recovery alive until the store listing lands instead of
                // reporting a dead sale.
                await RecoverMobileCatalogAsync(
                    AndroidCatalogUnavailableNotice,
                    LoadAndroidProducts,
                    () => IsSwitchMode && _retiredQuotesAwaitStoreListing);
                return;
            }

            // This line runs only when the selected card fails, nothing is loading, no card buys
            // the switch and no retired quotes wait for a listing. The sale is reported as gone
            // and its promotion is ended with the reason "offer_unavailable".
            StatusMessage = SaleNoLongerAvailableNotice;
            EndPromotions([promotion], "offer_unavailable");
            return;
        }

        // If no operation context can be started, the tap is dropped without any message.
        if (!TryBeginPurchaseOperation(out var context))
        {
            return;
        }

        // Passing asTrialSwitch true makes the guard's exception path use the switch wording and
        // record a switch failure for "android".
        await RunStorePurchaseGuarded(context, StoreProvider.Android, asTrialSwitch: true,
            operation: "Google Play trial switch",
            launchFailureNotice: AndroidLaunchFailureNotice,
            body: async attempt =>
            {
                StatusMessage = "Processing...";
                // Tracking runs before the sign-in check, so the selection is recorded even when
                // that check then stops the flow.
                await TrackSubscriptionSelectedAsync(display.Id, "android", promotion);

                if (!EnsurePurchaserSignedIn(context))
                {
                    return;
                }

                // This eligibility check runs after the tracking await. When it reports true, the
                // body returns without opening the store sheet.
                if (SwitchNoLongerOffered(context))
                {
                    return;
                }

                // The switch uses ImmediateWithTimeProration, while the sale purchase below uses
                // WithoutProration. The purchaser id comes from the user id captured in the
                // context.
                var request = new AndroidPurchaseRequest(
                    display.Id, display.SaleOfferId, offerToken, AndroidReplacementBehavior.ImmediateWithTimeProration, Belrirel.Ui.Shared.PlayStore.PlayPurchaserId.From(context.UserId));

                var purchaseResult = await    _androidPaymentService.PurchaseOffer(
                    request, context.Token, CreatePendingProgress(context));

                // A transient verification failure counts as accepted. The store already took the
                // switch, so it follows the success branch and is neither reported as a failure
                // nor retried.
                var acceptedPending = purchaseResult.IsError && IsAcceptedPendingVerification(purchaseResult.Error!);
                if (!purchaseResult.IsError || acceptedPending)
                {
                    // This is set before any further await, so an exception thrown by recording or
                    // linking is reported by the guard as accepted and not as a launch failure.
                    attempt.StoreAccepted = true;
                    // The switch is recorded before the ownership check, so it is recorded even
                    // when the session ended while the store sheet was open.
                    await RecordAcceptedSwitchAsync(context, promotion.Id, "android");
                    if (!OwnsPurchaseOperation(context))
                    {
                        return;
                    }

                    if (acceptedPending)
                    {
                        CompleteAcceptedPurchaseAwaitingRecovery(context,
                            "Google Play accepted the switch — the sale price applies after your trial. It is awaiting verification; use Restore Purchases if your plan does not update.");
                        return;
                    }

                    await LinkAndroidPurchaseAndClose(context, asTrialSwitch: true,
                        "Your plan switches to the sale price after the trial!");
                    return;
                }

                // Failure path: only the session that still owns the operation gets the error
                // message and has its buttons released.
                if (!OwnsPurchaseOperation(context))
                {
                    return;
                }

                ShowTransientStatus(purchaseResult.Error!.GetUserMessage());
                CompletePurchaseOperation(context);
                // The failure is tracked after the operation completes, using the error kind's
                // name as the reason.
                await TrackSwitchFailedAsync("android", purchaseResult.Error!.Kind.ToString());
            });
    }

    /// <summary>
    /// Buys the chosen Android product at its sale price, or hands off to a plan change. It falls
    /// back to the regular offer when no sale offer token exists or when the store reports the sale
    /// offer unavailable.
    /// </summary>
    internal async Task PurchaseSelectedAndroidSale(string? productIdOverride = null)
    {
        if (_androidPaymentService is null)
        {
            return;
        }

        // A plan-change session changes the plan instead of buying in the store.
        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(productIdOverride);
            return;
        }

        // Only the offered products may start a purchase.
        if (!IsOfferedProduct(productIdOverride ?? SelectedProductId))
        {
            return;
        }

        // Block before the store sheet on a configuration known to be wrong.
        if (PurchaseBlockedByProvider(out var blockedMessage))
        {
            StatusMessage = blockedMessage!;
            return;
        }

        var display = SelectedSaleDisplay(productIdOverride);
        if (display is null)
        {
            return;
        }

        // The promotion may be null. It is passed as it stands to RefuseTapOnEndedSale and
        // SellsSaleUnder, which decide what a null means.
        var promotion = PromotionOfOffer(display.Id);

        // Decided before the operation begins.
        if (RefuseTapOnEndedSale(display.Id, promotion))
        {
            return;
        }

        // Computed before the operation starts, so the decision follows the promotion as it stood
        // at tap time.
        var sellsSaleUnder = SellsSaleUnder(promotion);

        if (!TryBeginPurchaseOperation(out var context))
        {
            return;
        }

        // Without a sale offer token there is no sale offer to buy.
        if (!sellsSaleUnder || display.SaleOfferToken is null)
        {
            // Example: the sale is promoted, the card has a sale price, there is no token and the
            // fallback is unused. wantsSaleFallback is true, UseSaleFallback sets the flag, and
            // PurchaseAndroidCore gets SaleFallbackNotice. A second such tap finds the flag set
            // and passes null.
            var wantsSaleFallback = sellsSaleUnder && display.HasSalePrice && !_saleFallbackUsed;
            if (wantsSaleFallback)
            {
                UseSaleFallback();
            }

            await PurchaseAndroidCore(display.Id, context, wantsSaleFallback ? SaleFallbackNotice : null);
            return;
        }

        await RunStorePurchaseGuarded(context, StoreProvider.Android, asTrialSwitch: false,
            operation: "Google Play sale purchase",
            launchFailureNotice: AndroidLaunchFailureNotice,
            body: async attempt =>
            {
                StatusMessage = ProcessingPurchaseStatus;
                await TrackSubscriptionSelectedAsync(display.Id, "android", promotion);

                if (!EnsurePurchaserSignedIn(context))
                {
                    return;
                }

                // WithoutProration here, where the trial switch uses ImmediateWithTimeProration.
                var request = new AndroidPurchaseRequest(
                    display.Id, display.SaleOfferId, display.SaleOfferToken, AndroidReplacementBehavior.WithoutProration, Belrirel.Ui.Shared.PlayStore.PlayPurchaserId.From(context.UserId));
                var purchaseResult = await _androidPaymentService!.PurchaseOffer(
                    request, context.Token, CreatePendingProgress(context));

                // Unlike the switch path, ownership is checked before the result is examined, so
                // an accepted purchase whose session ended is neither linked nor marked accepted
                // here.
                if (!OwnsPurchaseOperation(context))
                {
                    // Session ended during the store sheet or the dispatch —
                    // nothing to announce, fall back, or clean up here.
                    return;
                }

                if (purchaseResult.IsError)
                {
                    var error = purchaseResult.Error!;
                    if (IsAcceptedPendingVerification(error))
                    {
                        // Accepted but pending: retrying would charge twice.
                        attempt.StoreAccepted = true;
                        CompleteAcceptedPurchaseAwaitingRecovery(context,
                            "Google Play accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.");
                        return;
                    }

                    // The fallback is tried only while _saleFallbackUsed is false. Once it is set,
                    // another ItemUnavailable or OfferUnavailable error shows the store's message
                    // instead.
                    if (IsRecoverableStoreFailure(error) && !_saleFallbackUsed)
                    {
                        // The sale offer is no longer purchasable — fall back to the regular offer.
                        UseSaleFallback();
                        // The same context is reused for the regular purchase, so no new operation
                        // is begun and the buttons stay busy.
                        await PurchaseAndroidCore(display.Id, context, SaleFallbackNotice);
                        return;
                    }

                    ShowTransientStatus(error.GetUserMessage());
                    CompletePurchaseOperation(context);
                    return;
                }

                // Set before linking, so an exception thrown while linking yields the accepted
                // notice from the guard.
                attempt.StoreAccepted = true;
                await LinkAndroidPurchaseAndClose(context, asTrialSwitch: false,
                    AcceptedPurchaseActivatedNotice);
            });
    }

    /// <summary>
    /// The shared button-reset guard for the store purchase paths: a cancelled operation
    /// whose session has ended restores nothing and announces nothing, and an
    /// accepted-but-unconfirmed purchase never claims to have failed.
    /// </summary>
    private async Task RunStorePurchaseGuarded(
        PurchaseOperationContext context,
        StoreProvider provider,
        bool asTrialSwitch,
        string operation,
        string launchFailureNotice,
        Func<StorePurchaseAttempt, Task> body)
    {
        // One attempt per run. The body writes StoreAccepted and ActivatedNotice to it, and the
        // catch reads them to choose its wording.
        var attempt = new StorePurchaseAttempt();

        try
        {
            await body(attempt);
        }
        catch (OperationCanceledException) when (!OwnsPurchaseOperation(context))
        {
            // The exception filter evaluates the ownership check when the exception is caught. A
            // cancellation while the context still owns the operation fails the filter and falls
            // through to the general handler below.
            _logger.LogDebug("{Operation} ended with its session", operation);
        }
        catch (Exception ex)
        {
            // The log template depends on whether the store had already accepted the purchase when
            // the exception was thrown.
            _logger.LogError(ex, attempt.StoreAccepted
                ? "{Operation} was accepted but completing it threw"
                : "{Operation} threw", operation);

            // After a throw, a context that no longer owns the operation gets no status text and
            // no button reset.
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            // An accepted purchase is completed as awaiting recovery. ActivatedNotice, which only
            // the iOS trial composition sets, is passed along with the store-specific wording.
            if (attempt.StoreAccepted)
            {
                CompleteAcceptedPurchaseAwaitingRecovery(context,
                    StoreAcceptedNotice(provider, asTrialSwitch),
                    attempt.ActivatedNotice);
                return;
            }

            // Nothing was charged: release the buttons and say so.
            StatusMessage = launchFailureNotice;
            // Only trial switches record a failure event on this path, with "exception" as the
            // reason.
            if (asTrialSwitch)
            {
                await TrackSwitchFailedAsync(ProviderName(provider), "exception");
            }

            CompletePurchaseOperation(context);
        }
    }

    // ---- Store outcome policy -------------------------------------------------

    private static string ProviderName(StoreProvider provider) =>
        provider == StoreProvider.Android ? "android" : "ios";

    /// <summary>
    /// Every notice below begins with this name, which is why the iOS value is capitalised as "The
    /// App Store".
    /// </summary>
    private static string StoreName(StoreProvider provider) =>
        provider == StoreProvider.Android ? "Google Play" : "The App Store";

    /// <summary>
    /// Reported when the store accepted the purchase but activation failed in a way with
    /// no specific recovery.
    /// </summary>
    private static string StoreAcceptedNotice(StoreProvider provider, bool asTrialSwitch) =>
        asTrialSwitch
            ? $"{StoreName(provider)} accepted the switch — the sale price applies after your trial. Use Restore Purchases if your plan does not update."
            : $"{StoreName(provider)} accepted your purchase, but activating it here failed. Use Restore Purchases to activate your subscription.";

    private static string AcceptedPendingNotice(StoreProvider provider, bool asTrialSwitch) =>
        asTrialSwitch
            ? $"{StoreName(provider)} accepted the switch — the sale price applies after your trial. It is awaiting verification; use Restore Purchases if your plan does not update."
            : $"{StoreName(provider)} accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.";

    /// <summary>
    /// whatWas carries its own verb so that one template fits both stores. Android passes "purchase
    /// details were", giving "Google Play accepted your purchase, but its purchase details were not
    /// found here."
    /// </summary>
    private static string NotFoundHereNotice(StoreProvider provider, bool asTrialSwitch, string whatWas) =>
        asTrialSwitch
            ? $"{StoreName(provider)} accepted the switch, but its {whatWas} not found here. Use Restore Purchases to update your plan."
            : $"{StoreName(provider)} accepted your purchase, but its {whatWas} not found here. Use Restore Purchases to activate your subscription.";

    private static string UnauthorizedNotice(StoreProvider provider, bool asTrialSwitch) =>
        asTrialSwitch
            ? $"{StoreName(provider)} accepted the switch, but it could not be linked to your account. Log in, then use Restore Purchases to update your plan."
            : $"{StoreName(provider)} accepted your purchase, but it could not be linked to your account. Log in, then use Restore Purchases to activate your subscription.";

    /// <summary>
    /// NotFound and Unauthorized get restore guidance specific to the store. LinkedToOtherAccount,
    /// RegionMismatch and UnknownTier show the error's own message. Any other kind gets the generic
    /// accepted notice.
    /// </summary>
    private static string AndroidPostAcceptanceNotice(AndroidLinkSubscriptionError error, bool asTrialSwitch)
    {
        switch (error.Kind)
        {
            case AndroidLinkSubscriptionErrorKind.NotFound:
                return NotFoundHereNotice(StoreProvider.Android, asTrialSwitch, "purchase details were");
            case AndroidLinkSubscriptionErrorKind.Unauthorized:
                return UnauthorizedNotice(StoreProvider.Android, asTrialSwitch);
            case AndroidLinkSubscriptionErrorKind.LinkedToOtherAccount:
            case AndroidLinkSubscriptionErrorKind.RegionMismatch:
            case AndroidLinkSubscriptionErrorKind.UnknownTier:
                return error.GetUserMessage();
            default:
                return StoreAcceptedNotice(StoreProvider.Android, asTrialSwitch);
        }
    }

    /// <summary>
    /// Same mapping as for Android, with EnvironmentMismatch and UnknownTransaction listed where
    /// Android lists UnknownTier.
    /// </summary>
    private static string IosPostAcceptanceNotice(IosLinkSubscriptionError error, bool asTrialSwitch)
    {
        switch (error.Kind)
        {
            case IosLinkSubscriptionErrorKind.NotFound:
                return NotFoundHereNotice(StoreProvider.Ios, asTrialSwitch, "receipt was");
            case IosLinkSubscriptionErrorKind.Unauthorized:
                return UnauthorizedNotice(StoreProvider.Ios, asTrialSwitch);
            case IosLinkSubscriptionErrorKind.LinkedToOtherAccount:
            case IosLinkSubscriptionErrorKind.RegionMismatch:
            case IosLinkSubscriptionErrorKind.EnvironmentMismatch:
            case IosLinkSubscriptionErrorKind.UnknownTransaction:
                return error.GetUserMessage();
            default:
                return StoreAcceptedNotice(StoreProvider.Ios, asTrialSwitch);
        }
    }

    /// <summary>
    /// Both Android flows use this test to tell an accepted but unverified purchase from a real
    /// failure.
    /// </summary>
    private static bool IsAcceptedPendingVerification(AndroidPurchaseError error) =>
        error.IsTransientVerificationFailure;

    /// <summary>
    /// Only these two kinds send PurchaseSelectedAndroidSale to the regular-offer fallback.
    /// </summary>
    private static bool IsRecoverableStoreFailure(AndroidPurchaseError error) =>
        error.Kind is AndroidPurchaseErrorKind.ItemUnavailable or AndroidPurchaseErrorKind.OfferUnavailable;

    /// <summary>
    /// Progress&lt;T&gt; captures the current synchronization context when it is constructed and
    /// posts each report there. Reports become status text only while the context owns the
    /// operation.
    /// </summary>
    private Progress<AndroidPurchaseError> CreatePendingProgress(PurchaseOperationContext context) =>
        new(error =>
        {
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            StatusMessage = error.GetUserMessage();
        });

    /// <summary>
    /// Only the first call sets the flag and the status. Callers read _saleFallbackUsed before
    /// calling it, to decide whether to pass SaleFallbackNotice on.
    /// </summary>
    private void UseSaleFallback()
    {
        if (_saleFallbackUsed)
        {
            return;
        }

        _saleFallbackUsed = true;
        StatusMessage = SaleFallbackNotice;
    }

    private async Task LinkAndroidPurchaseAndClose(PurchaseOperationContext context, bool asTrialSwitch, string successMessage)
    {
        // Linking starts only for a context that still owns the operation; otherwise the accepted
        // purchase is left as it is.
        if (!OwnsPurchaseOperation(context))
        {
            return;
        }

        StatusMessage = "Linking subscription to account...";
        // With no purchaser token, the purchase ends as accepted and awaiting recovery with the
        // Unauthorized wording, because the store already took it.
        var purchaserToken = await PurchaserTokenAsync(context);
        if (purchaserToken is null)
        {
            CompleteAcceptedPurchaseAwaitingRecovery(context,
                UnauthorizedNotice(StoreProvider.Android, asTrialSwitch));
            return;
        }

        var linkResult = await _androidPaymentService!.LinkSubscription(purchaserToken, context.Token);
        // Checked again after the link call, so a session that ended while the link was in flight
        // gets no completion.
        if (!OwnsPurchaseOperation(context))
        {
            return;
        }

        // Match is typed to Task so that both branches can be awaited. The error branch only logs,
        // completes as awaiting recovery, and returns a completed task.
        await linkResult.Match<Task>(
            () => CompletePurchaseAndClose(context, successMessage),
            error =>
            {
                _logger.LogWarning("Linking an accepted Google Play purchase failed: {Kind} {StatusCode}",
                    error.Kind, error.HttpStatus);
                CompleteAcceptedPurchaseAwaitingRecovery(context,
                    AndroidPostAcceptanceNotice(error, asTrialSwitch));
                return Task.CompletedTask;
            });
    }

    /// <summary>
    /// A purchase that succeeded after its session ended is still real: hand it to the
    /// store reconciliation instead of dropping it.
    /// </summary>
    private void RecoverAbandonedIosPurchase(Result<IosPurchaseError> purchaseResult)
    {
        // Only a successful result triggers reconciliation. An error from an abandoned session is
        // dropped.
        if (purchaseResult.IsSuccess)
        {
            _iosPaymentService.ReconcilePurchases();
        }
    }

    /// <summary>
    /// Returns a token only when the context owns the operation and a token exists. In every other
    /// case it starts reconciliation and returns null, which callers treat as accepted but not yet
    /// linked.
    /// </summary>
    private async Task<string?> IosPurchaserTokenOrRecoverAsync(PurchaseOperationContext context)
    {
        if (OwnsPurchaseOperation(context))
        {
            var purchaserToken = await PurchaserTokenAsync(context);
            if (purchaserToken is not null)
            {
                return purchaserToken;
            }
        }

        _iosPaymentService.ReconcilePurchases();
        return null;
    }

    private async Task LinkIosPurchaseAndClose(PurchaseOperationContext context, bool asTrialSwitch, string successMessage)
    {
        // Unlike the Android path, an ended session does not return here. It goes on so that the
        // helper below starts reconciliation for the purchase.
        if (OwnsPurchaseOperation(context))
        {
            StatusMessage = "Linking subscription to account...";
        }

        var purchaserToken = await IosPurchaserTokenOrRecoverAsync(context);
        if (purchaserToken is null)
        {
            // This runs whether or not the context still owns the operation, because a null token
            // can come from an ended session.
            CompleteAcceptedPurchaseAwaitingRecovery(context,
                UnauthorizedNotice(StoreProvider.Ios, asTrialSwitch));
            return;
        }

        var linkResult = await _iosPaymentService.LinkSubscription(purchaserToken, context.Token);
        if (!OwnsPurchaseOperation(context))
        {
            return;
        }

        await linkResult.Match<Task>(
            () => CompletePurchaseAndClose(context, successMessage),
            error =>
            {
                _logger.LogWarning("Linking an accepted App Store purchase failed: {Kind} {StatusCode}",
                    error.Kind, error.HttpStatus);
                CompleteAcceptedPurchaseAwaitingRecovery(context,
                    IosPostAcceptanceNotice(error, asTrialSwitch));
                return Task.CompletedTask;
            });
    }

    private async Task CompletePurchaseAndClose(PurchaseOperationContext context, string successMessage)
    {
        // A plan-change target on the context sends completion to confirming the plan change,
        // skipping the sign-in check and the token refresh.
        if (context.StorePlanChangeTarget is { } planChangeTarget)
        {
            await ConfirmPlanChangeAsync(context, planChangeTarget);
            return;
        }

        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        // The session token is refreshed before the success is announced and the view closes.
        await _userSessionManager.RefreshToken();
        await AnnouncePurchaseAndClose(context, successMessage);
    }

    private async Task AnnouncePurchaseAndClose(PurchaseOperationContext context, string successMessage)
    {
        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        // _result is set true before the 1.5-second delay. The sign-in check is repeated after the
        // delay, so an account that signed out meanwhile does not close the view.
        StatusMessage = successMessage;
        _result = true;
        await Task.Delay(1500);

        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        // The view is closed before the operation completes.
        await TryClose();
        CompletePurchaseOperation(context);
    }

    /// <summary>
    /// The App Store sale purchase: trial-eligible accounts get the sale composition (trial
    /// plus sale) when it is enabled, otherwise the sale goes through the promotional offer
    /// or the sale's own App Store offer code.
    /// </summary>
    private async Task PurchaseSelectedIosSale(string? productIdOverride = null)
    {
        // A null or empty product id ends the tap silently, before any other check.
        var productId = productIdOverride ?? SelectedProductId;
        if (string.IsNullOrEmpty(productId))
        {
            return;
        }

        // A plan-change session changes the plan instead of buying in the store.
        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(productId);
            return;
        }

        // Only the offered products may start a purchase (see the Android path).
        if (!IsOfferedProduct(productId))
        {
            return;
        }

        // Block before any store sheet on a configuration known to be wrong.
        if (PurchaseBlockedByProvider(out var blockedMessage))
        {
            StatusMessage = blockedMessage!;
            return;
        }

        var display = SelectedSaleDisplay(productId);
        // The promotion is looked up by product id. Unlike the Android path, a null display does
        // not stop here; offerId is then null.
        var promotion = PromotionOfOffer(productId);
        var offerId = display?.SaleOfferId;

        if (RefuseTapOnEndedSale(productId, promotion))
        {
            return;
        }

        // Unlike Android, the iOS path also needs a display that has a sale price before it sells
        // under the sale.
        var sellsSaleUnder = SellsSaleUnder(promotion) &&
                             display is { HasSalePrice: true };

        if (!TryBeginPurchaseOperation(out var context))
        {
            return;
        }

        // Trial eligibility needs three things: the server flag, no earlier trial, and a Free
        // subscription status.
        var trialEligible =
            _serverFreeTrialEligible &&
            !HasUserHadFreeTrial &&
            _userSessionManager.GetSubscriptionStatus() == SubscriptionStatus.Free;
        var offerSellsTrial = OfferSellsTrial(productId);

        if (!sellsSaleUnder)
        {
            await PurchaseIosCore(productId, context, initialStatus: null);
            return;
        }

        // In TrialWithSale mode, an eligible account whose offer sells a trial and has composition
        // enabled gets the composed purchase. The same account without composition gets the
        // regular fallback. Eligibility without a trial-selling offer opens the redemption sheet,
        // and an ineligible account gets the promotional offer.
        var composesSale = trialEligible && offerSellsTrial && IosCompositionEnabled;

        if (LaunchMode == PaywallLaunchMode.TrialWithSale)
        {
            if (composesSale)
            {
                await PurchaseIosTrialWithSaleComposition(productId, promotion, offerId, context);
                return;
            }

            if (!trialEligible)
            {
                await PurchaseIosPromotionalOfferGuarded(asTrialSwitch: false, productId, promotion, offerId, context);
                return;
            }

            if (!offerSellsTrial)
            {
                await PurchaseIosSaleThroughRedemptionSheet(productId, display?.SaleRedeemUrl, promotion, context);
                return;
            }

            // Read before UseSaleFallback sets the flag, so only the first fallback passes
            // SaleFallbackNotice.
            var regularSpend = !_saleFallbackUsed;
            UseSaleFallback();
            await PurchaseIosCore(productId, context, regularSpend ? SaleFallbackNotice : null);
            return;
        }

        // Outside TrialWithSale, an eligible account without composition always goes to the
        // redemption sheet, whatever offerSellsTrial is. An ineligible account goes to the
        // promotional offer.
        if (composesSale)
        {
            await PurchaseIosTrialWithSaleComposition(productId, promotion, offerId, context);
            return;
        }

        if (trialEligible)
        {
            await PurchaseIosSaleThroughRedemptionSheet(productId, display?.SaleRedeemUrl, promotion, context);
            return;
        }

        await PurchaseIosPromotionalOfferGuarded(asTrialSwitch: false, productId, promotion, offerId, context);
    }

    private async Task PurchaseIosSaleThroughRedemptionSheet(
        string productId,
        string? redeemUrl,
        PromotionDisplayModel? promotion,
        PurchaseOperationContext context)
    {
        // Only an absolute URL opens the sheet. A missing or relative one falls through to the
        // regular purchase below.
        if (redeemUrl is not null && Uri.TryCreate(redeemUrl, UriKind.Absolute, out var redeemUri))
        {
            await TrackSubscriptionSelectedAsync(productId, "ios", promotion);

            if (!EnsurePurchaserSignedIn(context))
            {
                return;
            }

            // An exception from the launcher is logged and treated the same as a sheet that did
            // not open.
            var opened = false;
            try
            {
                opened = await _launcherService.LaunchUriAsync(redeemUri);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Opening the App Store redemption sheet threw");
            }

            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            if (!opened)
            {
                ShowTransientStatus("Could not open the App Store. Please try again.");
                CompletePurchaseOperation(context);
                return;
            }

            // The operation completes as soon as the sheet opens. Redemption finishes in the App
            // Store, and the user is told to restore afterwards.
            StatusMessage = "Finish redeeming in the App Store, then use Restore Purchases here.";
            CompletePurchaseOperation(context);
            return;
        }

        var wantsSaleFallback = !_saleFallbackUsed;
        UseSaleFallback();
        await PurchaseIosCore(productId, context, wantsSaleFallback ? SaleFallbackNotice : null);
    }

    /// <summary>
    /// A trial-eligible account buying the Sale tile: the trial is purchased and linked
    /// first, then the sale is attached to it through a signed promotional offer.
    /// </summary>
    private Task PurchaseIosTrialWithSaleComposition(
        string productId,
        PromotionDisplayModel? promotion,
        string? expectedOfferId,
        PurchaseOperationContext context)
    {
        // Without a promotion there is no id to sign, so the operation is released without any
        // message.
        if (promotion is null)
        {
            CompletePurchaseOperation(context);
            return Task.CompletedTask;
        }

        return RunStorePurchaseGuarded(context, StoreProvider.Ios, asTrialSwitch: false,
            operation: "App Store trial composition",
            launchFailureNotice: IosLaunchFailureNotice,
            body: async attempt =>
            {
                StatusMessage = ProcessingPurchaseStatus;
                await TrackSubscriptionSelectedAsync(productId, "ios", promotion);

                if (!EnsurePurchaserSignedIn(context))
                {
                    return;
                }

                // The product is first bought plainly to start the trial. The sale is attached
                // only after this purchase is linked.
                var purchaseResult = await _iosPaymentService.Purchase(productId, context.Token);

                if (!OwnsPurchaseOperation(context))
                {
                    // In an ended session, a successful purchase is handed to reconciliation and
                    // not dropped.
                    RecoverAbandonedIosPurchase(purchaseResult);
                    return;
                }

                if (purchaseResult.IsError)
                {
                    // VerificationPending counts as accepted. The not-attached notice is passed
                    // along because the sale was never attempted.
                    if (purchaseResult.Error!.Kind == IosPurchaseErrorKind.VerificationPending)
                    {
                        // Accepted but awaiting verification: the trial may still start later.
                        attempt.StoreAccepted = true;
                        CompleteAcceptedPurchaseAwaitingRecovery(context,
                            "The App Store accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.",
                            TrialStartedSaleNotAttachedNotice);
                        return;
                    }

                    ShowTransientStatus(purchaseResult.Error.GetUserMessage());
                    CompletePurchaseOperation(context);
                    return;
                }

                attempt.StoreAccepted = true;
                // Set before linking, so a later exception reports that the trial started but the
                // sale was not attached.
                attempt.ActivatedNotice = TrialStartedSaleNotAttachedNotice;
                StatusMessage = "Linking subscription to account...";

                // A null token means reconciliation has already been started by the helper.
                var linkToken = await IosPurchaserTokenOrRecoverAsync(context);
                if (linkToken is null)
                {
                    CompleteAcceptedPurchaseAwaitingRecovery(context,
                        UnauthorizedNotice(StoreProvider.Ios, asTrialSwitch: false),
                        attempt.ActivatedNotice);
                    return;
                }

                var linkResult = await _iosPaymentService.LinkSubscription(
                    linkToken, context.Token);

                if (!OwnsPurchaseOperation(context))
                {
                    // Session ended during the link. The store still accepted a real,
                    // recoverable purchase — leave it for Restore Purchases instead of
                    // declaring a failure.
                    return;
                }

                if (linkResult.IsError)
                {
                    _logger.LogWarning("Linking an accepted App Store purchase failed: {Kind} {StatusCode}",
                        linkResult.Error!.Kind, linkResult.Error.HttpStatus);
                    CompleteAcceptedPurchaseAwaitingRecovery(context,
                        IosPostAcceptanceNotice(linkResult.Error, asTrialSwitch: false),
                        attempt.ActivatedNotice);
                    return;
                }

                // Attachment is tried only after a successful link. A false result leaves the
                // trial in place and changes only the notice.
                var attached = await TryAttachIosSaleToTrial(productId, promotion, expectedOfferId, context);
                if (!OwnsPurchaseOperation(context))
                {
                    return;
                }

                // Stored on the attempt as well, so an exception thrown in
                // CompletePurchaseAndClose reports the notice that matches the outcome.
                attempt.ActivatedNotice = attached
                    ? TrialStartedSaleAttachedNotice
                    : TrialStartedSaleNotAttachedNotice;

                await CompletePurchaseAndClose(context, attempt.ActivatedNotice);
            });
    }

    /// <summary>
    /// Attaches the sale to a started trial through a signed promotional offer. Every step
    /// is bound to the purchase session; a failure leaves the trial in place and only
    /// reports that the sale was not attached.
    /// </summary>
    private async Task<bool> TryAttachIosSaleToTrial(
        string productId,
        PromotionDisplayModel? promotion,
        string? expectedOfferId,
        PurchaseOperationContext context)
    {
        try
        {
            // The purchaser comes from the context. Without a user id no signature is requested
            // and the sale is not attached.
            var purchaser = context.UserId;
            if (purchaser is null)
            {
                return false;
            }

            // The promotion is non-null here, because the composition path returns early when it
            // is null. The request names the promotion id and the product id.
            var signatureResult = await RunCriticalAsync(context, () =>
                _salesApiClient.GetPromotionalOfferSignatureAsync(
                    new PromotionalOfferSignatureRequest(promotion!.Id, productId),
                    purchaser,
                    context.Token));

            if (signatureResult.IsError)
            {
                _logger.LogWarning(
                    signatureResult.Error!.Exception,
                    "Sale attachment skipped — signature failed: {Details} {StatusCode}",
                    signatureResult.Error.Details,
                    signatureResult.Error.StatusCode);

                if (!OwnsPurchaseOperation(context))
                {
                    return false;
                }

                // A 409 Conflict is tracked as "signature_conflict"; every other signature error
                // is tracked as "signature_error".
                await TrackSaleAttachFailedAsync(
                    signatureResult.Error.StatusCode == HttpStatusCode.Conflict
                        ? "signature_conflict"
                        : "signature_error",
                    promotion);

                return false;
            }

            // The signature request crossed the network: the session may have ended
            // (and the account signed out) while it was in flight. Never apply a result
            // for a purchaser no longer signed in.
            if (!OwnsPurchaseOperation(context) || !IsPurchaserSignedIn(context))
            {
                _logger.LogDebug("Sale attachment skipped — the session ended or another account signed in during the signature request");
                return false;
            }

            // Only a signature for exactly the displayed offer may proceed.
            if (!SignedOfferMatchesDisplay(signatureResult.Value, expectedOfferId, productId))
            {
                _logger.LogWarning(
                    "Sale attachment skipped — the signed offer {Signed} is not the displayed {Displayed}",
                    signatureResult.Value.OfferId, expectedOfferId);

                await TrackSaleAttachFailedAsync("offer_revision_mismatch", promotion);
                return false;
            }

            // The signed offer is turned into the request for the promotional purchase.
            var request = ToPromotionalPurchaseRequest(signatureResult.Value);
            var attachResult = await _iosPaymentService.PurchaseWithPromotionalOffer(request, context.Token);

            if (!OwnsPurchaseOperation(context))
            {
                _logger.LogDebug(
                    "Sale attachment outcome ignored — the purchase session no longer owns it");
                // A successful attach in a session that no longer owns the operation still goes to
                // reconciliation.
                RecoverAbandonedIosPurchase(attachResult);
                return false;
            }

            if (attachResult.IsError)
            {
                _logger.LogWarning("Sale attachment failed after trial start: {Message}", attachResult.Error!.Message);
                await TrackSaleAttachFailedAsync(attachResult.Error.Kind.ToString(), promotion);
                return false;
            }

            // Reconciliation runs after a successful attach, before the completion is tracked.
            _iosPaymentService.ReconcilePurchases();
            await TrackSaleAttachCompletedAsync(promotion);
            return true;
        }
        catch (Exception ex)
        {
            // The catch handles every exception and always returns false, so an attach failure
            // never stops the trial's completion.
            if (!OwnsPurchaseOperation(context))
            {
                _logger.LogDebug(ex, "Sale attachment exception ignored — the purchase session no longer owns it");
                return false;
            }

            _logger.LogWarning(ex, "Sale attachment threw after trial start");
            await TrackSaleAttachFailedAsync("exception", promotion);
            return false;
        }
    }
}
