namespace Belrirel.Ui.Features.Paywall;

using System;
using System.Linq;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;
using Microsoft.Extensions.Logging;
using UserConfig = Belrirel.Ui.Shared.UserConfiguration.UserConfig;

public partial class PaywallViewModel
{
    /// <summary>
    /// Whether the named tier ranks above the account's current plan. Null when either rank is unknown.
    /// Equal ranks fall back to the cadence and price comparison below, which is null when the prices
    /// cannot tell the two apart.
    /// </summary>
    private bool? AppliesNow(SubscriptionTierModel target)
    {
        // A tier without its own rank is ranked by its id, and a null target has no rank.
        int? carrying = target is null ? null : (target.PlanRank ?? RankOfTier(target.TierId));
        int? carried = _currentPlan?.Rank;
        if (carrying is int above && carried is int below)
        {
            if (above > below) return true;
            if (above < below) return false;

            int? ownCadence = CurrentBillingCadence?.Months();
            // target is non-null here, because a null target leaves carrying null.
            int? offerCadence = target!.Cadence.Months();
            // Lifted comparisons on int? are false when either side is null. At equal rank, owning
            // a longer cadence than the offer, e.g. 12 months against 1, counts as not applying
            // now.
            if (ownCadence > offerCadence && ownCadence is not null && offerCadence is not null)
                return false;

            // The price comes from the catalogue entry for the tier recorded at launch, not from
            // _currentPlan, and falls back to 0 when that tier is absent.
            decimal currentMonthly = _catalogTiers
                .FirstOrDefault(t => t.TierId == _launchContext.AccountPlan?.CurrentTierId)?.BasePrice
                    ?? 0m;
            // A missing catalogue tier, a non-positive price or equal prices leave the answer
            // unknown. For example, current 10 and target 15 gives true, while 10 and 10 gives
            // null.
            if (currentMonthly <= 0m || target!.BasePrice <= 0m || target.BasePrice == currentMonthly)
                return null;
            return target.BasePrice > currentMonthly;
        }

        return null;
    }

    /// <summary>
    /// Status line after a confirmed plan change. While the account still records a pending change and
    /// is not yet on <paramref name="tierId"/>, the line names the destination plan and the date the
    /// change takes effect; otherwise it names the account's current plan.
    /// </summary>
    private string ConfirmedPlanChangeStatus(GetAccountPlanResponse plan, string tierId, string planName)
    {
        PendingPlanChangeV2? pending = plan.PendingChange;
        // Once the account already sits on the tier, the current plan is named even if a pending
        // change is still recorded.
        if (pending is not null && !string.Equals(plan.CurrentTierId, tierId, StringComparison.Ordinal))
        {
            string? scheduled = pending is { IsResolved: true, PlanKey: { } scheduledKey }
                ? _planCatalog?.Find(scheduledKey)?.Name
                : null;
            // The caller's plan name wins, then the catalogue name of a resolved scheduled key,
            // then the generic wording. The date is shown in local time as a short date.
            return $"Your plan changes to Belrirel {planName ?? scheduled ?? "your new plan"} on {pending.EffectiveAtUtc.ToLocalTime():d}.";
        }

        return "Your plan is now Belrirel " + plan.Plan.Name + ".";
    }

    /// <summary>
    /// The destination plan's name for an earlier accepted plan switch: from the catalogue when the tier's
    /// plan is known, otherwise from a settlement whose account already sits on that tier. Null otherwise.
    /// </summary>
    private string? EarlierTargetName(PlanChangeOutcome.EarlierChangeAccepted earlier)
    {
        // Only a plan switch carries a destination, so every other action yields null.
        string? targetTierId = earlier.Action == PlanAction.ChangePlan ? earlier.TargetTierId : null;
        if (targetTierId is null)
        {
            return null;
        }

        if (_planOfTier.TryGetValue(targetTierId, out string? tierPlan)
            && _planCatalog?.Find(tierPlan)?.Name is { } resolved)
        {
            return resolved;
        }

        GetAccountPlanResponse? plan = earlier.Settlement switch
        {
            PlanChangeOutcome.Confirmed { Plan: { } confirmed } => confirmed,
            PlanChangeOutcome.RefreshPending { Plan: { } pending } => pending,
            _ => null,
        };

        // A settled plan's name counts only when that account is already on the target tier.
        return plan is not null
            && string.Equals(plan.CurrentTierId, targetTierId, StringComparison.Ordinal)
            ? plan.Plan.Name
            : null;
    }

