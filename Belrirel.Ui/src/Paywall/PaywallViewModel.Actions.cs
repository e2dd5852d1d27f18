using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Dialogs;
using SharedPlanCatalog = Belrirel.Ui.Shared.Paywall.PlanCatalog;
using Belrirel.Results;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Features.Onboarding;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.StripePayments.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    private enum AppStoreOwnership
    {
        Holds = 0,
        DoesNotHold = 1,
        CouldNotCheck = 2,
        PaymentsNotAvailable = 3,
    DifferentPlan,
    HoldsCurrentPlan
}

    private enum StoreProvider
    {
        Android = 0,
        Ios = 1,
    }

    private enum StripeChangeTerms
    {
        TrialFree = 0,
        TrialUpgrade = 1,
        TrialUncertain = 2,
        ChargedNow = 3,
        AtPeriodEnd = 4,
    }

    internal enum StripeTrialChangeKind
    {
        Free = 0,
        ChargeNow = 1,
        MayChargeNow = 2,
    }

    /// <summary>
    /// Does nothing while a purchase is running. The session id lets a newer load supersede this
    /// one, so a stale response never overwrites state that a newer load has set.
    /// </summary>
    public async Task LoadUpgradeAsync(System.Guid session, CancellationToken token)
    {
        if (IsPurchasing)
        {
            return;
        }

        IsLoading = true;
        SetLoaderStatus(LoadingPlansStatus);

        try
        {
            Result<SubscriptionPlansSnapshot, ApiError> result;
            if (_sessionPlansEnabled)
            {
                result = await _salesApiClient.GetSubscriptionPlansAsync(PaymentPlatform.Stripe, true, token);
            }
            else
            {
                result = await _salesApiClient.GetSubscriptionPlansAsync(PaymentPlatform.Stripe, token);
            }

            // Another load may have started during the await. Only the session that still owns the
            // load may apply results or report failure.
            if (OwnsLoadSession(session) is false)
            {
                return;
            }

            if (result.IsError)
            {
                ShowStripeLoadFailure();
                _logger.LogError(result.Error.Exception, "Failed to load subscription plan: {Details} {Kind} {StatusCode}", result.Error.Details, result.Error.Kind, result.Error.StatusCode);
                return;
            }

            SubscriptionPlansSnapshot snapshot = result.Value;
            // Only the tiers in this set are offered; null offers every tier.
            var liftingTierIds = LiftingTierIds(snapshot);

            ApplySaleSnapshot(snapshot);
            SubscriptionTiers = ToSubscriptionTierModels(snapshot).Where(paid => liftingTierIds is null || liftingTierIds.Contains(paid.TierId)).ToList();
            RaiseSaleStateChanged();

            // Stored as the inverse of eligibility: a user who is not eligible for a trial is
            // treated as having had one.
            HasUserHadFreeTrial = snapshot.IsFreeTrialEligible is false;
            ApplyPlanCatalog(snapshot);

            // A Stripe switch session keeps its current selection. An empty tier list leaves the
            // selection unchanged.
            if (IsStripeSwitchSession is false && SubscriptionTiers.Count > 0)
            {
                // A plan change defaults to the tier with the user's current billing cadence, and
                // falls back to the first tier when none matches.
                SelectedProductId = (IsPlanChangeSession ? SubscriptionTiers.FirstOrDefault(t => t.Cadence == CurrentBillingCadence) : null)?.TierId ?? SubscriptionTiers[0].TierId;
            }

            ClearTransientStatus();
            ShowNoPlanChangeNoticeIfNothingOffered();
        }
        catch (Exception exception)
        {
            if (OwnsLoadSession(session) is false)
            {
                return;
            }

            ShowStripeLoadFailure();
            _logger.LogError(exception, "Failed to load subscription plan");
        }
        finally
        {
            // Only the current session clears the spinner, so a superseded load cannot hide the
            // indicator of the load that replaced it.
            if (IsCurrentSession(session))
            {
                IsLoading = false;
            }
        }
    }

    [RelayCommand]
    private async Task PurchaseSubscriptionAndroidAsync(string productId)
    {
        if (_androidPaymentService is null)
            return;

        MobilePlanProductDisplay? display = SelectedSaleDisplay(productId);
        if (display is null)
            return;

        // A null behavior means this change cannot be made in the app, so the user is sent to
        // Google Play instead.
        AndroidReplacementBehavior? replacementBehavior = AndroidReplacementTo(productId);
        if (replacementBehavior is null)
        {
            StatusMessage = ManageInGooglePlayNotice;
            return;
        }

        AndroidReplacementBehavior behavior = replacementBehavior.Value;

        PromotionDisplayModel? promotion = PromotionOfOffer(display.Id);

        if (RefuseTapOnEndedSale(display.Id, promotion))
            return;

        // The promotion applies only when the product has a sale offer token. Otherwise the
        // regular offer token is used.
        PromotionDisplayModel? soldUnder = display.SaleOfferToken is null ? null : promotion;

        string? saleOfferToken = soldUnder is null ? null : display.SaleOfferToken;

        string? offerToken = saleOfferToken ?? display.RegularOfferToken;

        if (offerToken is null)
        {
            StatusMessage = ProductsLoadFailureNotice;
            return;
        }

        if (!TryBeginPurchaseOperation(out PurchaseOperationContext context, false)) //Prevents sending this request twice
            return;
        
        context = context with { StorePlanChangeTarget = productId };

        await RunStorePurchaseGuarded(context, StoreProvider.Android, false, "Google Play plan change", AndroidLaunchFailureNotice, async (StorePurchaseAttempt attempt) =>
        {
#if PENDING_FEATURES // the Google Play plan-change flow waits for the mobile halves (README: Left out of the build)
            AndroidReplacementPurchase replacement = new(ActivePlanToken!, offerToken, behavior);

            PurchaseResult result;
            if (ManageSignals.HandleSwitchCase() is Triggered.Nonderanged && saleOfferToken is not null)
            {
                // Captured so the callback can compare the token the flow reports. Any difference
                // marks the switch status as invalidated.
                string saleTokenSnapshot = saleOfferToken;

                result = await PlayLaunchFlow.LaunchPlanChangeAsync(replacement, saleTokenSnapshot, attempt.Tracking.ToString(), () => !IsPurchaseStale(attempt.Context) && OwnsSwitchRow && !string.Equals(SelectedProductId, productId, StringComparison.Ordinal), ClearFailureMessages, (snapshot) => _switchStatusInvalidated = !string.Equals(snapshot, saleTokenSnapshot, StringComparison.Ordinal));
            }
            else
            {
                result = await LaunchPlanChangeIfStaged(replacement, saleOfferToken, attempt.Tracking.ToString());
            }

            // Acknowledged only if this attempt is still current and the session still owns the
            // switch row.
            if (!IsPurchaseStale(attempt.Context) && IsPlanChangeSession && OwnsSwitchRow)
            {
                AcknowledgeBuyStatusChange();
            }
            await RunPurchaseFinishingSequence(result, attempt.Tracking);
#else
            // Until then the change is made in Google Play itself.
            StatusMessage = ManageInGooglePlayNotice;
            CompletePurchaseOperation(context);
            await Task.CompletedTask;
#endif
        });
    }

    [RelayCommand]
    private async Task PurchaseSubscriptionIosAsync(string productId)
    {
        MobilePlanProductDisplay? display = SelectedSaleDisplay(productId);
        PromotionDisplayModel? soldUnder = PromotionOfOffer(productId);
        string? saleOfferId = display?.SaleOfferId;

        if (RefuseTapOnEndedSale(productId, soldUnder))
            return;

        if (!TryBeginPurchaseOperation(out PurchaseOperationContext context, false))
            return;

        // Every outcome other than Holds stops the purchase with a notice matching the reason.
        AppStoreOwnership ownership = await CheckAppStoreOwnershipAsync(context);
        if (ownership != AppStoreOwnership.Holds)
        {
            // If another operation has taken over, its status message and completion are left
            // alone.
            if (!OwnsPurchaseOperation(context))
                return;

            StatusMessage = ownership switch
            {
                AppStoreOwnership.DoesNotHold => AppStoreOwnershipNotice,
                AppStoreOwnership.PaymentsNotAvailable => AppStorePaymentsDisabledNotice,
                _ => AppStoreCheckFailedNotice,
            };

            CompletePurchaseOperation(context);
            return;
        }

        if (!EnsurePurchaserSignedIn(context))
            return;

        if (!await EnsureAppStoreSubscriptionIsTheBuyersAsync(context))
            return;

        context = context with { StorePlanChangeTarget = productId };

        // The promotional path needs a promotion, a resolved display and a sale price. Otherwise
        // the product is bought with no offer.
        if (soldUnder is not null && display is not null && display.HasSalePrice)
        {
            await PurchaseIosPromotionalOfferGuarded(false, productId, soldUnder, saleOfferId, context);
        }
        else
        {
            await PurchaseIosCore(productId, context, null);
        }
    }

    [RelayCommand]
    private async Task RestorePurchaseAsync()
    {
        if (TryEnsureLaunchAccount() is false)
        {
            return;
        }

        await RestoreIosPurchases();
    }

    [RelayCommand]
    private async Task ManageAppleSubscriptionAsync()
    {
        // Runs only in switch mode and never while a purchase is in progress.
        if (IsPurchasing || IsSwitchMode is false)
        {
            return;
        }

        if (TryEnsureLaunchAccount() is false)
        {
            return;
        }

        // Despite the command's name, this runs the Stripe trial-to-sale switch.
        await SwitchStripeTrialToSale();
    }
}
