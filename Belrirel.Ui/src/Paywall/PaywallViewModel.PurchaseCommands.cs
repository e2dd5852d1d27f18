/*
 * Runs the paywall's purchase, free-trial and restore commands for Stripe, the App Store and
 * Google Play, and supplies the plan-change properties the view binds to. Each purchase command
 * runs the same chain of guards (launch account, plan-change redirect, offered product, provider
 * block, ended sale) before TryBeginPurchaseOperation claims a PurchaseOperationContext. After
 * every await the command checks ownership or sign-in again and stops quietly if a newer attempt
 * or session has taken over. Store purchases run inside RunStorePurchaseGuarded and set
 * attempt.StoreAccepted once the store has taken payment, then link the purchase and close. Trial
 * commands capture the session id and offer terms before awaiting analytics, and continue only if
 * both still hold afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Errors;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.StripePayments.Models;
using Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using PlanManagementProvider = Belrirel.Api.Contracts.Account.Plans.PlanManagementProvider;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// Starts a Stripe checkout for a tier. All guards run before TryBeginPurchaseOperation, so an
    /// early return from any of them leaves no operation claimed. Plan-change sessions are
    /// redirected before the offered-product check.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartPurchase))]
    private async Task PurchaseStripe(string tierId)
    {
        if (!TryEnsureLaunchAccount()) return;
        // A user already on a paid plan selects a card and we move them there instead
        // of starting a second subscription.
        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(tierId);
            return;
        }
        // No checkout for a product we weren't offering.
        if (!IsOfferedProduct(tierId))
        {
            return;
        }
        // The blocking reason becomes the visible status instead of starting a checkout.
        if (PurchaseBlockedByProvider(out var blocked))
        {
            StatusMessage = blocked;
            return;
        }
        if (RefuseTapOnEndedSale(tierId))
            return;

        // From here on the context identifies this attempt and carries its cancellation token.
        // Later OwnsPurchaseOperation checks compare against it, so an attempt that has been
        // superseded stops writing status.
        if (!TryBeginPurchaseOperation(out var context)) return;
        var intent = CheckoutIntentFor(tierId);
        // What we are about to charge — checked again just before the charge call.
        var quoted = CheckoutQuoteOf(tierId);
        // An upgrade is tracked without a displayed sale.
        var stripeSale = LaunchMode == PaywallLaunchMode.Upgrade ? null : SoldUnder(tierId);

        StatusMessage = "Processing payment...";
        await TrackSubscriptionSelectedAsync(tierId, "stripe", soldUnder: stripeSale);
        // Sign-in is checked again after the analytics await. A context without a user id also
        // ends the purchase here.
        if (!EnsurePurchaserSignedIn(context) || context.UserId is not { } purchaserUserId) return;
        // Computes a fresh quote with CheckoutQuoteOf and compares it with the one captured before
        // the awaits. If they differ, the purchase stops before any charge is made.
        if (QuoteNoLongerHolds(CheckoutQuoteOf, tierId, quoted, context)) return;
        var purchaseResult = await _stripePaymentService.Purchase(tierId, context.Token);
        // A newer attempt may have taken the operation while checkout was open. This one then
        // returns without touching status or result.
        if (!OwnsPurchaseOperation(context)) return;

        Result<StripeError> activation;
        if (purchaseResult.IsError)
        {
            if (!EnsurePurchaserSignedIn(context)) return;
            // The user can cancel before completing payment. Other failures are surfaced directly.
            string errorMessage;
            // Cancelled shows a fixed text. ServerError and SystemError pass the service's own
            // message through. Every other kind gets the generic retry text.
            switch (purchaseResult.Error.Kind)
            {
                case StripePaymentErrorKind.Cancelled:
                    errorMessage = "Purchase cancelled";
                    break;
                case StripePaymentErrorKind.ServerError:
                case StripePaymentErrorKind.SystemError:
                    errorMessage = purchaseResult.Error.Message;
                    break;
                default:
                    errorMessage = "An unknown error occurred. Please try again later.";
                    break;
            }
            ShowTransientStatus(errorMessage);
            CompletePurchaseOperation(context); // owns the bundle — dispose it
            return;
        }

        StatusMessage = "Confirming subscription...";
        // Checkout succeeded. The subscription is confirmed in a separate wait that can still be
        // cancelled through the context token.
        activation = await _stripePaymentService.WaitForSubscriptionConfirmation(context.Token);
        if (!EnsurePurchaserSignedIn(context)) return;

        if (activation.IsError)
        {
            // Only an error message that contains this phrase takes the delayed-activation branch.
            // It refreshes the token, keeps the notice visible for 3 seconds, then falls through
            // to close without setting _result to true.
            if (activation.Error.Message.Contains("taking longer than expected"))
            {
                StatusMessage =
                    "Your payment was successful, but activation is taking longer than expected. Please refresh your account.";

                await _userSessionManager.RefreshToken();
                await Task.Delay(3000);
                // After the 3-second pause, an attempt that has been superseded stops here instead
                // of closing the dialog.
                if (!OwnsPurchaseOperation(context)) return;
            }
            else
            {
                // The charge was accepted; the role is just not visible yet.
                CompleteAcceptedPurchaseAwaitingRecovery(context, StripeAcceptedUnconfirmedNotice, StripeActivatedNotice);
                return;
            }
        }
        else
        {
            // On confirmation the token is refreshed first, so the new role is visible before the
            // result is recorded.
            StatusMessage = StripeActivatedNotice;
            await _userSessionManager.RefreshToken();
            if (!EnsurePurchaserSignedIn(context)) return;
            // _result is set before the 1.5-second pause, so the request resolves as true when the
            // dialog closes. Sign-in is checked after each await.
            _result = true;
            await Task.Delay(1500);
            if (!EnsurePurchaserSignedIn(context)) return;
        }

        // The dialog is closed before the operation completes, so the gate is released last.
        await TryClose();

        CompletePurchaseOperation(context);
    }

    /// <summary>
    /// Asks the installation whether an introductory offer costs this account its
    /// trial. Returns the verdict, or <c>null</c> after handling a failed check.
    /// </summary>
    private async Task<bool?> IntroOfferVerdictAsync<TError>(
        Func<CancellationToken, Task<Result<bool, TError>>> check,
        Action<TError> onFailure,
        string store,
        CancellationToken token)
    {
        // The check is generic over the store's error type, so each store can pass its own
        // eligibility call and failure handler.
        var eligibility = await check(token);
        if (eligibility.IsError)
        {
            onFailure(eligibility.Error);
            return null;
        }

        bool forfeits = eligibility.Value;
        // The verdict is stored on the provider before it is returned, so later reads see it. On
        // failure the flag is left unchanged and the caller gets null.
        _provider.IntroOfferConsumed = forfeits;
        if (forfeits)
        {
            // The store name is used only in this log line.
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, "{Store} trial forfeit: account already consumed the introductory offer", store);
        }
        return forfeits;
    }

    /// <summary>
    /// Starts an App Store purchase through the same guard chain as Stripe, then hands the claimed
    /// context to PurchaseIosCore.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartPurchase))]
    private async Task PurchaseIos(string productId)
    {
        if (!TryEnsureLaunchAccount()) return;
        // The same rule as Google Play: a user already on a paid plan moves there
        // instead of starting a second subscription.
        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(productId);
            return;
        }
        // No purchase for a product we weren't offering.
        if (!IsOfferedProduct(productId))
        {
            return;
        }
        if (PurchaseBlockedByProvider(out var blocked))
        {
            StatusMessage = blocked;
            return;
        }
        if (RefuseTapOnEndedSale(productId))
            return;
        if (!TryBeginPurchaseOperation(out var context)) return;

        await PurchaseIosCore(productId, context);
    }

    /// <summary>
    /// Runs inside RunStorePurchaseGuarded with the App Store provider and its launch-failure
    /// notice. Other callers can pass an existing context and their own initialStatus; when it is
    /// null, ProcessingPurchaseStatus is shown.
    /// </summary>
    private Task PurchaseIosCore(string productId, PurchaseOperationContext context, string? initialStatus = null)
        => RunStorePurchaseGuarded(context, StoreProvider.Ios, asTrialSwitch: false,
            operation: "App Store purchase", launchFailureNotice: IosLaunchFailureNotice, async attempt =>
        {
            StatusMessage = initialStatus ?? ProcessingPurchaseStatus;
            await TrackSubscriptionSelectedAsync(productId, "ios", SoldUnder(productId));
            if (!EnsurePurchaserSignedIn(context)) return;
            var purchase = await _iosPaymentService.Purchase(productId, context.Token);
            // When a newer attempt owns the operation by the time the store answers, the result is
            // not dropped but handed to RecoverAbandonedIosPurchase.
            if (!OwnsPurchaseOperation(context))
            {
                RecoverAbandonedIosPurchase(purchase);
                return;
            }

            if (purchase.IsError)
            {
                // A purchase that is accepted but still awaiting verification counts as taken
                // payment. The operation completes in the awaiting-recovery state without an
                // activated notice, and the status points the user to Restore Purchases, which may
                // start while recovery is pending.
                if (purchase.Error.Kind == IosPurchaseErrorKind.PurchaseAcceptedPendingVerification)
                {
                    attempt.StoreAccepted = true;
                    // The payment is accepted; the role is not visible yet.
                    CompleteAcceptedPurchaseAwaitingRecovery(context,
                        status: "The App Store accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.",
                        activatedNotice: null);
                    return;
                }
                else
                {
                    // Any other store error shows its user message briefly and releases the
                    // operation.
                    ShowTransientStatus(purchase.Error.GetUserMessage());
                    CompletePurchaseOperation(context); // owns the bundle — dispose it
                    return;
                }
            }

            // StoreAccepted is set before linking begins, so the flag is already true if linking
            // throws or is cancelled.
            attempt.StoreAccepted = true;
            await LinkIosPurchaseAndClose(context, asTrialSwitch: false, AcceptedPurchaseActivatedNotice);
        });

    /// <summary>
    /// Restores App Store purchases under the same operation gate as a purchase. On success it
    /// links the purchase and closes; on failure it only shows the error's user message.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRestorePurchases))]
    private async Task RestoreIosPurchases()
    {
        if (!TryEnsureLaunchAccount()) return;
        // Restore goes through the same gate as a purchase, and may run while an accepted purchase awaits recovery.
        if (!TryBeginPurchaseOperation(out var context, allowWhileAwaitingRecovery: true)) return;

        StatusMessage = "Restoring purchases...";
        var restore = await _iosPaymentService.RestorePurchase(context.Token);
        if (!OwnsPurchaseOperation(context)) return;
        await restore.Match(
                success: async (validation) =>
                {
                    await LinkIosPurchaseAndClose(context, asTrialSwitch: false, AcceptedPurchaseActivatedNotice);
                },
                failure: error =>
                {
                    StatusMessage = error.GetUserMessage();

                    return Task.CompletedTask;
                });
    }

    /// <summary>
    /// Fetches the subscription plans snapshot for a platform. Returns <c>null</c> when
    /// the request fails.
    /// </summary>
    private async Task<SubscriptionPlansSnapshot?> FetchMobileSnapshot(PaymentPlatform platform, bool includePlans,
        CancellationToken token)
    {
        try
        {
            Result<SubscriptionPlansSnapshot, ApiError> snapshotResult;
            // includePlans picks the overload; when it is true, the three-argument call is made
            // with true.
            if (includePlans) snapshotResult = await _salesApiClient.GetSubscriptionPlansAsync(platform, true, token);
            else snapshotResult = await _salesApiClient.GetSubscriptionPlansAsync(platform, token);
            if (snapshotResult.IsError)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, snapshotResult.Error.Exception,
                    "Failed to fetch mobile tiers for platform {Platform}: {Details}",
                    platform, snapshotResult.Error.Details);
                return null;
            }

            return snapshotResult.Value;
        }
        catch (Exception ex)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, ex, "Failed to fetch mobile tiers for platform {Platform}", platform);
            return null;
        }
    }

    /// <summary>
    /// When the launch requires lifting an offer, only offered products can be selected. Otherwise
    /// any id is accepted.
    /// </summary>
    [RelayCommand]
    private void SelectProduct(string productId)
    {
        if (_launchContext.RequiresLiftingOffer && !IsOfferedProduct(productId))
        {
            return;
        }
        SelectedProductId = productId;
        // Runs after the new selection is stored, so elapsed sales are ended against the product
        // just chosen.
        EndElapsedSalesOnSelection();
    }

    /// <summary>
    /// Starts a free trial. On the Stripe platform it targets TrialButtonTargetId, not the current
    /// selection; on mobile it targets the selected product.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task StartFreeTrial()
    {
        if (!TryEnsureLaunchAccount()) return;
        // Captured before any await so a click that raced a session replacement is
        // ignored before it touches the — now different — selection.
        var session = _sessionId;

        if (IsStripePlatformProbe())
        {
            var trialTierId = TrialButtonTargetId;
            
            if (RefuseTapOnEndedSale(trialTierId))
                return;
            
            // Quoted before the await and cross-checked after it: a refreshed catalogue
            // in between must not slip one offer's price under another's name.
            var tierTerms = OfferTermsOf(trialTierId);
            await TryTrackOfferEventAsync(
                PaywallAction.FreeTrialInitiated, soldUnder: StripeSoldUnder(trialTierId));
            if (!IsCurrentSession(session)) return;
            
            // An empty target id means there is no trial tier. The user gets a critical alert and
            // nothing is purchased.
            if (string.IsNullOrEmpty(trialTierId))
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(_logger, "No trial tier available.");
                await _interactionService.AlertAsync(
                    title: "Error",
                    message: "Was unable to find a trial plan.  Please try again later",
                    priority: RequestPriority.Critical);
                return;
            }

            // StillOffers compares the current terms with tierTerms captured before the await. If
            // the catalogue changed in between, the trial does not start.
            if (!StillOffers(trialTierId, tierTerms))
                return;

            // The selection moves to the trial tier before PurchaseStripe runs, and PurchaseStripe
            // repeats its own guard chain, including the ended-sale check.
            SelectedProductId = trialTierId;

            await PurchaseStripe(trialTierId);
        }
        else
        {
            // Mobile platforms
            if (string.IsNullOrEmpty(SelectedProductId))
            {
                return;
            }

            if (RefuseTapOnEndedSale(SelectedProductId))
                return;
            // The id is copied into a local before the await, so the purchase uses the product
            // whose terms were captured even if the selection changes meanwhile.
            var productId = SelectedProductId;
            var terms = OfferTermsOf(productId);
            await TryTrackOfferEventAsync(
                PaywallAction.FreeTrialInitiated, soldUnder: SoldUnder(productId));
            if (!IsCurrentSession(session) || !StillOffers(productId, terms))
                return;
            await PurchaseSelectedMobileProductCore(productId);
        }
    }

    /// <summary>
    /// Starts a desktop trial for the tier passed as the command parameter. A null or empty
    /// parameter is ignored. It uses the same session and terms check as StartFreeTrial, then
    /// selects the tier and runs PurchaseStripe.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartPurchase))]
    private async Task StartDesktopFreeTrialProduct(string? tierId)
    {
        if (!TryEnsureLaunchAccount()) return;
        if (string.IsNullOrEmpty(tierId)) return;
        if (RefuseTapOnEndedSale(tierId))
            return;
        var session = _sessionId;
        var terms = OfferTermsOf(tierId);
        await TryTrackOfferEventAsync(
            PaywallAction.FreeTrialInitiated, soldUnder: StripeSoldUnder(tierId));
        if (!IsCurrentSession(session) || !StillOffers(tierId, terms))
            return;
        SelectedProductId = tierId;
        await PurchaseStripe(tierId);
    }

    /// <summary>
    /// The mobile counterpart of StartDesktopFreeTrialProduct. After the session and terms check it
    /// selects the product and routes it to the platform's sale path.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartPurchase))]
    private async Task StartMobileFreeTrialProduct(string? productId)
    {
        if (!TryEnsureLaunchAccount()) return;
        if (string.IsNullOrEmpty(productId)) return;
        if (RefuseTapOnEndedSale(productId))
            return;
        
        var session = _sessionId;
        var terms = OfferTermsOf(productId);
        await TryTrackOfferEventAsync(
            PaywallAction.FreeTrialInitiated, soldUnder: SoldUnder(productId));
        if (!IsCurrentSession(session) || !StillOffers(productId, terms))
            return;
        
        SelectedProductId = productId;
        await PurchaseSelectedMobileProductCore(productId);
    }

    /// <summary>
    /// Starts a trial for the product that is already selected, so the selection is not written
    /// again.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task StartSelectedMobileFreeTrial()
    {
        if (!TryEnsureLaunchAccount()) return;
        var productId = SelectedProductId;
        if (string.IsNullOrEmpty(productId)) return;
        if (RefuseTapOnEndedSale(productId))
            return;
        var session = _sessionId;
        var terms = OfferTermsOf(productId);
        await TryTrackOfferEventAsync(
            PaywallAction.FreeTrialInitiated, soldUnder: SoldUnder(productId));
        if (!IsCurrentSession(session) || !StillOffers(productId, terms))
            return;
        await PurchaseSelectedMobileProductCore(productId);
    }

    /// <summary>
    /// Sends the selected product to PurchaseIos whatever the platform.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task PurchaseSelectedProduct()
    {
        if (!TryEnsureLaunchAccount()) return;
        if (string.IsNullOrEmpty(SelectedProductId))
        {
            return;
        }

        await PurchaseIos(SelectedProductId);
    }

    /// <summary>
    /// Sends the selected product to PurchaseStripe.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task PurchaseSelectedStripeProduct()
    {
        if (!TryEnsureLaunchAccount()) return;
        if (string.IsNullOrEmpty(SelectedProductId))
        {
            return;
        }

        await PurchaseStripe(SelectedProductId);
    }

    /// <summary>
    /// Prefers the base offer, the one with a null OfferId. Failing that, it takes the first offer
    /// that SaleOfferIds does not recognise as a sale. For offers [sale id, null id] the null-id
    /// offer wins whatever its position; with no matching offer the result is null.
    /// </summary>
    private static string? RegularOfferToken(AndroidSubscriptionProduct product)
    {
        var offer = product.Offers.FirstOrDefault(o => o.OfferId is null)
            ?? product.Offers.FirstOrDefault(o => !SaleOfferIds.IsSaleOfferId(o.OfferId));
        return offer?.OfferToken;
    }

    /// <summary>
    /// Starts a Google Play purchase. With no Android payment service present nothing happens;
    /// otherwise it runs the same guard chain as the other stores, then hands off to
    /// PurchaseAndroidCore.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanStartPurchase))]
    private async Task PurchaseAndroid(string productId)
    {
        if (!TryEnsureLaunchAccount()) return;
        if (_androidPaymentService is null) return;
        // A payer who is already on a paid plan moves between the cards instead of
        // buying a duplicate subscription.
        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(productId);
            return;
        }
        // No purchase for a product we weren't offering.
        if (!IsOfferedProduct(productId))
        {
            return;
        }
        if (PurchaseBlockedByProvider(out var blocked))
        {
            StatusMessage = blocked;
            return;
        }
        if (RefuseTapOnEndedSale(productId))
            return;
        if (!TryBeginPurchaseOperation(out var context))
            return;

        await PurchaseAndroidCore(productId, context);
    }

    /// <summary>
    /// Runs inside RunStorePurchaseGuarded for Google Play, with the same initialStatus fallback as
    /// PurchaseIosCore.
    /// </summary>
    private Task PurchaseAndroidCore(string productId, PurchaseOperationContext context, string? initialStatus = null)
        => RunStorePurchaseGuarded(context, StoreProvider.Android, asTrialSwitch: false,
            operation: "Google Play purchase", launchFailureNotice: AndroidLaunchFailureNotice, async attempt =>
            {
                StatusMessage = initialStatus ?? ProcessingPurchaseStatus;
                await TrackSubscriptionSelectedAsync(productId, "android", SoldUnder(productId));
                if (!EnsurePurchaserSignedIn(context)) return;
                var purchase = await _androidPaymentService.Purchase(productId, context.Token);
                // If a newer attempt owns the operation when the store answers, this attempt
                // returns here.
                if (!OwnsPurchaseOperation(context)) return;

                if (purchase.IsError)
                {
                    // IsAcceptedPendingVerification decides whether the error still means the
                    // payment was taken. If so, the operation completes in the awaiting-recovery
                    // state.
                    if (IsAcceptedPendingVerification(purchase.Error))
                    {
                        attempt.StoreAccepted = true;
                        // The payment is accepted; the role is not visible yet.
                        CompleteAcceptedPurchaseAwaitingRecovery(context,
                            status: "Google Play accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.",
                            activatedNotice: null);
                        return;
                    }
                    else
                    {
                        ShowTransientStatus(purchase.Error.GetUserMessage());
                        CompletePurchaseOperation(context); // owns the bundle — dispose it
                        return;
                    }
                }

                // Set before linking, as in the App Store path.
                attempt.StoreAccepted = true;
                await LinkAndroidPurchaseAndClose(context, asTrialSwitch: false, AcceptedPurchaseActivatedNotice);
            });

    /// <summary>
    /// Restores Google Play purchases. It does nothing without a payment service and otherwise
    /// mirrors RestoreIosPurchases.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRestorePurchases))]
    private async Task RestoreAndroidPurchases()
    {
        if (!TryEnsureLaunchAccount()) return;
        if (_androidPaymentService is null) return;
        if (!TryBeginPurchaseOperation(out var context, allowWhileAwaitingRecovery: true)) return;

        StatusMessage = "Restoring purchases...";
        var restore = await _androidPaymentService.RestorePurchase(context.Token);
        if (!OwnsPurchaseOperation(context)) return;
        await restore.Match(
                success: async (validation) =>
                {
                    await LinkAndroidPurchaseAndClose(context, asTrialSwitch: false, AcceptedPurchaseActivatedNotice);
                },
                failure: error =>
                {
                    StatusMessage = error.GetUserMessage();

                    return Task.CompletedTask;
                });
    }

    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task PurchaseSelectedAndroidProduct()
    {
        if (!TryEnsureLaunchAccount()) return;
        if (string.IsNullOrEmpty(SelectedProductId))
        {
            return;
        }

        await PurchaseAndroid(SelectedProductId);
    }

    [RelayCommand(CanExecute = nameof(CanPurchaseSelectedProduct))]
    private async Task PurchaseSelectedMobileProduct()
    {
        if (!TryEnsureLaunchAccount()) return;
        var productId = SelectedProductId;
        if (string.IsNullOrEmpty(productId))
        {
            return;
        }

        await PurchaseSelectedMobileProductCore(productId);
    }

    /// <summary>
    /// IsAndroidProbe picks the Google Play sale path. Every other platform goes to the App Store
    /// sale path.
    /// </summary>
    private async Task PurchaseSelectedMobileProductCore(string productId)
    {
        if (IsAndroidProbe())
        {
            await PurchaseSelectedAndroidSale(productId);
            return;
        }

        await PurchaseSelectedIosSale(productId);
    }

    [RelayCommand(CanExecute = nameof(CanRestorePurchases))]
    private async Task RestoreMobilePurchases()
    {
        if (!TryEnsureLaunchAccount()) return;
        var session = _sessionId;
        // IsBusy is set before the gate and cleared in finally, so the busy state ends on every
        // exit, including a refused gate.
        IsBusy = true;
        PurchaseOperationContext context = default;
        try
        {
            // Restore is serialized through the same gate as purchase.
            if (!TryBeginPurchaseOperation(out context, allowWhileAwaitingRecovery: true))
            {
                return;
            }

            if (IsAndroidProbe())
            {
                // ConfigureAwait(true) resumes on the captured context, so the property writes in
                // finally run there as well.
                await RestoreAndroidPurchases().ConfigureAwait(true);
            }
            else
            {
                await RestoreIosPurchases().ConfigureAwait(true);
            }
        }
        finally
        {
            // Restore's operation owns (and disposes) the bundle; release the gate only
            // if no later attempt has taken a new one.
            if (IsCurrentSession(session))
                CompletePurchaseOperation(context);
            IsBusy = false;
        }
    }

    /// <summary>
    /// Upgrade counts as a plan change too, so in both modes the purchase commands go to
    /// ExecutePlanChange.
    /// </summary>
    public bool IsPlanChangeSession =>
        LaunchMode is PaywallLaunchMode.PlanChange or PaywallLaunchMode.Upgrade;

    /// <summary>
    /// At least two items are needed, and SingleProduct mode hides the selector whatever the count.
    /// </summary>
    public bool ShowPlanSelector =>
        PlanSelectorItems.Count > 1 && LaunchMode != PaywallLaunchMode.SingleProduct;

    /// <summary>
    /// True only in a plan-change session that is not lifting an offer, with a current plan that is
    /// not free and has a name.
    /// </summary>
    private bool ShowsCurrentPlan =>
        IsPlanChangeSession
        && !_launchContext.RequiresLiftingOffer
        && _currentPlan is { IsFree: false, Name: not null };

    public IReadOnlyList<PlanSelectionItem> PlanSelectorItems
    {
        get
        {
            // AvailablePlans is returned unchanged unless the current plan should be shown and no
            // item in it is flagged current.
            if (!ShowsCurrentPlan || _currentPlan is not { } current || AvailablePlans.Any(p => p.IsCurrent))
            {
                return AvailablePlans;
            }

            // The extra item is built from the current plan's key, name and rank, with a missing
            // rank taken as 0. With available ranks 1 and 3 and a current rank of 2, the list
            // becomes 1, 2, 3; a null rank puts it first.
            var currentItem = new PlanSelectionItem(current.Key, current.Name, current.Rank ?? 0, true, false, false);
            return AvailablePlans.Append(currentItem).OrderBy(item => item.Rank).ToList();
        }
    }

    /// <summary>
    /// The card shows when no plan key is selected or the selected key is the current plan's.
    /// </summary>
    public bool ShowCurrentPlanCard =>
        ShowsCurrentPlan && (SelectedPlanKey == null || SelectedPlanKey == _currentPlan?.Key);

    public string? CurrentPlanCardTitle
    {
        get
        {
            if (!ShowsCurrentPlan)
            {
                return null;
            }

            // The title comes from the mobile product title for the current tier id, then the
            // catalogue tier name, then the plan name, and stops at the first one that is not
            // null.
            var tierId = _launchContext.AccountPlan?.CurrentTierId;
            return _catalogMobileProducts.FirstOrDefault(p => p.Id == tierId)?.Title
                ?? _catalogTiers.FirstOrDefault(t => t.TierId == tierId)?.Name
                ?? _currentPlan?.Name;
        }
    }

    /// <summary>
    /// Plan selection is enabled under the same condition as starting a purchase.
    /// </summary>
    public bool CanSelectPlan => CanStartPurchase;

    public string? PlanChangeInformation
    {
        get
        {
            // Null outside plan-change sessions, so no plan-change text is shown.
            if (!IsPlanChangeSession)
            {
                return null;
            }

            var currentName = _currentPlan?.Name;
            // For a plan named "Pro" with timing text T, this gives "You are on Belrirel Pro. T".
            // Without timing, only the first sentence is returned.
            var information = currentName != null
                ? "You are on Belrirel " + currentName + "."
                : "You are on a paid Belrirel plan.";
            var timing = SelectedChangeTiming;
            return timing == null ? information : information + " " + timing;
        }
    }

    private string? SelectedChangeTiming
    {
        get
        {
            // The timing text depends on who manages the current plan. A missing account plan or
            // any other provider gives null.
            switch (_launchContext.AccountPlan?.ManagementProvider)
            {
                case PlanManagementProvider.Stripe:
                    // For Stripe, the selected product is looked up among SubscriptionTiers and
                    // its change terms become the timing text. An empty selection gives null.
                    var productId = SelectedProductId;
                    return string.IsNullOrEmpty(productId)
                        ? null
                        : StripeInformationOf(StripeTermsOf(SubscriptionTiers.FirstOrDefault(t => t.TierId == productId)));
                case PlanManagementProvider.AppStore:
                    return AppStoreChangeTiming();
                case PlanManagementProvider.GooglePlay:
                    return GooglePlayChangeTiming();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Maps each Stripe change-terms value to its notice. Null or an unlisted value gives null, so
    /// PlanChangeInformation adds no timing sentence.
    /// </summary>
    private static string? StripeInformationOf(StripeChangeTerms? terms) => terms switch
    {
        StripeChangeTerms.TrialFree => TrialFreeInformation,
        StripeChangeTerms.TrialUpgrade => TrialUpgradeInformation,
        StripeChangeTerms.TrialUncertain => TrialUncertainNotice,
        StripeChangeTerms.ChargedNow => AppliesNowWithChargeNotice,
        StripeChangeTerms.AtPeriodEnd => AppliesAtPeriodEndNotice,
        _ => null,
    };
}