    /// <summary>Whether the account that opened the paywall is still signed in against the same API environment.</summary>
    private bool IsLaunchAccountSignedIn()
    {
        string? original = _launchUserId;
        // A null or empty launch user id never counts as signed in.
        return original is { Length: > 0 }
            && string.Equals(_userSessionManager.GetUserId(), original, StringComparison.Ordinal)
            && GlobalValues.ActiveApiUri == _launchEnvironment;
    }

    /// <summary>
    /// Whether the user the purchase operation was started for is the launch user, is still signed in,
    /// and the API environment has not changed.
    /// </summary>
    private bool IsPurchaserSignedIn(in PurchaseOperationContext context)
    {
        // A purchaser who differs from the launch user fails even while signed in.
        string? purchaser = context.UserId;
        return purchaser is not null
            && string.Equals(purchaser, _launchUserId, StringComparison.Ordinal)
            && string.Equals(_userSessionManager.GetUserId(), purchaser, StringComparison.Ordinal)
            && GlobalValues.ActiveApiUri == _launchEnvironment;
    }

    private async Task FinishPlanChangeAsync(PurchaseOperationContext context, GetAccountPlanResponse plan, string targetTierId)
    {
        // A non-refusal launch always reports success. A refusal launch reports success only when
        // the refused capability was actually lifted.
        _result = !_launchContext.IsRefusal || LiftsRefusedCapability(plan, targetTierId);
        // The purchaser is checked again after the 1.5 s wait, because the session or environment
        // can change during it. If that check fails, the paywall is neither closed nor completed
        // here.
        await Task.Delay(1500);
        if (!EnsurePurchaserSignedIn(in context))
        {
            return;
        }

        await TryClose();
        CompletePurchaseOperation(in context);
    }

    /// <summary>
    /// Whether the account is now on the target tier and, when the launch was refused over a named
    /// capability, that capability's limit is now higher than the account had at launch.
    /// </summary>
    private bool LiftsRefusedCapability(GetAccountPlanResponse plan, string targetTierId)
    {
        // Not being on the target tier fails even if the capability grew.
        if (!string.Equals(plan.CurrentTierId, targetTierId, StringComparison.Ordinal))
        {
            return false;
        }

        string? capability = _launchContext.Capability;
        if (capability is null)
        {
            // With no named capability, reaching the target tier is enough.
            return true;
        }

        CapabilityLimit before = PlanCatalog.LimitOf(_launchContext.AccountPlan?.Capabilities, capability);
        // The new limit must be strictly more; an equal limit does not count as lifted.
        return PlanCatalog.LimitOf(plan.Capabilities, capability).IsMoreThan(before);
    }

