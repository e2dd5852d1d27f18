/*
 * Runs the App Store promotional-offer purchase, both as a plain sale and as a trial switch, and
 * works out the sale offers, analytics and carousel gate and chip state that the paywall binds to.
 * PurchaseIosPromotionalOffer checks the selection and either repairs the mobile catalog or begins
 * a purchase operation. It then hands off through PurchaseIosPromotionalOfferGuarded to the core,
 * which asks the server for a signature, checks it against the displayed offer and calls the iOS
 * payment service. After each await the core checks that it still owns the operation context and
 * that the purchaser is still signed in. A 409 from the signature server, or an invalid-offer
 * error from the store, falls back once to the normal purchase. The slide helpers map the carousel
 * index to a capability and test it against _planCatalog for each entry in AvailablePlans.
 */
using System.Text.Json;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaTheme;
using Belrirel.Core;
using Belrirel.Results;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore.Errors;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using IosPaymentResult = Belrirel.Results.Result<Belrirel.Ui.Shared.AppStore.Errors.IosPurchaseError>;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// Entry point for both purchase kinds. A trial switch buys Promotion, and a sale buys the
    /// promotion attached to the selected product. Every early return happens before
    /// TryBeginPurchaseOperation, so those paths leave no operation open.
    /// </summary>
    internal async Task PurchaseIosPromotionalOffer(bool asTrialSwitch)
    {
        // A switch request outside switch mode is ignored.
        if (asTrialSwitch && !IsSwitchMode) return;

        // For a switch, the selected card must itself buy the switch. If it does not, the steps
        // below decide between reloading the catalog, leaving the choice to another card, waiting
        // for a listing, or ending the promotion.
        if (asTrialSwitch && Promotion is { } switchOffer)
        {
            var display = SelectedSaleDisplay();
            if (display == null || !BuysTheSwitch(display, switchOffer, needsPlayToken: false))
            {
                // An empty mobile catalog is reloaded rather than treated as the sale being over.
                // The notice is shown again only while the view is still in switch mode and the
                // catalog is still empty.
                if (MobilePlanProducts.Count == 0)
                {
                    await RecoverMobileCatalogAsync(IosCatalogUnavailableNotice, LoadIosProducts,
                        () => IsSwitchMode && MobilePlanProducts.Count == 0);
                    return;
                }
                if (IsLoading) return;   // a load is in flight: its result re-evaluates, never this stale view
                // The selected mobile plan does not buy the switch; another card may.
                if (AnyCardBuysTheSwitch(switchOffer, needsPlayToken: false))
                    return;
                // While retired quotes wait for a store listing, reload the catalog and keep the
                // notice up for as long as that flag stays set.
                if (_retiredQuotesAwaitStoreListing)
                {
                    await RecoverMobileCatalogAsync(IosCatalogUnavailableNotice, LoadIosProducts,
                        () => IsSwitchMode && _retiredQuotesAwaitStoreListing);
                    return;
                }
                // No card buys the switch, so the sale is announced as gone and the promotion ends
                // with reason "offer_unavailable".
                StatusMessage = SaleNoLongerAvailableNotice;
                EndPromotions([switchOffer], "offer_unavailable");
                return;
            }
        }

        var productId = SelectedProductId;
        if (string.IsNullOrEmpty(productId)) return;
        // Only offered product IDs are charged.
        if (!IsOfferedProduct(productId)) return;

        // Picking the promotion by product for a sale means a product with no promotion stops
        // here, before any operation is started.
        var offer = asTrialSwitch
            ? Promotion
            : PromotionOfOffer(productId);
        if (offer == null) return;
        // Captured before any await, so the signature is later compared with the offer shown when
        // the user tapped. A card with no SaleOfferId gives null, and SignedOfferMatchesDisplay
        // rejects null and empty ids, so such a purchase cannot pass that check.
        var expectedOfferId = SelectedSaleDisplay(productId)?.SaleOfferId;
        // From here the context owns the purchase operation, and every later exit path must
        // complete it or hand it on.
        if (!TryBeginPurchaseOperation(out var context, false)) return;

        await PurchaseIosPromotionalOfferGuarded(asTrialSwitch, productId, offer, expectedOfferId, context);
    }

    /// <summary>
    /// Shows the notice, reloads the mobile catalog, and shows the notice again when the
    /// session is still current, nothing is purchasing and the caller still wants it.
    /// </summary>
    private async Task RecoverMobileCatalogAsync(string notice,
        Func<CancellationToken, Task> reload, Func<bool> restoreNotice)
    {
        // A terminal switch state suppresses the notice before the reload as well as after it.
        if (!_switchTerminal)
        {
            SetLoaderStatus(notice);
        }
        // Session and token are captured before the await. If a newer paywall session starts
        // during the reload, the notice is not restored over it.
        var session = _sessionId;
        var ct = _cts.Token;
        await reload(ct);
        // The notice returns only if nothing has taken over the view meanwhile. A running
        // purchase, an accepted purchase awaiting recovery, a terminal switch, or the caller's
        // predicate turning false each keep it away.
        if (IsCurrentSession(session)
            && !(IsPurchasing || _acceptedPurchaseAwaitingRecovery
                 || _switchTerminal || !restoreNotice()))
        {
            SetLoaderStatus(notice);
        }
    }

    private Task PurchaseIosPromotionalOfferGuarded(bool asTrialSwitch, string productId, PromotionDisplayModel promotion,
        string? expectedOfferId, PurchaseOperationContext context)
    {
        // Completing the context here releases the operation begun by the caller, so a missing
        // promotion does not leave it open.
        if (promotion is null)
        {
            CompletePurchaseOperation(context);
            return Task.CompletedTask;
        }
        // The label and launch-failure notice are passed to RunStorePurchaseGuarded. The core
        // receives the StorePurchaseAttempt through this lambda so it can mark store acceptance on
        // it.
        return RunStorePurchaseGuarded(context, StoreProvider.Ios, asTrialSwitch,
            asTrialSwitch ? "App Store trial switch" : "App Store promotional purchase",
            IosPromotionalLaunchFailureNotice,
            attempt => PurchaseIosPromotionalOfferCore(asTrialSwitch, productId, promotion, expectedOfferId, context, attempt));
    }

    private async Task PurchaseIosPromotionalOfferCore(bool asTrialSwitch, string productId, PromotionDisplayModel promotion,
        string? expectedOfferId, PurchaseOperationContext context, StorePurchaseAttempt attempt)
    {
        StatusMessage = ProcessingPurchaseStatus;
        await TrackSubscriptionSelectedAsync(productId, "ios", promotion);
        // Sign-in is checked before any network call. Returning here leaves the context to
        // EnsurePurchaserSignedIn.
        if (!EnsurePurchaserSignedIn(context)) return;
        // The signature request is made for this user id, so a context without one stops here.
        if (context.UserId is not { } purchaser) return;
        // Revalidate before requesting any signature: a switch that is no longer offered is never signed.
        if (asTrialSwitch && SwitchNoLongerOffered(context)) return;

        // Wrapping the call in RunCriticalAsync makes HasCriticalOperationInFlight report true for
        // this session until the signature response arrives or the call throws.
        var signatureResult = await RunCriticalAsync(context, () =>
            _salesApiClient.GetPromotionalOfferSignatureAsync(
                new PromotionalOfferSignatureRequest(promotion.Id, productId),
                purchaser, context.Token));
        // Sign-in is checked again because the user may have signed out while the signature
        // request ran.
        if (!EnsurePurchaserSignedIn(context)) return;

        if (signatureResult.IsError)
        {
            // 409 announces an expired or not-yet-active promotion; the purchase falls back to the
            // normal offer under the fallback notice.
            var conflict = (int)signatureResult.Error.StatusCode.GetValueOrDefault() == 409;
            // A switch has no fallback. A conflict ends its promotion with reason "sale_expired"
            // and records a "signature_conflict" failure.
            if (conflict && asTrialSwitch)
            {
                StatusMessage = SaleNoLongerAvailableNotice;
                CompletePurchaseOperation(context);
                EndPromotions([promotion], "sale_expired");
                await TrackSwitchFailedAsync("ios", "signature_conflict");
                return;
            }
            // The fallback runs at most once. UseSaleFallback is called before the normal
            // purchase, which is presumably what makes _saleFallbackUsed true, so a second
            // conflict in the same session would take the failure branch below.
            if (conflict && !_saleFallbackUsed)
            {
                UseSaleFallback();
                await PurchaseIosCore(productId, context, SaleFallbackNotice);
                return;
            }
            // Any other signature error, or a repeat conflict, shows the launch-failure notice,
            // logs the details and closes the operation.
            StatusMessage = IosPromotionalLaunchFailureNotice;
            _logger.LogError(signatureResult.Error.Exception,
                "Promotional-offer signature failed: {Details} {StatusCode}",
                signatureResult.Error.Details, signatureResult.Error.StatusCode);
            if (asTrialSwitch) await TrackSwitchFailedAsync("ios", "signature_error");
            CompletePurchaseOperation(context);
            return;
        }

        // The offer is checked again after signing, because it may have been withdrawn while the
        // signature was fetched.
        if (asTrialSwitch && SwitchNoLongerOffered(context)) return;

        // The signed offer must be the one the user was shown.
        if (!SignedOfferMatchesDisplay(signatureResult.Value, expectedOfferId, productId))
        {
            // A mismatch is logged with both offer ids before any state changes.
            _logger.LogWarning("Promotional offer changed between display and signature: displayed {Displayed}, signed {Signed}",
                expectedOfferId, signatureResult.Value.OfferId);
            if (asTrialSwitch) await TrackSwitchFailedAsync("ios", "offer_revision_mismatch");
            // If another flow retired this operation, it owns the view, so nothing is reset here.
            if (!OwnsPurchaseOperation(context)) return;
            SetLoaderStatus(IosOfferChangedNotice);
            // A pending expiry refresh is awaited instead of starting another load.
            var expiryRefreshMoved = _expiryRefreshPending;
            // The flag is read before completing the operation, and the operation is completed
            // before the reload. The reload then either awaits the pending LastExpiryRefresh or
            // starts LoadIosProducts. The predicate always returns true, so the offer-changed
            // notice is restored whenever the other checks allow it.
            CompletePurchaseOperation(context);
            await RecoverMobileCatalogAsync(IosOfferChangedNotice,
                expiryRefreshMoved && LastExpiryRefresh is { } refresh
                    ? _ => refresh
                    : LoadIosProducts,
                () => true);
            return;
        }

        var request = ToPromotionalPurchaseRequest(signatureResult.Value);
        // A switch is sent with CancellationToken.None, so cancelling the paywall context cannot
        // abort a store switch once it has been requested. A plain sale uses the context token.
        var purchaseResult = await _iosPaymentService.PurchaseWithPromotionalOffer(
            request, asTrialSwitch ? CancellationToken.None : context.Token);
        // "Waiting for approval" (Ask to Buy): accepted but not activated — never claim
        // the purchase or finish the flow on it.
        var acceptedPending = purchaseResult.IsError
                              && purchaseResult.Error.Kind == IosPurchaseErrorKind.ProductWaitingTransactionPendingError;
        if (!purchaseResult.IsError || acceptedPending)
        {
            // Marked as soon as the store accepts, including the pending Ask to Buy case, before
            // any ownership check.
            attempt.StoreAccepted = true;
            // The switch is recorded even when this operation was retired meanwhile.
            // RecordAcceptedSwitchAsync checks ownership itself before it touches view state.
            if (asTrialSwitch)
                await RecordAcceptedSwitchAsync(context, promotion.Id, "ios");
            if (!OwnsPurchaseOperation(context))
            {
                // The operation was retired meanwhile; hand the accepted purchase to recovery.
                RecoverAbandonedIosPurchase(purchaseResult);
                return;
            }
            // An accepted but pending purchase ends the operation with the pending notice and no
            // linking.
            if (acceptedPending)
            {
                CompleteAcceptedPurchaseAwaitingRecovery(context, AcceptedPendingNotice(StoreProvider.Ios, asTrialSwitch), null);
                return;
            }
            // Only a fully accepted purchase that still owns its operation goes on to linking and
            // closing. The success message depends on whether it was a switch.
            await LinkIosPurchaseAndClose(context, asTrialSwitch,
                asTrialSwitch ? "The sale price starts after your trial!" : AcceptedPurchaseActivatedNotice);
            return;
        }

        // A failure on an operation that is no longer owned is dropped without a message.
        if (!OwnsPurchaseOperation(context)) return;
        var error = purchaseResult.Error;
        // An invalid promotional offer falls back to the normal purchase once for a sale. A switch
        // or a second failure shows the store error instead.
        if (error.Kind == IosPurchaseErrorKind.ProductPurchaseFailedPromotionalOfferInvalid
            && !asTrialSwitch && !_saleFallbackUsed)
        {
            UseSaleFallback();
            await PurchaseIosCore(productId, context, SaleFallbackNotice);
            return;
        }
        // Failures of a switch are tracked by error kind. Ownership is checked again because the
        // tracking call awaits.
        if (asTrialSwitch)
        {
            await TrackSwitchFailedAsync("ios", error.Kind.ToString());
            if (!OwnsPurchaseOperation(context)) return;
        }
        ShowTransientStatus(error.GetUserMessage());
        CompletePurchaseOperation(context);
    }

    /// <summary>
    /// Maps the server signature onto the store request field by field. The nonce must be GUID
    /// text, otherwise Guid.Parse throws a FormatException.
    /// </summary>
    private static IosPromotionalPurchaseRequest ToPromotionalPurchaseRequest(PromotionalOfferSignatureResponse signature)
    {
        return new IosPromotionalPurchaseRequest(
            signature.ProductId, signature.OfferId, signature.KeyId, Guid.Parse(signature.Nonce),
            signature.Timestamp, signature.Signature, signature.ApplicationUsername);
    }

    /// <summary>
    /// Runs a purchase-completion call and counts it as critical for its paywall session while
    /// it runs (see <see cref="HasCriticalOperationInFlight"/>).
    /// </summary>
    private async Task<T> RunCriticalAsync<T>(PurchaseOperationContext context, Func<Task<T>> operation)
    {
        // A per-session counter under the lock allows overlapping critical calls. For example, two
        // concurrent signatures for one session raise the count to 2, the first to finish lowers
        // it to 1, and the second removes the entry.
        lock (_criticalOperationGate)
        {
            _criticalOperationCounts.TryGetValue(context.SessionId, out var current);
            _criticalOperationCounts[context.SessionId] = current + 1;
        }
        try
        {
            // The counter is incremented before the await and decremented in finally. A throwing
            // or cancelled operation still releases its count.
            return await operation();
        }
        finally
        {
            lock (_criticalOperationGate)
            {
                if (_criticalOperationCounts.TryGetValue(context.SessionId, out var current))
                {
                    // A count of 1 or less removes the entry, so the dictionary holds only
                    // sessions with work in flight.
                    if (current <= 1) _criticalOperationCounts.Remove(context.SessionId);
                    else _criticalOperationCounts[context.SessionId] = current - 1;
                }
            }
        }
    }

    /// <summary>
    /// True only while at least one RunCriticalAsync call for the session has not finished.
    /// </summary>
    private bool HasCriticalOperationInFlight(Guid sessionId)
    {
        lock (_criticalOperationGate)
            return _criticalOperationCounts.TryGetValue(sessionId, out var current) && current > 0;
    }

    /// <summary>
    /// Builds the switch-failure analytics payload. The retired promotion id is added only when
    /// Promotion is already null and a terminal promotion id is recorded, so the event still names
    /// the sale that failed.
    /// </summary>
    private Task TrackSwitchFailedAsync(string provider, string reason)
    {
        var values = new Dictionary<string, string>
        {
            ["switch_outcome"] = "failure",
            ["switch_provider"] = provider,
            ["switch_failure_reason"] = reason
        };
        if (Promotion == null && _terminalPromotionId is { } retiredPromotionId)
            values["promotion_id"] = retiredPromotionId.ToString();
        return TryTrackAsync(PaywallAction.SwitchFailed, values, true);
    }

    /// <summary>
    /// The store accepted a sale purchase and the attach succeeded.
    /// </summary>
    private Task TrackSaleAttachCompletedAsync(PromotionDisplayModel promotion) =>
        TryTrackOfferEventAsync(PaywallAction.IosSaleAttachCompleted, promotion,
            new Dictionary<string, string> { ["ios_attach_outcome"] = "success" });

    /// <summary>
    /// A concluded sale purchase produced no attached entitlement
    /// (see <see cref="PaywallAction.IosSaleAttachFailed"/>).
    /// </summary>
    private Task TrackSaleAttachFailedAsync(string reason, PromotionDisplayModel promotion) =>
        TryTrackOfferEventAsync(PaywallAction.IosSaleAttachFailed, promotion,
            new Dictionary<string, string>
            {
                ["ios_attach_outcome"] = "failure",
                ["ios_attach_failure_reason"] = reason
            });

    /// <summary>
    /// The completed switch is written to settings and saved with CancellationToken.None, so
    /// cancelling the paywall does not stop the save. The session flag and sale-state notification
    /// follow only if the operation is still owned.
    /// </summary>
    private async Task RecordAcceptedSwitchAsync(PurchaseOperationContext context, Guid promotionId, string provider)
    {
        UserConfig.Settings.Paywall.MarkSwitchCompleted(context.UserId, promotionId);
        await UserConfig.SaveSettings(CancellationToken.None);
        await TrackSwitchCompletedAsync(context, promotionId, provider);
        if (!OwnsPurchaseOperation(context)) return;
        _switchCompletedThisSession = true;
        RaiseSaleStateChanged();
    }

    /// <summary>
    /// Success analytics for a switch, carrying the context's reason, session, launch mode and
    /// fallback flag.
    /// </summary>
    private async Task TrackSwitchCompletedAsync(PurchaseOperationContext context, Guid promotionId, string provider)
    {
        var values = new Dictionary<string, string>
        {
            ["switch_outcome"] = "success",
            ["switch_provider"] = provider,
            ["reason"] = context.Reason.ToString(),
            ["paywall_session_id"] = context.SessionId.ToString(),
            ["launch_mode"] = context.LaunchMode.ToString(),
            ["fallback_used"] = context.SaleFallbackUsed.ToString(),
            ["promotion_id"] = promotionId.ToString()
        };
        // Reporting errors are logged as warnings and not rethrown, so an analytics failure cannot
        // turn an accepted switch into a failed flow.
        try
        {
            await _analyticsReporter.ReportPaywallActivity(PaywallAction.SwitchCompleted, context.Reason, values);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Paywall outcome analytics failed for {Action}", PaywallAction.SwitchCompleted);
        }
    }

    /// <summary>
    /// The mobile-catalog card for the given product id, or for the selected product.
    /// </summary>
    private MobilePlanProductDisplay? SelectedSaleDisplay(string? productId = null) =>
        MobilePlanProducts.FirstOrDefault(p => p.Id == (productId ?? SelectedProductId));

    private bool CanDisplaySalePricing => CanDisplaySalePricingUnder(Promotion);
    /// <summary>
    /// Sale pricing needs a switch that is not terminal, a promotion that Live accepts, and one of
    /// the five listed launch modes. Any other launch mode hides sale prices.
    /// </summary>
    private bool CanDisplaySalePricingUnder(PromotionDisplayModel? promotion) =>
        !_switchTerminal && Live(promotion) is not null
        && LaunchMode is PaywallLaunchMode.Standard or PaywallLaunchMode.AccountPlanSwitch
            or PaywallLaunchMode.Downgrade or PaywallLaunchMode.ManageBilling or PaywallLaunchMode.PlanChange;

    /// <summary>
    /// The sale the catalog arranges from: the plan switch's promotion, the tier-scoped
    /// promotion, or the uniform promotion.
    /// </summary>
    private PromotionDisplayModel? PromotionForLoad(SubscriptionPlansSnapshot? snapshot, SubscriptionTierV2? tier)
    {
        // In PlanChange mode only the switch promotion can arrange the catalog. It is used as-is
        // when a uniform promotion exists. Otherwise the tier's catalogued promotion must have the
        // same id and the tier's plan key must equal the user's plan key, ordinal comparison.
        if (LaunchMode == PaywallLaunchMode.PlanChange)
        {
            var active = _switchPromotion;
            if (active is null) return null;
            if (_uniformPromotion is not null) return Live(active);
            if (tier is not null)
            {
                var catalogued = snapshot?.PromotionOf(tier)?.Id;
                if (catalogued == active.Id
                    && string.Equals(Belrirel.Ui.Shared.Paywall.PlanCatalogPolicy.PlanKeyOf(tier), _userSessionManager.GetPlanKey(), StringComparison.Ordinal))
                    return Live(active);
            }
            return null;
        }
        // Outside PlanChange, a snapshot and tier together give the tier-scoped promotion. Missing
        // either falls back to the uniform promotion, and both pass through Live.
        return Live(snapshot is not null && tier is not null
            ? snapshot.PromotionOf(tier)
            : _uniformPromotion);
    }

    /// <summary>
    /// The Play Store offer that carries the given sale for this product; none when sale
    /// pricing cannot be displayed.
    /// </summary>
    private SaleStoreOfferSelection<AndroidSubscriptionOffer> ResolveAndroidSaleOffer(AndroidSubscriptionProduct product,
        SubscriptionTierV2? tier, bool productSellsTrial, PromotionDisplayModel? promotion)
    {
        if (promotion is null || !CanDisplaySalePricingUnder(promotion)) return default;
        // A fresh trial needs a mode other than PlanChange, a session that is not a plan change,
        // server eligibility and no earlier free trial.
        var freshTrialEligible = LaunchMode != PaywallLaunchMode.PlanChange
            && !IsPlanChangeSession && _serverFreeTrialEligible && !HasUserHadFreeTrial;
        // The trial offer is requested only when the user can still start a fresh trial and the
        // product sells one. Otherwise only the tier's plain sale offer applies.
        var trialLaneApplies = freshTrialEligible && productSellsTrial;
        return SaleStoreOfferSelector.SelectAndroid(product.BasePlanId, product.Offers,
            promotion.Id, tier?.SaleOfferId, tier?.SaleTrialOfferId, trialLaneApplies);
    }

    /// <summary>
    /// The App Store twin: the product discount that carries the given sale; none when sale
    /// pricing cannot be displayed.
    /// </summary>
    private SaleStoreOfferSelection<IosProductDiscount> ResolveIosSaleOffer(Product product,
        SubscriptionTierV2 tier, PromotionDisplayModel? promotion)
    {
        // Unlike Android, there is no trial lane here: only the tier's SaleOfferId is passed to
        // the selector.
        if (promotion is null || !CanDisplaySalePricingUnder(promotion)) return default;
        return SaleStoreOfferSelector.SelectIos(product.Id, product.Discounts,
            promotion.Id, tier.SaleOfferId);
    }

    /// <summary>
    /// Reports, once per product and offer, the offered cards whose sale offer the store does
    /// not list, so analytics sees why a sale arranged a card without its price.
    /// </summary>
    private void ReportUnlistedSaleOffers(Guid session, string store,
        IReadOnlyList<UnlistedSaleOffer> unlisted)
    {
        foreach (var offer in unlisted)
        {
            // Stops as soon as a newer load session owns the catalog, so a stale load reports
            // nothing.
            if (!OwnsLoadSession(session)) return;
            // Catalog products are searched first, then the displayed mobile products.
            var display = _catalogMobileProducts.Concat(MobilePlanProducts).FirstOrDefault(p => p.Id == offer.ProductId);
            // Once the plan catalog is applied, "offered" means the product id is in
            // _offeredTierIds. Before that, it means a card was found.
            var offered = _planCatalogApplied ? _offeredTierIds.Contains(offer.ProductId) : display is not null;
            // Cards that already show a sale price or carry a sale offer id are not unlisted, so
            // they are skipped.
            if (!offered || display is null || display.HasSalePrice || display.SaleOfferId != null) continue;
            var live = Live(offer.Promotion);
            // HashSet.Add returns false for a pair already reported, which keeps the event to once
            // per product and offer.
            if (live is null || !CanDisplaySalePricingUnder(live)
                || !_reportedUnlistedSaleOffers.Add((offer.ProductId, offer.OfferId))) continue;
            // Fire-and-forget, so the catalog load does not wait on analytics.
            _ = TryTrackOfferEventAsync(PaywallAction.SaleOfferNotListed, live, new Dictionary<string, string>
                {
                    ["store"] = store,
                    ["product_id"] = offer.ProductId,
                    ["sale_offer_id"] = offer.OfferId
                });
        }
    }

    /// <summary>
    /// The signed offer must name the offer the user was shown — and, when the launch requires
    /// a lifting offer, the same product.
    /// </summary>
    private bool SignedOfferMatchesDisplay(
        PromotionalOfferSignatureResponse signature,
        string? expectedOfferId,
        string requestedProductId) =>
        expectedOfferId != null
        && expectedOfferId.Length > 0
        && string.Equals(signature.OfferId, expectedOfferId, StringComparison.Ordinal)
        && (!_launchContext.RequiresLiftingOffer
            || string.Equals(signature.ProductId, requestedProductId, StringComparison.Ordinal));

    /// <summary>
    /// The server capability each slide's copy describes (<c>null</c> = not gateable).
    /// </summary>
    private static string? CapabilityOfSlide(int index) => index switch
    {
        0 => "teltetec.archive",
        1 => "sims.postflop.sim-browser.daily",
        2 => "drills.leaderboard.daily",
        3 => "sims.postflop.custom-drills.daily",
        4 or 5 => "reports.aggregated.daily",
        6 => "solver.flops.daily",
        _ => null
    };

    /// <summary>
    /// The feature name the gate notice shows for a slide (<c>null</c> = no inline gate).
    /// </summary>
    private static string? GatedFeatureName(int index) => index switch
    {
        6 => "The solver",
        _ => null
    };

    /// <summary>
    /// A slide has a gate only when it has both a feature name and a capability. With the mappings
    /// above, only index 6, the solver on "solver.flops.daily", qualifies.
    /// </summary>
    private static SlideGate? GateForSlide(int index)
    {
        if (GatedFeatureName(index) is not { } name || CapabilityOfSlide(index) is not { } capability)
            return null;
        return new(capability, name);
    }

    /// <summary>
    /// The slide's gate, the lowest-ranked plan that fully includes the gated capability, and
    /// whether that plan is the only one that does.
    /// </summary>
    private sealed record GateUnlock(SlideGate Gate, PlanSelectionItem Plan, bool IsOnlyPlan);

    /// <summary>
    /// Looks up the plan by key in the catalog and reads the access level of its limit for the
    /// capability.
    /// </summary>
    private static CapabilityAccess AccessOf(PlanCatalog catalog, string planKey, string capability) =>
        PlanCatalog.LimitOf(catalog.Find(planKey), capability).Access;

    private GateUnlock? CurrentGateUnlock
    {
        get
        {
            // A gate notice applies only in Standard mode with plan selection enabled, on a gated
            // slide, with a catalog and a selected plan, and only when that plan is Capped for the
            // capability.
            if (LaunchMode != PaywallLaunchMode.Standard || !CanSelectPlan
                || GateForSlide(CarouselSelectedIndex) is not { } gate
                || _planCatalog is not { } catalog
                || SelectedPlan is not { } current
                || AccessOf(catalog, current.Key, gate.Capability) != CapabilityAccess.Capped) return null;
            // Plans are sorted by ascending Rank, so the first element is the lowest-ranked plan
            // that fully includes the capability. IsOnlyPlan is true when exactly one plan does.
            var unlocking = AvailablePlans
                .Where(plan => AccessOf(catalog, plan.Key, gate.Capability) == CapabilityAccess.Included)
                .OrderBy(plan => plan.Rank)
                .ToList();
            return unlocking.Count > 0 ? new(gate, unlocking[0], unlocking.Count == 1) : null;
        }
    }

    public PlanSelectionItem? GateUnlockPlan => CurrentGateUnlock?.Plan;
    public bool ShowGateNotice => CurrentGateUnlock is not null;
    public string GateNoticeTitle => $"Not included in {SelectedPlan?.Name}";
    /// <summary>
    /// For example, with one unlocking plan named Max this reads "The solver is available on the
    /// Max plan only.", and with two or more it ends in "plan.".
    /// </summary>
    public string GateNoticeDescription =>
        CurrentGateUnlock is not { } unlock ? "" :
        $"{unlock.Gate.FeatureName} is available on the {unlock.Plan.Name} plan{(unlock.IsOnlyPlan ? " only." : ".")}";
    public string GateUnlockCtaText => CurrentGateUnlock is not { } unlock ? "" : $"Switch to {unlock.Plan.Name}";

    /// <summary>
    /// The plans on which the current slide's capability is not capped. A slide with no
    /// capability, a missing catalog, or no such plan yields all available plans.
    /// </summary>
    private IReadOnlyList<PlanSelectionItem> PlansUnlockingSlide
    {
        get
        {
            // Unlike CurrentGateUnlock, this uses every slide with a capability, not only gated
            // ones, and counts any access other than Capped as unlocking.
            var capability = CapabilityOfSlide(CarouselSelectedIndex);
            if (capability is null || _planCatalog is not { } catalog) return AvailablePlans;
            var unlocking = AvailablePlans
                .Where(plan => AccessOf(catalog, plan.Key, capability) != CapabilityAccess.Capped)
                .ToList();
            return unlocking.Count > 0 ? unlocking : AvailablePlans;
        }
    }

    /// <summary>
    /// The star is also shown when the resulting list is empty, which only happens when
    /// AvailablePlans itself is empty.
    /// </summary>
    public bool ShowUnlockStar => PlansUnlockingSlide is not { Count: > 0 } unlocking || unlocking.Any(plan => plan.Badge == PlanBadge.Pro);
    public bool ShowUnlockCrown => PlansUnlockingSlide.Any(plan => plan.Badge == PlanBadge.Max);

    /// <summary>
    /// Plans are known once the catalog is applied, or when session plans are disabled.
    /// </summary>
    private bool PlansKnown => _planCatalogApplied || !_sessionPlansEnabled;

    private (string Name, PlanBadge Badge)? SlideTrialPlan
    {
        get
        {
            // No trial chip while the trial button is hidden or before plans are known.
            if (!ShowFreeTrialButton || !PlansKnown) return null;
            // With session plans disabled there is no catalog, so the chip always names Pro with
            // the Pro badge.
            if (!_sessionPlansEnabled) return ("Pro", PlanBadge.Pro);
            if (SelectedPlan is not { } plan) return null;
            // Never name a plan on which the slide's capability is capped.
            if (CapabilityOfSlide(CarouselSelectedIndex) is { } capability
                && _planCatalog is { } catalog
                && AccessOf(catalog, plan.Key, capability) == CapabilityAccess.Capped)
                return null;
            return (plan.Name, plan.Badge);
        }
    }

    /// <summary>
    /// Badge travels with the name: the chip shows the selected plan's badge.
    /// </summary>
    public string TrialChipText =>
        SlideTrialPlan is (var name, _) ? $"Free {name} trial" : "";
    public bool TrialChipShowsStar => SlideTrialPlan is (_, PlanBadge.Pro);
    public bool TrialChipShowsCrown => SlideTrialPlan is (_, PlanBadge.Max);
    /// <summary>
    /// Once plans are known, exactly one of the unlock chip and the trial chip is shown.
    /// </summary>
    public bool ShowUnlockChip => PlansKnown && !ShowTrialChip;
    /// <summary>
    /// These chip properties are computed without backing fields, so bindings refresh only when
    /// this raises their change notifications.
    /// </summary>
    private void RaiseSlideChipChanged()
    {
        OnPropertyChanged(nameof(ShowTrialChip));
        OnPropertyChanged(nameof(TrialChipText));
        OnPropertyChanged(nameof(TrialChipShowsStar));
        OnPropertyChanged(nameof(TrialChipShowsCrown));
        OnPropertyChanged(nameof(ShowUnlockChip));
    }

    /// <summary>
    /// The CommunityToolkit generator exposes this method as ToggleShowcaseCommand for bindings.
    /// </summary>
    [RelayCommand]
    private void ToggleShowcase()
    {
        IsShowcaseExpanded = !IsShowcaseExpanded;
    }
}
