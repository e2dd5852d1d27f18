using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Paywall
{
    public partial class PaywallViewModel : RequestViewModelBase<bool>
    {
        string SaleRenewalPriceDescription(Product product, SubscriptionTierV2? tier, string? salePrice)
        {
            if (LaunchMode != PaywallLaunchMode.TrialWithSale || salePrice is null)
            {
                return null;
            }

            return FormatMobileFreeTrialPriceLine(product, tier, salePrice);
        }

        static List<MobilePlanProductDisplay> ToMobilePlanProductModels(
            IEnumerable<Product> products,
            IReadOnlyDictionary<string, SubscriptionTierV2> tierLookup)
        {
            return products.Select(product =>
            {
                // An unmatched product keeps tier null, so the name falls back to the product
                // title and PlanKey stays null.
                tierLookup.TryGetValue(product.Id, out SubscriptionTierV2? tier);

                return new MobilePlanProductDisplay(
                    Product: product,
                    Title: tier?.Name ?? product.Title,
                    TrialDescription: FormatMobileFreeTrialTrialLine(tier),
                    PriceDescription: FormatMobileFreeTrialPriceLine(product, tier, null),
                    Badge: tier?.Badge,
                    SavingsDescription: tier?.SavingsDescription,
                    SaleFormattedPrice: null,
                    PlanKey: tier is null ? null : PlanCatalogPolicy.PlanKeyOf(tier),
                    SaleOfferId: null,
                    SaleOfferIsTrialVariant: false);
            }).ToList();
        }

        void SelectDefaultMobileProduct()
        {
            // Preference order is the monthly product, then the first mobile card, then the first
            // product. The result is null when none exist, and SwitchDefaultInsteadOf may
            // substitute another id.
            string firstOption = MonthlyProduct?.Id ?? MobilePlanProducts.FirstOrDefault()?.Id ?? Products.FirstOrDefault()?.Id;
            SelectedProductId = SwitchDefaultInsteadOf(firstOption) ?? firstOption;
        }

        #region Methods
        public override bool ProduceResult()
        {
            return _result;
        }

        public void StartNewSession(PaywallReason reason, PaywallLaunchMode mode = PaywallLaunchMode.Standard)
        {
            StartNewSession(reason, mode, PaywallLaunchContext.None);
        }

        public void StartNewSession(
            PaywallReason reason,
            PaywallLaunchMode mode,
            PaywallLaunchContext context)
        {
            // If a critical operation of the previous session is still running, its token source
            // is neither cancelled nor disposed, so that operation can finish; the field is
            // replaced either way.
            if (!HasCriticalOperationInFlight(_sessionId))
            {
                _cts.Cancel();
                _cts.Dispose();
            }

            _cts = new CancellationTokenSource();
            _result = false;
            _timeToFirstAction = null;
            _paywallReason = reason;
            _stopwatch.Reset();
            _stopwatch.Start();
            // A fresh id orphans every context captured earlier: OwnsPurchaseOperation and
            // IsCurrentSession compare against it, so late results from the old session change
            // nothing.
            _sessionId = Guid.NewGuid();
            _sessionEnded = false;
            SelectedProductId = null;
            SubscriptionTiers = [];
            MobilePlanProducts = [];
            Products = [];
            _hasClosedBeenTracked = false;
            IsPurchasing = false;
            IsLoading = false;
            _acceptedPurchaseAwaitingRecovery = false;
            // This runs after the recovery flag is cleared, and only unregisters the auth message
            // handler when a watch is actually set.
            StopWatchingForAcceptedPurchaseActivation();
            _launchAccountRejected = false;
            RaisePurchaseAvailabilityChanged();
            StatusMessage = string.Empty;
            ShowingPlanSelection = false;
            IsShowcaseExpanded = false;

            ResetSaleSession(mode);
            ResetPlanSession(context);
            CarouselSelectedIndex = GetInitialCarouselSelectedIndex(reason);
        }

        internal void TrackOpened()
        {
            _ = TryTrackAsync(PaywallAction.Opened);
        }

        [RelayCommand]
        private async Task Close()
        {
            await TryClose();
        }

        #region  Legal

        [RelayCommand]
        private async Task OpenPrivacyPolicy()
        {
            await _launcherService.LaunchUriAsync(PaywallLegalUris.PrivacyPolicy);
        }

        [RelayCommand]
        private async Task OpenTermsOfService()
        {
            await _launcherService.LaunchUriAsync(PaywallLegalUris.TermsOfService);
        }
        #endregion

        public override async Task<bool> TryCancel()
        {
            if (HasCriticalOperationInFlight(_sessionId))
            {
                return false;
            }

            // The id is captured before the await. If StartNewSession runs while the close is
            // being tracked, the base cancel is skipped so the new session is not torn down.
            // EndSession itself never changes the id.
            Guid session = _sessionId;
            EndSession();
            await TrackCloseAsync("user_cancelled");

            return session == _sessionId && await base.TryCancel();
        }

        public override async Task<bool> TryClose()
        {
            if (HasCriticalOperationInFlight(_sessionId))
            {
                return false;
            }

            Guid session = _sessionId;
            EndSession();
            await TrackCloseAsync(_result ? "completed" : "user_closed");

            return session == _sessionId && await base.TryClose();
        }

        internal void AbandonUnshownSession()
        {
            EndSession();
        }

        void EndSession()
        {
            // _sessionEnded is set first so every ownership check fails from here on. A new token
            // source replaces the disposed one, so later reads of _cts.Token see a live,
            // uncancelled token.
            _sessionEnded = true;
            _expiryRefreshPending = false;
            StopWatchingForAcceptedPurchaseActivation();
            _cts.Cancel();
            _cts.Dispose();
            _cts = new CancellationTokenSource();
            StopCountdown();
            IsPurchasing = false;
            IsLoading = false;
            StatusMessage = "";
        }

        public bool CanStartPurchase => !IsPurchasing && !_acceptedPurchaseAwaitingRecovery && !_launchAccountRejected;

        public bool CanPurchaseSelectedProduct => CanStartPurchase && !string.IsNullOrEmpty(SelectedProductId);

        /// <summary>
        /// Restore stays available while an accepted purchase awaits recovery; only a new purchase
        /// is blocked.
        /// </summary>
        public bool CanRestorePurchases => !IsPurchasing && !_launchAccountRejected;

        /// <summary>
        /// Every flag feeding these gates must end in this call, or command buttons keep stale
        /// enabled states.
        /// </summary>
        void RaisePurchaseAvailabilityChanged()
        {
            OnPropertyChanged(nameof(CanStartPurchase));
            OnPropertyChanged(nameof(CanPurchaseSelectedProduct));
            OnPropertyChanged(nameof(CanRestorePurchases));
            OnPropertyChanged(nameof(CanExecutePrimaryAction));
            PurchaseStripeCommand.NotifyCanExecuteChanged();
            PurchaseAndroidCommand.NotifyCanExecuteChanged();
            PurchaseIosCommand.NotifyCanExecuteChanged();
            StartDesktopFreeTrialProductCommand.NotifyCanExecuteChanged();
            StartMobileFreeTrialProductCommand.NotifyCanExecuteChanged();
            StartFreeTrialCommand.NotifyCanExecuteChanged();
            StartSelectedMobileFreeTrialCommand.NotifyCanExecuteChanged();
            PurchaseSelectedProductCommand.NotifyCanExecuteChanged();
            PurchaseSelectedStripeProductCommand.NotifyCanExecuteChanged();
            PurchaseSelectedAndroidProductCommand.NotifyCanExecuteChanged();
            PurchaseSelectedMobileProductCommand.NotifyCanExecuteChanged();
            RestoreIosPurchasesCommand.NotifyCanExecuteChanged();
            RestoreAndroidPurchasesCommand.NotifyCanExecuteChanged();
            RestoreMobilePurchasesCommand.NotifyCanExecuteChanged();
            ExecutePrimaryActionCommand.NotifyCanExecuteChanged();
            OnPropertyChanged(nameof(CanSelectPlan));
            SelectPlanCommand.NotifyCanExecuteChanged();
            RaiseGateChanged();
        }

        void CompleteAcceptedPurchaseAwaitingRecovery(
            in PurchaseOperationContext context,
            string status,
            string? activatedNotice = null)
        {
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            // The flag is raised before the operation completes, so clearing IsPurchasing never
            // briefly re-enables purchase. The activation check inside CompletePurchaseOperation
            // returns early here because the watch is set only afterwards.
            _acceptedPurchaseAwaitingRecovery = true;
            RaisePurchaseAvailabilityChanged();
            StatusMessage = status;
            CompletePurchaseOperation(context);

            WatchForAcceptedPurchaseActivation(
                context,
                activatedNotice ?? AcceptedPurchaseActivatedNotice);
        }

        void WatchForAcceptedPurchaseActivation(in PurchaseOperationContext accepted, string activatedNotice)
        {
            // No watch is set when the purchaser already had a valid subscription, because
            // HasValidSubscription could not then prove this purchase activated. Plan changes and
            // Authentication launches are also not watched.
            if (!OwnsPurchaseOperation(accepted) ||
                accepted.PurchaserHadAccess ||
                accepted.StorePlanChangeTarget is not null ||
                accepted.LaunchMode == PaywallLaunchMode.Authentication)
            {
                return;
            }

            _acceptedPurchaseWatch = accepted;
            _acceptedPurchaseActivatedNotice = activatedNotice;
            // The handler is registered once per watch. It is static and reaches the paywall
            // through the recipient argument, so it captures nothing.
            if (!SessionMessenger.IsRegistered<UserAuthChangedMessage>(this))
            {
                SessionMessenger.Register<PaywallViewModel, UserAuthChangedMessage>(this, static (paywall, _) =>
                {
                    paywall.CompleteIfAcceptedPurchaseActivated();
                });
            }
            // The check also runs right away, in case the subscription became valid before the
            // watch was set.
            CompleteIfAcceptedPurchaseActivated();
        }

        void StopWatchingForAcceptedPurchaseActivation()
        {
            if (_acceptedPurchaseWatch is null)
            {
                return;
            }

            _acceptedPurchaseWatch = null;
            SessionMessenger.Unregister<UserAuthChangedMessage>(this);
        }

        void CompleteIfAcceptedPurchaseActivated()
        {
            if (_acceptedPurchaseWatch is not PurchaseOperationContext accepted) return;
            // A watch outlives its purpose once the session changes, recovery is no longer pending
            // or the account was rejected, so it is dropped.
            if (!IsCurrentSession(accepted.SessionId)
                || !_acceptedPurchaseAwaitingRecovery
                || _launchAccountRejected)
            {
                StopWatchingForAcceptedPurchaseActivation();
                return;
            }

            // These are transient, so the watch stays and the next auth change retries.
            if (IsPurchasing
                || !IsPurchaserSignedIn(accepted)
                || !_userSessionManager.HasValidSubscription())
            {
                return;
            }

            // Recovery is still flagged at this point, so it must be allowed explicitly. Beginning
            // an operation sets IsPurchasing, which blocks other purchases during the announce and
            // close.
            if (!TryBeginPurchaseOperation(out PurchaseOperationContext activated, allowWhileAwaitingRecovery: true))
            {
                return;
            }

            StopWatchingForAcceptedPurchaseActivation();
            _logger.LogInformation(
                "An accepted purchase this paywall could not finish was activated meanwhile; closing as purchased");
            AcceptedPurchaseActivation = AnnounceActivatedPurchaseAndCloseAsync(
                activated,
                _acceptedPurchaseActivatedNotice);
        }

        async Task AnnounceActivatedPurchaseAndCloseAsync(
            PurchaseOperationContext context,
            string activatedNotice)
        {
            try
            {
                await AnnouncePurchaseAndClose(context, activatedNotice);
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, "Closing the paywall after an accepted purchase was activated failed");
                // Without this, a failed close would leave IsPurchasing set and the paywall stuck.
                CompletePurchaseOperation(context);
            }
        }

        bool TryBeginPurchaseOperation(
            out PurchaseOperationContext context,
            bool allowWhileAwaitingRecovery = false)
        {
            // TryEnsureLaunchAccount may retire the session when the signed-in account differs
            // from the launch account.
            if (_sessionEnded || IsPurchasing ||
                (_acceptedPurchaseAwaitingRecovery && !allowWhileAwaitingRecovery) ||
                !TryEnsureLaunchAccount())
            {
                context = default;
                return false;
            }

            // Access and user are snapshotted before the purchase, so later checks compare against
            // the state at begin.
            context = new(
                _sessionId,
                _cts.Token,
                _userSessionManager.GetUserId(),
                _paywallReason,
                LaunchMode,
                _saleFallbackUsed,
                null,
                _userSessionManager.HasValidSubscription());
            _purchaseOperationsBegun++;
            IsPurchasing = true;
            return true;
        }

        bool OwnsPurchaseOperation(in PurchaseOperationContext context)
        {
            return !_sessionEnded && context.SessionId == _sessionId;
        }

        bool TryEnsureLaunchAccount()
        {
            if (_sessionEnded || _launchAccountRejected || IsPurchasing) return false;
            if (IsLaunchAccountSignedIn()) return true;

            RetireForAccountChange();
            return false;
        }

        bool EnsurePurchaserSignedIn(in PurchaseOperationContext context)
        {
            if (!OwnsPurchaseOperation(context))
            {
                return false;
            }
            if (IsPurchaserSignedIn(context))
            {
                return true;
            }

            CompletePurchaseOperation(context);
            RetireForAccountChange();
            return false;
        }

        async Task<string?> PurchaserTokenAsync(PurchaseOperationContext context)
        {
            // Ownership and sign-in are re-checked after the await, because the session or account
            // may have changed while the session refreshed.
            if (!await _userSessionManager.EnsureUnexpiredSessionAsync(context.Token))
            {
                return null;
            }
            return OwnsPurchaseOperation(context) &&
                   IsPurchaserSignedIn(context) &&
                   context.UserId is { } userId &&
                   _userSessionManager.TryGetAccountBoundAccessToken(userId, out string? token) ? token : null;
        }

        void EndRestoreWithoutPurchaserToken(in PurchaseOperationContext context)
        {
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            // The same account with no token gets a sign-in prompt. A different account retires
            // the session.
            if (IsPurchaserSignedIn(context))
            {
                StatusMessage = RestoreSignInAgainNotice;
                CompletePurchaseOperation(context);
                return;
            }

            CompletePurchaseOperation(context);
            RetireForAccountChange();
        }
        #endregion

        void RetireForAccountChange()
        {
            // Runs at most once per session. A second account-change signal keeps the first
            // scheduled close.
            if (_sessionEnded || _launchAccountRejected) return;

            _launchAccountRejected = true;
            _result = false;
            StatusMessage = AccountChangedNotice;
            RaisePurchaseAvailabilityChanged();
            LaunchAccountRetirement = CloseAfterAccountChangeAsync(_sessionId, _cts.Token);
        }

        async Task CloseAfterAccountChangeAsync(Guid session, CancellationToken token)
        {
            try
            {
                // The delay uses the session's token, so ending or replacing the session cancels
                // the close. IsCurrentSession then guards against a session ended without
                // cancellation.
                await Task.Delay(1500, token);
                if (IsCurrentSession(session))
                {
                    await TryClose();
                }
            }
            catch (OperationCanceledException)
            {
                // A newer paywall session owns the next close decision.
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, "Closing the paywall after an account change failed");
            }
        }

        bool IsCurrentSession(Guid session) => !_sessionEnded && session == _sessionId;
        /// <summary>
        /// A load owns the session only while no purchase is in flight.
        /// </summary>
        bool OwnsLoadSession(Guid session) => IsCurrentSession(session) && !IsPurchasing;

        void CompletePurchaseOperation(in PurchaseOperationContext context)
        {
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            IsPurchasing = false;
            // An expiry refresh requested during a purchase is deferred until the operation ends,
            // and then runs once with the status current at that moment.
            if (_expiryRefreshPending)
            {
                _expiryRefreshPending = false;
                LastExpiryRefresh = RefreshTiersAfterExpiryAsync(context.SessionId, StatusMessage, IsStatusMessageTransient);
            }

            // Ending an operation may be what unblocked a pending activation (IsPurchasing was
            // false-gated).
            CompleteIfAcceptedPurchaseActivated();
        }

        public Task LoadStripeSubscriptionPlans(CancellationToken token = default)
        {
            return RunCoalescedLoad(PaymentPlatform.Stripe, LoadUpgradeAsync, token);
        }

        public Task LoadIosProducts(CancellationToken token = default)
        {
#if PENDING_FEATURES // the App Store catalog load waits for the mobile halves (README: Left out of the build)
            return RunCoalescedLoad(PaymentPlatform.Ios, LoadIosProductsCore, token);
#else
            throw new PlatformNotSupportedException("App Store products load only in the iOS app.");
#endif
        }

        public Task LoadAndroidProducts(CancellationToken token = default)
        {
#if PENDING_FEATURES // the Google Play catalog load waits for the mobile halves (README: Left out of the build)
            return RunCoalescedLoad(PaymentPlatform.Android, LoadAndroidProductsCore, token);
#else
            throw new PlatformNotSupportedException("Google Play products load only in the Android app.");
#endif
        }

        /// <summary>
        /// Only one catalog load is tracked at a time. A call for the same session and platform
        /// joins the unfinished load and gets the same task. A different platform or session
        /// replaces the entry. A joining caller's token is not used; the load runs under the token
        /// of the caller that started it.
        /// </summary>
        Task RunCoalescedLoad(
            PaymentPlatform platform,
            Func<Guid, CancellationToken, Task> core,
            CancellationToken token)
        {
            CatalogLoadEntry entry;
            using (_catalogLoadGate.EnterScope())
            {
                if (_activeCatalogLoad is { } active &&
                    active.Session == _sessionId &&
                    active.Platform == platform &&
                    !active.Proxy.Task.IsCompleted)
                {
                    return active.Proxy.Task;
                }

                entry = new CatalogLoadEntry(
                    _sessionId,
                    platform,
                    new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));
                _activeCatalogLoad = entry;
            }

            _ = Core(core, entry, token);
            return entry.Proxy.Task;
        }

        /// <summary>
        /// Runs a coalesced load for its session and settles the proxy every joined caller awaits.
        /// </summary>
        async Task Core(Func<Guid, CancellationToken, Task> core, CatalogLoadEntry entry, CancellationToken token)
        {
            try
            {
                await core(entry.Session, token);
                entry.Proxy.TrySetResult();
            }
            catch (Exception exception)
            {
                entry.Proxy.TrySetException(exception);
            }
        }

        async Task TryTrackAsync(
            PaywallAction action,
            Dictionary<string, string>? properties = null,
            bool stampSelectedPlanPromotion = true)
        {
            try
            {
                await TrackAsync(action, properties, stampSelectedPlanPromotion);
            }
            catch (Exception exception)
            {
                // Analytics failures are logged and never reach the caller.
                _logger.LogWarning(exception, "Paywall outcome analytics failed for {Action}", action);
            }
        }

        Task TryTrackOfferEventAsync(
            PaywallAction action,
            PromotionDisplayModel? soldUnder,
            Dictionary<string, string>? properties = null)
        {
            properties ??= [];
            // With a uniform promotion, the event is attributed to the current Promotion;
            // otherwise it goes to the promotion the offer was sold under. Stamping is turned off
            // below so TrackAsync does not overwrite this promotion_id.
            PromotionDisplayModel? attributed = _uniformPromotion is not null ? Promotion : soldUnder;
            if (attributed is not null)
            {
                properties["promotion_id"] = attributed.Id.ToString();
            }

            return TryTrackAsync(action, properties, stampSelectedPlanPromotion: false);
        }

        /// <summary>
        /// The promotion an offer is sold under, when the offer currently has a sale price. Null otherwise.
        /// </summary>
        PromotionDisplayModel? SoldUnder(string offerId)
        {
            if (!OfferHasSalePrice(offerId))
            {
                return null;
            }

            return PromotionOfOffer(offerId);
        }

        /// <summary>
        /// The promotion a Stripe tier is sold under; null for a free-trial checkout.
        /// </summary>
        PromotionDisplayModel? StripeSoldUnder(string tierId)
        {
            // A free-trial checkout carries no sale, so it is attributed to no promotion.
            return CheckoutIntentFor(tierId) != CheckoutIntentV2.Trial
                ? SoldUnder(tierId)
                : null;
        }

        Task TrackSubscriptionSelectedAsync(string identifier, string provider, PromotionDisplayModel? soldUnder)
        {
            var dictionary = new Dictionary<string, string>
            {
                ["subscription_provider"] = provider,
                ["subscription_identifier"] = identifier
            };
            return TryTrackOfferEventAsync(PaywallAction.SubscriptionSelected, soldUnder, dictionary);
        }

        async Task TrackCloseAsync(string closeReason)
        {
            // Closed is tracked once per session. StartNewSession clears the flag.
            if (_hasClosedBeenTracked)
            {
                return;
            }

            _hasClosedBeenTracked = true;

            var dictionary = new Dictionary<string, string>
            {
                ["close_reason"] = closeReason,
                ["purchase_result"] = _result ? "purchased" : "not_purchased",
                ["total_session_time_ms"] = _stopwatch.ElapsedMilliseconds.ToString()
            };
            await TryTrackAsync(PaywallAction.Closed, dictionary);
        }

        async Task TrackAsync(
            PaywallAction action,
            Dictionary<string, string>? properties = null,
            bool stampSelectedPlanPromotion = true)
        {
            properties ??= [];

            // Recorded once, on the first event that is a user action. For example, opened at 0
            // and a first tap at 4200 ms sends "4200" on that tap's event only.
            if (_timeToFirstAction is null
                && action != PaywallAction.Opened
                && action != PaywallAction.ProductsLoaded
                && action != PaywallAction.PromotionViewed)
            {
                _timeToFirstAction = _stopwatch.ElapsedMilliseconds;
                properties["time_to_first_action_ms"] = _timeToFirstAction.Value.ToString();
            }

            // These common keys overwrite any caller-supplied keys of the same name.
            properties["reason"] = _paywallReason.ToString();
            properties["paywall_session_id"] = _sessionId.ToString();
            properties["launch_mode"] = LaunchMode.ToString();
            properties["fallback_used"] = _saleFallbackUsed.ToString();

            if (stampSelectedPlanPromotion && Promotion is { } promotion)
            {
                properties["promotion_id"] = promotion.Id.ToString();
            }

            await _analyticsReporter.ReportPaywallActivity(action, _paywallReason, properties);
        }

        #region Offer terms, confirmation, and finish guards

        /// <summary>The terms one offered product resolves to right now on its own platform catalog.</summary>
        OfferTerms OfferTermsOf(string offerId)
        {
            Guid? soldUnder = PromotionOfOffer(offerId)?.Id;
            bool trialEligible = IsCheckoutTrialEligibleFor(offerId);
            CheckoutIntentV2 route = CheckoutIntentFor(offerId);
            // Mobile cards take precedence whenever any exist; otherwise Stripe tiers are used. An
            // offer found in neither yields null terms.
            if (MobilePlanProducts.Count > 0)
            {
                MobilePlanProductDisplay? card = MobilePlanProducts.FirstOrDefault(p => p.Id == offerId);
                return new OfferTerms(
                    soldUnder,
                    card?.SaleOfferId,
                    card?.SaleOfferIsTrialVariant ?? false,
                    card?.SaleFormattedPrice,
                    card?.Price,
                    card?.TrialDescription,
                    trialEligible,
                    route);
            }

            SubscriptionTierModel? tier = SubscriptionTiers.FirstOrDefault(t => t.TierId == offerId);
            // Invariant formatting keeps the terms equal across calls regardless of the current
            // culture.
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            return new OfferTerms(
                soldUnder,
                SaleOfferId: null,
                SaleOfferIsTrialVariant: false,
                tier?.SaleDisplayPrice?.ToString(invariant),
                tier?.DisplayPrice.ToString(invariant),
                tier?.TrialLengthDays.ToString(invariant),
                trialEligible,
                route);
        }

        /// <summary>Whether one offered product resolves to the same terms it did at the tap (see `OfferTermsOf`).</summary>
        bool StillOffers(string offerId, OfferTerms atTap)
        {
            // Record equality compares every term, so a changed price, sale, trial, eligibility or
            // route since the tap makes this false.
            return IsOfferedProduct(offerId) && OfferTermsOf(offerId) == atTap;
        }

        /// <summary>The terms collapsed to a quote: the promotion and sale price are kept only when the sale applies, and the route is neutral.</summary>
        static OfferTerms Quote(OfferTerms terms, bool appliesSale)
        {
            // For example, with a sale price of 4.99 and appliesSale false, the promotion and sale
            // price are both cleared. The route is always reset to default.
            bool sale = appliesSale && terms.SalePrice is not null;
            return terms with
            {
                PromotionId = sale ? terms.PromotionId : null,
                SalePrice = sale ? terms.SalePrice : null,
                Route = default
            };
        }

        #endregion
    }
}