    /// <summary>
    /// Restores the App Store purchase to learn whether the account holds the subscription, and whether
    /// on its current plan, before a plan change.
    /// </summary>
    private async Task<AppStoreOwnership> CheckAppStoreOwnershipAsync(PurchaseOperationContext context)
    {
        StatusMessage = CheckingAppStoreSubscriptionStatus;
        Result<IosReceiptValidationResponse, IosRestorePurchaseError> receipt;
        try
        {
            // WaitAsync ends the await on cancellation even if RestorePurchase keeps running. The
            // OperationCanceledException it throws is caught below like any other failure.
            receipt = await _iosPaymentService
                .RestorePurchase(context.Token)
                .WaitAsync(context.Token);
        }
        catch (Exception ex)
        {
            // Every exception, cancellation included, is reported as CouldNotCheck rather than
            // rethrown.
            _logger.LogInformation(
                ex,
                "The App Store subscription check before a plan change did not finish");
            return AppStoreOwnership.CouldNotCheck;
        }

        if (receipt.IsError)
        {
            _logger.LogInformation(
                "The App Store subscription check before a plan change failed: {Kind} {Status}",
                receipt.Error.Kind,
                receipt.Error.HttpStatus);
            // An already linked receipt is treated like no subscription. Any error kind not listed
            // maps to CouldNotCheck.
            return receipt.Error.Kind switch
            {
                IosRestorePurchaseErrorKind.PaymentsNotAvailable => AppStoreOwnership.PaymentsNotAvailable,

                IosRestorePurchaseErrorKind.NoReceipt
                or IosRestorePurchaseErrorKind.InvalidReceipt
                or IosRestorePurchaseErrorKind.NoActiveSubscription
                or IosRestorePurchaseErrorKind.AlreadyLinked => AppStoreOwnership.DoesNotHold,

                _ => AppStoreOwnership.CouldNotCheck,
            };
        }

        IosReceiptValidationResponse validation = receipt.Value;
        // A blank product id counts as holding the current plan. A non-blank id that differs from
        // the launch tier id, or any non-blank id when no account plan was loaded, gives
        // DifferentPlan.
        return !validation.IsValid
                ? AppStoreOwnership.DoesNotHold
            : !string.IsNullOrWhiteSpace(validation.ProductId)
                && !string.Equals(
                    validation.ProductId,
                    _launchContext.AccountPlan?.CurrentTierId,
                    StringComparison.Ordinal)
                ? AppStoreOwnership.DifferentPlan
                : AppStoreOwnership.HoldsCurrentPlan;
    }

    /// <summary>
    /// Links the App Store subscription to the purchaser's account before an App Store-backed plan
    /// change. Returns false, with the reason shown, when it could not be linked.
    /// </summary>
    private async Task<bool> EnsureAppStoreSubscriptionIsTheBuyersAsync(PurchaseOperationContext context)
    {
        string? purchaserToken = await PurchaserTokenAsync(context);
        if (purchaserToken is null)
        {
            // Without a token nothing is linked, and the operation is ended here.
            EndRestoreWithoutPurchaserToken(in context);
            return false;
        }

        Result<IosLinkSubscriptionError> linked = await _iosPaymentService.LinkSubscription(
            purchaserToken,
            context.Token);
        // This is checked after the await and before the result is read. If the operation is no
        // longer this one's, even a successful link returns false and shows nothing.
        if (!OwnsPurchaseOperation(in context))
            return false;
        if (linked.IsSuccess)
            return true;

        _logger.LogInformation(
            "Linking the App Store receipt to the buyer before a plan change failed: {Kind}",
            linked.Error.Kind);
        // A failed link shows its message and completes the operation, so the caller must not
        // complete it again.
        ShowTransientStatus(linked.Error.GetUserMessage());
        CompletePurchaseOperation(in context);
        return false;
    }

    /// <summary>Current time from the injected time provider.</summary>
    private DateTimeOffset UtcNow => _timeProvider.GetUtcNow();

    /// <summary>Whether the current promotion has not yet ended.</summary>
    private bool HasFreshSale
    {
        get
        {
            PromotionDisplayModel? p = Promotion;
            // At EndsAt itself the sale counts as over.
            return p is not null && UtcNow < p.EndsAt;
        }
    }

    /// <summary>
    /// Sale mode applies only to a default launch.
    /// </summary>
    public bool IsSaleMode => HasFreshSale
        && LaunchMode == PaywallLaunchMode.Standard
        && (_uniformPromotion is not null || AnyPlanHasSalePrice);

