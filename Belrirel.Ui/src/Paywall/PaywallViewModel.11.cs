/*
 * Small nested helper classes of PaywallViewModel each hold the values that one step of the
 * paywall flow needs, so that their methods can be passed as predicates, selectors or callbacks.
 * The Android load fetches a plans snapshot and retires sale quotes that the snapshot withdraws.
 * AndroidCatalogScope then filters, orders and maps Play products into plan cards.
 * RestoreLinkScope validates and links a restored purchase. AndroidPlanChangeScope runs a
 * plan-change purchase with a single fallback to the regular price. Each step that follows an
 * await first checks that its purchase operation or load session is still current, and otherwise
 * stops without touching state.
 */
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Errors;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Microsoft.Extensions.Logging;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;
using Serilog;
using AccountPlanApi = Belrirel.Api.Contracts.Account.Plans;
using StripeModels = Belrirel.Ui.Shared.StripePayments.Models;
using V2SubscriptionTierModel = Belrirel.Ui.Shared.StripePayments.Models.SubscriptionTierModel;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    private sealed partial class MobileLoadScope
    {
        /// <summary>
        /// Returns the fetched snapshot whether or not quotes were retired, so callers still see
        /// the data even from a superseded load.
        /// </summary>
        internal async Task<SubscriptionPlansSnapshot?> FetchAndroidSnapshotAsync()
        {
            var snapshot  = await _self.FetchMobileSnapshot(PaymentPlatform.Android, false, token);
            // Only the load that still owns the session may retire quotes; a stale load would
            // otherwise strip sale prices from cards that a newer load produced.
            if (snapshot is not null && _self.OwnsLoadSession(session))
            {
                _self.RetireQuotesWithdrawnBy(snapshot);
            }
            return snapshot;
        }
    }
    /// <summary>
    /// Shared by the filter, the sort and the mapping of Play products, so all three see the same
    /// tiers, snapshot and unlisted-offer list.
    /// </summary>
    private sealed class AndroidCatalogScope
    {
        /// <summary>
        /// When set, this set alone decides which products are listed, and the tier lookup is
        /// ignored for filtering.
        /// </summary>
        public HashSet<string>? lifting;

        public IReadOnlyList<SubscriptionTierV2> tiers;

        public Dictionary<string, SubscriptionTierV2> tierLookup;

        public SubscriptionPlansSnapshot snapshot;

        public List<UnlistedSaleOffer> unlistedSaleOffers;

        public MobileLoadScope loadScope;

        /// <summary>
        /// With no lifting set, an empty tier list lists every product; otherwise only products
        /// whose base plan id is a tier key pass. For example, tiers {"m","y"} list "m" but drop
        /// "w".
        /// </summary>
        internal bool IsListed(AndroidSubscriptionProduct p)
        {
            return lifting is null
                ? tiers.Count == 0 || tierLookup.ContainsKey(p.BasePlanId)
                : lifting.Contains(p.BasePlanId);
        }

        /// <summary>
        /// Products with no matching tier get int.MaxValue, so they sort after every tier-backed
        /// card.
        /// </summary>
        internal int DisplayOrderOf(AndroidSubscriptionProduct p)
        {
            return tierLookup.TryGetValue(p.BasePlanId, out var t) ? t.DisplayOrder : int.MaxValue;
        }

        /// <summary>
        /// Builds one card from a store product; the tier may be null, in which case the name,
        /// badge, savings and plan key fall back to store data or null.
        /// </summary>
        internal MobilePlanProductDisplay ToDisplay(AndroidSubscriptionProduct storeProduct)
        {
            tierLookup.TryGetValue(storeProduct.BasePlanId, out var tier);

            var product = new Product
            {
                Id = storeProduct.BasePlanId,
                Title = storeProduct.Title,
                Description = string.Empty,
                Price = storeProduct.RegularFormattedPrice,
            };

            var saleDisplay = loadScope._self.PromotionForLoad(snapshot, tier);
            // If no snapshot tier matches, the method falls back to the cached mobile tiers to
            // decide whether a trial variant applies.
            var resolvedTier =
                tier ?? loadScope._self._mobileTiers.FirstOrDefault(t => t.TierId == storeProduct.BasePlanId);
            // The flag is true when no tier is known at all or the tier has a trial of at least
            // one day.
            var selection = loadScope._self.ResolveAndroidSaleOffer(
                storeProduct, tier, resolvedTier is null || resolvedTier.TrialLengthDays > 0, saleDisplay);
            var saleOffer = selection.ListedOffer;

            // A promotion that exists without a matching listed store offer is recorded as
            // unlisted, but only when the selection names an offer id.
            if (saleOffer is null && saleDisplay is not null)
            {
                var namedId = selection.UnsoldNamedId;
                if (namedId is not null)
                {
                    unlistedSaleOffers.Add(new UnlistedSaleOffer(product.Id, saleDisplay, namedId));
                }
            }

            // Sale price, offer id and token stay null when no sale offer was chosen, so the card
            // shows only the regular price.
            var display = new MobilePlanProductDisplay
            (
                Product: product,
                Title: tier?.Name ?? product.Title,
                TrialLine: FormatMobileFreeTrialTrialLine(tier),
                PriceLine: FormatMobileFreeTrialPriceLine(product, tier),
                OfferBadge: tier?.Badge,
                OfferSavingsDescription: tier?.SavingsDescription,
                SaleFormattedPrice: saleOffer?.FormattedPaidPrice,
                RegularFormattedPrice: product.Price,
                SaleOfferId: saleOffer?.OfferId,
                SaleOfferToken: saleOffer?.OfferToken,
                SaleRenewalPriceDescription: loadScope._self.SaleRenewalPriceDescription(product, tier, saleOffer?.FormattedPaidPrice),
                PlanKey: tier is not null ? PlanCatalogPolicy.PlanKeyOf(tier) : null,
                RegularOfferToken: RegularOfferToken(storeProduct),
                Sale: saleDisplay,
                PresentationToken: null,
                IsTrialVariant: selection.IsTrialVariant
            );
            return display;
        }
    }
    private sealed class StoreProductTierMatch
    {
        public AndroidSubscriptionProduct storeProduct;

        /// <summary>
        /// Used as a predicate that pairs one store product with the tier sharing its base plan id.
        /// </summary>
        internal bool MatchesTier(SubscriptionTierV2 t) => t.TierId == storeProduct.BasePlanId;
    }
    private sealed class SellableTierFilter
    {
        public PlanCatalog catalog;

        public HashSet<string> authorized;

        internal bool IsSellable(SubscriptionTierV2 t) => PlanCatalogPolicy.IsSellableTier(t, catalog);

        /// <summary>
        /// Only products whose base plan id is in the authorized set pass.
        /// </summary>
        internal bool IsAuthorized(AndroidSubscriptionProduct p) => authorized.Contains(p.BasePlanId);
    }
    /// <summary>
    /// The success and failure callbacks may be preset; unset ones default to this class's own
    /// handlers on first use.
    /// </summary>
    private sealed class RestoreLinkScope
    {
        public PaywallViewModel _self;

        public PurchaseOperationContext context;

        public Func<Task> _onSuccess;

        public Func<AndroidLinkSubscriptionError, Task> _onFailure;

        internal async Task LinkValidatedPurchaseAsync(AndroidPurchaseValidationResponse purchaseValidationResponse)
        {
            // An invalid validation ends the operation with an expiry message and skips linking
            // entirely.
            if (!purchaseValidationResponse.IsValid)
            {
                _self.StatusMessage = purchaseValidationResponse.ExpiresAt.HasValue
                    ? $"Subscription expired on {purchaseValidationResponse.ExpiresAt:MMM dd, yyyy}"
                    : "Purchase restored, but subscription is expired";

                _self.CompletePurchaseOperation(context);
                return;
            }

            _self.StatusMessage = "Linking subscription to account...";

            var purchaserToken = await _self.PurchaserTokenAsync(context);
            // Without a purchaser token the link call can't be made, so the restore ends here.
            if (purchaserToken is null)
            {
                _self.EndRestoreWithoutPurchaserToken(context);
                return;
            }

            var linkResult = await _self._androidPaymentService.LinkSubscription(
                purchaserToken,
                context.Token
            );

            // If another operation took over during the link call, the result is dropped and no
            // status is shown.
            if (!_self.OwnsPurchaseOperation(context))
            {
                return;
            }

            _onSuccess ??= CompleteRestoreAndClose;
            _onFailure ??= FailLink;

            await linkResult.Match(_onSuccess, _onFailure);
        }

        internal Task CompleteRestoreAndClose()
        {
            return _self.CompletePurchaseAndClose(context, "Purchase restored!");
        }

        /// <summary>
        /// Shows the error's message and ends the operation without closing the paywall.
        /// </summary>
        internal Task FailLink(AndroidLinkSubscriptionError error)
        {
            _self.ShowTransientStatus(error.GetUserMessage());
            _self.CompletePurchaseOperation(context);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same handling as FailLink, but for restore errors.
        /// </summary>
        internal Task FailRestore(AndroidRestorePurchaseError error)
        {
            _self.ShowTransientStatus(error.GetUserMessage());
            _self.CompletePurchaseOperation(context);
            return Task.CompletedTask;
        }
    }
    private sealed class TierIdMatch
    {
        public string tierId;

        /// <summary>
        /// Matches cards by id against a single tier id.
        /// </summary>
        internal bool ProductDisplayMatches(MobilePlanProductDisplay p) => p.Id == tierId;

        internal bool TierMatches(StripeModels.SubscriptionTierModel t) => t.TierId == tierId;
    }
    private sealed class WebTargetMatch
    {
        public string webTarget;

        internal bool TierMatches(StripeModels.SubscriptionTierModel t) => t.TierId == webTarget;
    }
    private sealed class PlanChangeConfirmation
    {
        public PaywallViewModel _self;

        public PurchaseOperationContext context;

        public string target;

        /// <summary>
        /// Confirms a change only while the purchaser is signed in and the current or pending tier
        /// equals the target by ordinal comparison; a missing pending change counts as no match.
        /// </summary>
        internal bool ReflectsTarget(AccountPlanApi.GetAccountPlanResponse p)
        {
            return _self.IsPurchaserSignedIn(context)
                   && (string.Equals(p.CurrentTierId, target, StringComparison.Ordinal)
                       || string.Equals(p.PendingChange?.TierId, target, StringComparison.Ordinal));
        }
    }
    private sealed class AndroidPlanChangeScope
    {
        public PaywallViewModel _self;

        public string productId;

        public PromotionDisplayModel soldUnder;

        public PurchaseOperationContext context;

        public string saleOfferToken;

        public MobilePlanProductDisplay display;

        public string offerToken;

        public AndroidReplacementBehavior behavior;

        /// <summary>
        /// Signals store acceptance through the attempt so that callers can tell a store-side
        /// charge from an outright failure.
        /// </summary>
        internal async Task PurchaseAsync(StorePurchaseAttempt attempt)
        {
            _self.StatusMessage = ProcessingPurchaseStatus;
            await _self.TrackSubscriptionSelectedAsync(productId, "android", soldUnder);

            // Stops before any store call if the purchaser is no longer signed in.
            if (!_self.EnsurePurchaserSignedIn(context))
            {
                return;
            }

            // The sale offer id is sent only when a sale token was chosen; otherwise the request
            // carries just the offer token.
            var usingSaleOffer = saleOfferToken is not null;
            var purchaseResult = await _self._androidPaymentService.PurchaseOffer(
                new AndroidPurchaseRequest(
                    display.Id,
                    usingSaleOffer ? display.SaleOfferId : null,
                    offerToken,
                    behavior,
                    PlayPurchaserId.From(context.UserId)
                ),
                context.Token,
                progress: _self.CreatePendingProgress(context));

            // Drops the result if this operation was superseded while the store call was running.
            if (!_self.OwnsPurchaseOperation(context))
            {
                return;
            }

            // A sale offer that the store rejects falls back to the regular
            // price, once per paywall presentation.
            if (usingSaleOffer
                && purchaseResult.IsError
                && IsRecoverableStoreFailure(purchaseResult.Error)
                && !_self._saleFallbackUsed)
            {
                // A retry needs a regular offer token; without one, the original error falls
                // through to the error path below.
                var regularToken = display.RegularOfferToken;
                if (regularToken is not null)
                {
                    // Sign-in is checked again around each await, because the user can sign out
                    // while the store dialog is open.
                    if (!_self.EnsurePurchaserSignedIn(context))
                    {
                        return;
                    }

                    // Marks the fallback as used before the retry, so a second recoverable failure
                    // doesn't retry again.
                    _self.UseSaleFallback();
                    await _self.TrackSubscriptionSelectedAsync(productId, "android");

                    if (!_self.EnsurePurchaserSignedIn(context))
                    {
                        return;
                    }

                    purchaseResult = await _self._androidPaymentService.PurchaseOffer(
                        new AndroidPurchaseRequest(
                            display.Id,
                            null,
                            regularToken,
                            behavior,
                            PlayPurchaserId.From(context.UserId)
                        ),
                        context.Token,
                        progress: _self.CreatePendingProgress(context));

                    if (!_self.OwnsPurchaseOperation(context))
                    {
                        return;
                    }
                }
            }

            if (purchaseResult.IsError)
            {
                // Awaiting verification still counts as a store acceptance; the user is sent to
                // Restore Purchases instead of being shown an error.
                if (IsAcceptedPendingVerification(purchaseResult.Error))
                {
                    attempt.StoreAccepted = true;
                    _self.CompleteAcceptedPurchaseAwaitingRecovery(
                        context,
                        "Google Play accepted your purchase and it is awaiting verification. Use Restore Purchases to activate your subscription.");
                    return;
                }

                _self.ShowTransientStatus(purchaseResult.Error.GetPlanChangeUserMessage());
                _self.CompletePurchaseOperation(context);
                return;
            }

            // Set before linking, so that a later link failure still records that the store
            // charged.
            attempt.StoreAccepted = true;

            await _self.LinkAndroidPurchaseAndClose(context, successMessage: "Your plan was changed!");
        }
    }
    /// <summary>
    /// Withdrawn quotes are checked against the given snapshot and tier map, and their sale data is
    /// removed.
    /// </summary>
    private sealed class QuoteRetirementScope
    {
        public PaywallViewModel _self;

        public SubscriptionPlansSnapshot? snapshot;

        public Dictionary<string, SubscriptionTierV2> tiers;

        internal bool IsWithdrawn(MobilePlanProductDisplay card) => _self.QuoteWithdrawnBy(snapshot, tiers, card);

        internal MobilePlanProductDisplay Retire(MobilePlanProductDisplay card)
        {
            // Cards that aren't withdrawn are returned unchanged; only withdrawn ones are rebuilt
            // without their sale quote.
            if (!IsWithdrawn(card)) return card;

            var retired = WithoutSaleQuote(card);
            return retired;
        }
    }
}