    /// <summary>
    /// True when a sale is being sold under <paramref name="soldUnder"/>: a trial-with-sale launch, or a
    /// default launch with an account-wide promotion or a sale-priced plan.
    /// </summary>
    private bool SellsSaleUnder(PromotionDisplayModel? soldUnder)
        => soldUnder is not null
            && (LaunchMode == PaywallLaunchMode.TrialWithSale
                || (LaunchMode == PaywallLaunchMode.Standard
                    && (_uniformPromotion is not null || AnyPlanHasSalePrice)));

    /// <summary>Switch launch with a live promotion the user has not yet switched to.</summary>
    public bool IsSwitchMode => LaunchMode == PaywallLaunchMode.SwitchToSale && HasFreshSale
        && Promotion is { } p && !_switchCompletedThisSession && !_switchTerminal
        && !UserConfig.Settings.Paywall.HasCompletedSwitch(_userSessionManager.GetUserId(), p.Id);

    /// <summary>
    /// This covers a switch launch whose promotion has ended, or whose switch was already completed
    /// earlier or reached a terminal state.
    /// </summary>
    public bool IsSwitchUnavailable => LaunchMode == PaywallLaunchMode.SwitchToSale
        && !_switchCompletedThisSession
        && !IsSwitchMode;

    /// <summary>A trial-with-sale launch in which sale pricing can be displayed.</summary>
    private bool IsFreshTrialWithSalePresentation
        => LaunchMode == PaywallLaunchMode.TrialWithSale && CanDisplaySalePricing;

    private bool SelectedPlanHasSalePrice => OfferHasSalePrice(SelectedProductId);

    /// <summary>Whether the named offer carries a sale price (mobile rows or web tiers).</summary>
    private bool OfferHasSalePrice(string? offerId)
    {
        // Web tiers are consulted only while no mobile products are loaded.
        if (MobilePlanProducts.Count == 0)
        {
            SubscriptionTierModel? tier = SubscriptionTiers.FirstOrDefault(t => t.TierId == offerId);
            return tier is not null && tier.HasSalePrice;
        }
        else
        {
            MobilePlanProductDisplay? product = SelectedSaleDisplay(offerId);
            return product is not null && product.HasSalePrice;
        }
    }

    /// <summary>
    /// True when a plan of the selected plan kind carries a sale price: from the mobile products when
    /// they are loaded, otherwise from the web tiers.
    /// </summary>
    private bool AnyPlanHasSalePrice
        => MobilePlanProducts.Count == 0
            ? SubscriptionTiers.Any(t => t.HasSalePrice && InSelectedPlan(t.TierId))
            : MobilePlanProducts.Any(d => d.HasSalePrice && InSelectedPlan(d.Id));

    /// <summary>
    /// Like <see cref="AnyPlanHasSalePrice"/>, except that web tiers count only while the selectable
    /// Stripe plans are shown.
    /// </summary>
    private bool AnyDisplayedPlanHasSalePrice
        => MobilePlanProducts.Count == 0
            ? ShowSelectableStripePlans && SubscriptionTiers.Any(t => t.HasSalePrice && InSelectedPlan(t.TierId))
            : MobilePlanProducts.Any(d => d.HasSalePrice && InSelectedPlan(d.Id));

    /// <summary>
    /// The sale header shows in switch mode, or in a sale or trial-with-sale presentation while a plan
    /// of the selected kind carries a sale price.
    /// </summary>
    public bool ShowSaleHeader
        => IsSwitchMode || ((IsSaleMode || IsFreshTrialWithSalePresentation) && AnyPlanHasSalePrice);

    /// <summary>
    /// This fallback headline is used when no promotion is set or it has no headline.
    /// </summary>
    public string SaleHeadline => Promotion?.Headline ?? "Limited-time sale";

    public string? SaleTermsText => Promotion?.Terms;

    /// <summary>Terms attach to the header or to any discounted plan; neither means no line at all.</summary>
    public bool HasSaleTerms => (ShowSaleHeader || AnyDisplayedPlanHasSalePrice)
        && !string.IsNullOrEmpty(SaleTermsText);

    public string PrimaryCtaText
    {
        get
        {
            // A plan-change session overrides every launch mode's label.
            if (IsPlanChangeSession)
            {
                return PlanChangeCtaText;
            }

            if (LaunchMode == PaywallLaunchMode.SwitchToSale)
            {
                // After a switch completes, the button reads Done, and CanExecutePrimaryAction
                // keeps it enabled.
                return _switchCompletedThisSession
                    ? "Done"
                    : IsSwitchMode
                        ? Promotion?.SwitchToSaleCta ?? "Switch to the sale price"
                        : "Sale unavailable";
            }

            if (IsSaleMode)
            {
                // On an unsaled selection, the trial label is used only when checkout would
                // actually sell a trial.
                return !SelectedPlanHasSalePrice
                    ? IsCheckoutTrialEligibleFor(SelectedProductId)
                        ? DefaultFreeTrialCta
                        : "Continue"
                    : (SaleComposesTrial
                        ? Promotion?.TrialWithSaleCta ?? "Start your free trial at the sale price"
                        : Promotion?.BuyNowCta ?? "Buy now");
            }

            // Outside sale mode, Buy now appears only when a trial-with-sale selection cannot
            // compose its sale with its trial.
            return LinkSaleWithoutTrial ? Promotion?.BuyNowCta ?? "Buy now" : "Continue";
        }
    }

    // The offer the fresh-trial button refers to: the selected product on mobile, otherwise the first
    // web tier with a trial, falling back to the selected product.
    private string? TrialButtonTargetId
        => MobilePlanProducts.Count > 0
            ? SelectedProductId
            : SubscriptionTiers.FirstOrDefault(t => t.HasTrial)?.TierId ?? SelectedProductId;

    private bool TrialButtonTargetHasSalePrice => OfferHasSalePrice(TrialButtonTargetId);

    /// <summary>
    /// True when a trial-with-sale presentation shows the fresh-trial button on a sale-priced offer
    /// whose sale cannot be composed with its trial.
    /// </summary>
    private bool TrialButtonSaleWithoutTrial
        => IsFreshTrialWithSalePresentation
            && TrialButtonTargetHasSalePrice
            && !CompositionPermittedForOffer(TrialButtonTargetId);

    /// <summary>
    /// Label of the fresh-trial button: the promotion's trial-with-sale wording when its target is on
    /// sale in a trial-with-sale presentation, the promotion's trial wording on a fresh-trial launch,
    /// otherwise the default trial label.
    /// </summary>
    public string FreeTrialCtaText
    {
        get
        {
            // A sale-priced target takes the trial-with-sale wording even when composition is not
            // permitted for it.
            if (IsFreshTrialWithSalePresentation && TrialButtonTargetHasSalePrice)
            {
                return Promotion?.TrialWithSaleCta ?? DefaultFreeTrialCta;
            }
            else
            {
                return LaunchMode == PaywallLaunchMode.TrialAtRegularPrice
                    ? Promotion?.TrialCta ?? DefaultFreeTrialCta
                    : DefaultFreeTrialCta;
            }
        }
    }

    /// <summary>
    /// Whether a sale may be composed with a trial on this platform. Always true off iOS; on iOS only
    /// while the feature flag is on and the account has no subscription.
    /// </summary>
    private bool IosCompositionPermitted
        => !IsIosProbe() || (IosCompositionEnabled
            && _userSessionManager.GetSubscriptionStatus() == SubscriptionStatus.Free);

    // Whether this offer's purchase may compose its sale with its trial.
    private bool CompositionPermittedForOffer(string? offerId)
        => _serverFreeTrialEligible && !HasUserHadFreeTrial
            && IosCompositionPermitted
            && OfferHasSalePrice(offerId)
            && !ResolvedOfferBlocksComposition(offerId)
            && OfferSellsTrial(offerId);

    private bool CompositionPermittedForSelectedPlan
        => CompositionPermittedForOffer(SelectedProductId);

    /// <summary>Whether the selected plan's sale composes with its trial.</summary>
    private bool SaleComposesTrialForLink
        => CompositionPermittedForSelectedPlan;

    /// <summary>
    /// A trial-with-sale presentation whose selected plan is on sale but cannot compose that sale with
    /// its trial.
    /// </summary>
    private bool LinkSaleWithoutTrial
        => IsFreshTrialWithSalePresentation && SelectedPlanHasSalePrice && !SaleComposesTrialForLink;

    /// <summary>
    /// On Android, an offer with a live promotion whose sale offer is not a trial variant cannot compose
    /// the sale with a trial.
    /// </summary>
    private bool ResolvedOfferBlocksComposition(string? offerId)
        => IsAndroidProbe() && PromotionOfOffer(offerId) is not null
            && SelectedSaleDisplay(offerId) is { SaleOfferId: not null, SaleOfferIsTrialVariant: false };

    /// <summary>
    /// Outside a switch launch, only the selected product's purchasability matters.
    /// </summary>
    public bool CanExecutePrimaryAction => LaunchMode == PaywallLaunchMode.SwitchToSale
        ? _switchCompletedThisSession
            || ((IsSwitchMode || AccountAlreadyHoldsThisSwitch)
                && CanStartPurchase
                && !SwitchSelectionCannotBuy)
        : CanPurchaseSelectedProduct;

    /// <summary>
    /// In switch mode, when some card can buy the switch, true if the selected card is missing or
    /// cannot buy it.
    /// </summary>
    private bool SwitchSelectionCannotBuy
    {
        get
        {
            // When no card can buy the switch, the selection never blocks the action.
            if (!IsSwitchMode || Promotion is not { } promotion || !AnyCardBuysTheSwitch(promotion, IsAndroidProbe()))
            {
                return false;
            }

            MobilePlanProductDisplay? selected = SelectedSaleDisplay(null);
            return selected is null || !BuysTheSwitch(selected, promotion, IsAndroidProbe());
        }
    }

    /// <summary>Optional replacement for the token refresh after an accepted switch.</summary>
    internal Func<Task>? RefreshTokenAfterAcceptedSwitchOverride { get; set; }

    /// <summary>
    /// A null Task from the override also falls back to the session refresh.
    /// </summary>
    private Task DispatchRefreshTokenAfterAcceptedSwitch()
        => RefreshTokenAfterAcceptedSwitchOverride?.Invoke() ?? _userSessionManager.RefreshToken();

    /// <summary>A switch launch on the Stripe platform.</summary>
    private bool IsStripeSwitchSession
        => LaunchMode == PaywallLaunchMode.SwitchToSale && IsStripePlatformProbe();

    public bool ShowStripeSwitchInformation => IsStripeSwitchSession && !IsSwitchUnavailable;

    public bool ShowSelectableStripePlans => ShowPlanSelectionContent && !IsStripeSwitchSession;

    public string StripeSwitchInformationText => "The sale price will apply to your current plan.";

    private bool IosCompositionEnabled
        => _featureFlagService.IsEnabled("sales.ios-trial-with-sale");

    // Sale mode with the selected plan allowed to compose its sale with its trial.
    private bool SaleComposesTrial => IsSaleMode && CompositionPermittedForSelectedPlan;

    private bool IsCheckoutTrialEligible
        => _serverFreeTrialEligible && !HasUserHadFreeTrial;

    private bool IsCheckoutTrialEligibleFor(string? offerId)
        => IsCheckoutTrialEligible && OfferSellsTrial(offerId);

    /// <summary>
    /// On a default launch for an account the server did not find eligible for a free trial, whether
    /// any promotion is still running.
    /// </summary>
    private bool LiveSaleWithholdsTrialSlide
    {
        get
        {
            // A non-default launch, or an account the server found eligible for a trial, never
            // withholds the slide.
            if (LaunchMode != PaywallLaunchMode.Standard || _serverFreeTrialEligible)
            {
                return false;
            }

            DateTimeOffset now = UtcNow;
            // Any live promotion counts, not only the selected plan's.
            return _livePromotions.Any(p => now < p.EndsAt);
        }
    }

    /// <summary>
    /// The checkout intent for the offer: a trial, a trial composed with the sale, or none, depending on
    /// the launch mode, the offer's sale price and the account's trial eligibility.
    /// </summary>
    private CheckoutIntentV2 CheckoutIntentFor(string? tierId)
        => LaunchMode == PaywallLaunchMode.TrialAtRegularPrice
            ? IsCheckoutTrialEligibleFor(tierId) ? CheckoutIntentV2.Trial : CheckoutIntentV2.Default
            : LaunchMode == PaywallLaunchMode.TrialWithSale
                ? CompositionPermittedForOffer(tierId)
                    ? CheckoutIntentV2.TrialWithSale
                    : OfferHasSalePrice(tierId) || !IsCheckoutTrialEligibleFor(tierId)
                        ? CheckoutIntentV2.Default
                        : CheckoutIntentV2.Trial
                : IsSaleMode && CompositionPermittedForOffer(tierId)
                ? CheckoutIntentV2.TrialWithSale
                    : !IsSaleMode || OfferHasSalePrice(tierId) || !IsCheckoutTrialEligibleFor(tierId)
                        ? CheckoutIntentV2.Default
                        : CheckoutIntentV2.Trial;

    /// <summary>
    /// The promotion to show: the live switch promotion under a switch launch, otherwise the selected
    /// plan's.
    /// </summary>
    private void SyncPromotion()
        => Promotion = LaunchMode == PaywallLaunchMode.SwitchToSale
            ? Live(_switchPromotion)
            : PromotionOfSelectedPlan();

    /// <summary>
    /// The first live promotion among the offers of the selected plan kind, falling back to the live
    /// account-wide one.
    /// </summary>
    private PromotionDisplayModel? PromotionOfSelectedPlan()
        => (MobilePlanProducts.Count == 0
                ? SubscriptionTiers
                    .Where(t => InSelectedPlan(t.TierId))
                    .Select(t => Live(t.Promotion))
                : MobilePlanProducts
                    .Where(p => InSelectedPlan(p.Id))
                    .Select(p => Live(p.Promotion)))
            .FirstOrDefault(p => p is not null)
            ?? Live(_uniformPromotion);

    /// <summary>
    /// The current copy of a promotion from the live promotions, or null once it has ended or is no
    /// longer among them.
    /// </summary>
    private PromotionDisplayModel? Live(PromotionDisplayModel? promotion)
    {
        if (promotion is null)
        {
            return null;
        }

        // Promotions are matched by Id and the live copy is returned, so its current end time and
        // wording apply.
        PromotionDisplayModel? current = _livePromotions.FirstOrDefault(p => p.Id == promotion.Id);
        return current is not null && UtcNow < current.EndsAt ? current : null;
    }

    /// <summary>The live window the named plan carries, falling back to the account-wide one.</summary>
    private PromotionDisplayModel? PromotionOfOffer(string? offerId)
    {
        PromotionDisplayModel? own = MobilePlanProducts.Count > 0
            ? SelectedSaleDisplay(offerId)?.Promotion
            : SubscriptionTiers.FirstOrDefault(t => t.TierId == offerId)?.Promotion;
        // Live is applied after the fallback, so an offer with its own promotion never falls back
        // to the account-wide one. If its own promotion has ended, the result is null even while
        // the account-wide one runs.
        return Live(own ?? _uniformPromotion);
    }
}
