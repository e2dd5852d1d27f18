using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.AvaloniaControls.Dialogs;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// I populate and drive the Paywall page where the user picks a subscription tier and checks
/// out through Stripe or a store: I load the tiers, products, and the user's plan; I build the
/// plan and add-on selection rows; I show either the Stripe checkout or the store product list
/// and run the buy; and I follow the checkout until a subscription is active, the store charges,
/// or it is cancelled. The page also validates the form and offers back and pick-plan navigation.
/// </summary>
public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    private string? GooglePlayChangeTiming()
    {
        // A trialing account gets no timing notice, whatever the replacement would be.
        if (IsAccountTrialing)
        {
            return null;
        }

        if (SelectedProductId is not { } id)
        {
            return null;
        }

        // This is null while a plan change is already pending, which falls to the last arm and
        // shows no notice.
        var replacement = AndroidReplacementTo(id);
        return replacement switch
        {
            AndroidReplacementBehavior.ChargeFullPrice => GooglePlayFullPriceNotice,
            AndroidReplacementBehavior.Deferred => AppliesAtPeriodEndNotice,
            AndroidReplacementBehavior.WithoutProration => GooglePlayNoChargeNotice,
            _ => null,
        };
    }

    private string? AppStoreChangeTiming()
    {
        if (IsAccountTrialing)
        {
            return null;
        }

        // Every part of both pairs must be known, including a plan mapped to the selected product;
        // missing any one shows no notice.
        if (_currentPlan?.Key is not { } currentKey
            || CurrentBillingCadence is not { } oldCadence
            || SelectedProductId is not { } selectedId
            || !_planOfTier.TryGetValue(selectedId, out var newKey)
            || SelectedCadence() is not { } newCadence)
        {
            return null;
        }

        // The tuples compare by value, so a pair not on the ladder gives -1 and no notice.
        var fromLevel = Array.IndexOf(AppStoreLevelsHighestFirst, (currentKey, oldCadence));
        var toLevel = Array.IndexOf(AppStoreLevelsHighestFirst, (newKey, newCadence));
        // Moving within the same level, such as to the same plan and cadence, has no timing to
        // state.
        if (fromLevel < 0 || toLevel < 0 || fromLevel == toLevel)
        {
            return null;
        }

        // A lower level has a greater index, because the ladder is ordered highest first.
        return toLevel >= fromLevel
            ? AppliesAtPeriodEndNotice
            : AppStoreAppliesNowNotice;
    }

    /// <summary>
    /// I label the plan picker with the plan a switch would move the user to, e.g.
    /// "Switch to Pro Max"; a switch to a different billing period of the current plan
    /// names it, e.g. "Switch to quarterly".
    /// </summary>
    private string PlanChangeCtaText
        => AvailablePlans.FirstOrDefault(p => p.Key == SelectedPlanKey) is not { } plan
            ? "Change plan"
            // A plan other than yours states what you are moving to.
            : !plan.IsCurrent
                ? (LaunchMode == PaywallLaunchMode.Upgrade ? "Upgrade to " : "Switch to ") + plan.Name
                // The plan you have names its price period, when it has more than one.
                : BillingPeriodName(SelectedCadence()) is not { } period
                    ? "Change plan"
                    : $"Switch to {period}";

    /// <summary>
    /// Annual is worded "yearly" to match the button text "Switch to yearly".
    /// </summary>
    private static string? BillingPeriodName(SubscriptionCadence? cadence) => cadence switch
    {
        SubscriptionCadence.Monthly => "monthly",
        SubscriptionCadence.Quarterly => "quarterly",
        SubscriptionCadence.Annual => "yearly",
        // An invalid selection has no period to name.
        _ => null
    };

    /// <summary>
    /// I head the plan-selection panel with what the user is here to do: upgrade, change
    /// the plan, or unlock a feature.
    /// </summary>
    public string? PlanSelectionBadgeText
        => LaunchMode switch
        {
            PaywallLaunchMode.Upgrade => "Upgrade your plan",
            PaywallLaunchMode.PlanChange => "Change your plan",
            _ => "Unlock feature"
        };

    /// <summary>
    /// I list account-store products that are neither monthly nor yearly, so none is silently
    /// left out of the picker.
    /// </summary>
    public IReadOnlyList<MobilePlanProductDisplay> UncategorizedMobileProducts
        => MobilePlanProducts
            .Where(p => SubscriptionCadenceClassifier.Classify(p.Id, p.Title) is not (SubscriptionCadence.Monthly or SubscriptionCadence.Annual))
            .ToList();

    /// <summary>
    /// This rebuilds the list on every read.
    /// </summary>
    public bool HasUncategorizedMobileProducts => UncategorizedMobileProducts.Count > 0;

    /// <summary>
    /// I say whether the product sold at offerId opens with the trial: the trial is the account's
    /// one, so a product sold at another price carries none. The product's own contract is
    /// followed once it loads; before that the bundled contract decides.
    /// </summary>
    private bool OfferSellsTrial(string offerId)
    {
        // Once store products are loaded, an offer not among them counts as opening with the
        // trial; only a loaded product with zero trial days counts as opening without it.
        if (MobilePlanProducts.Count > 0)
        {
            return _mobileTiers.FirstOrDefault(t => t.TierId == offerId) is not { } product || product.TrialLengthDays > 0;
        }

        // Before products load, an empty tier list counts as offering the trial.
        return SubscriptionTiers.Count == 0 || SubscriptionTiers.Any(t => t.TierId == offerId && t.HasTrial);
    }

    /// <summary>
    /// Whether the selected plan's action opens with the trial, so the checkout heading, the
    /// deals strip, and the buy button all word it with the account's one trial only when it
    /// applies, and state the price otherwise.
    /// </summary>
    private bool SelectedPlanOffersTrial
    {
        get
        {
            // The selection decides: its cadence's product opens with the trial or does not.
            if (MobilePlanProducts.Count > 0)
            {
                return OfferSellsTrial(SelectedProductId);
            }

            // Stripe: any tier with a trial carries the one trial; a catalog with no tiers
            // leaves it be.
            return SubscriptionTiers.Count == 0 || SubscriptionTiers.Any(t => t.HasTrial);
        }
    }

    /// <summary>
    /// The tiers whose plan lifts the capability the upgrade offers; null when the entry
    /// point offers the catalog whole, and empty when no capability or catalog is known.
    /// </summary>
    private HashSet<string>? LiftingTierIds(SubscriptionPlansSnapshot? snapshot)
    {
        // An upgrade surface filters the catalog to the plans that give the capability it
        // offers; every other entry point offers the catalog whole.
        if (!_launchContext.RequiresLiftingOffer)
        {
            return null;
        }

        // An empty set, unlike null, filters the catalog down to nothing, so a lifting surface
        // with no flag, snapshot or capability offers no plan.
        if (!_sessionPlansEnabled || snapshot is null || _launchContext.Capability is not { Length: > 0 } capability)
        {
            return [];
        }

        var catalog = PlanCatalog.From(snapshot.Plans);
        if (catalog is null)
        {
            return [];
        }

        var current = PlanResolution.Resolve(
            _userSessionManager.GetPlanKey(),
            _userSessionManager.HasValidSubscription(),
            catalog,
            _launchContext.AccountPlan?.Plan);

        // A tier is kept only when it is sellable and a purchasable plan with that tier's plan key
        // lifts the capability.
        return snapshot.Tiers
            .Where(tier =>
                PlanCatalogPolicy.IsSellableTier(tier, catalog)
                && PlanCatalogPolicy.PlanThatLifts(
                    catalog,
                    current,
                    capability,
                    _launchContext.AccountPlan?.Capabilities,
                    IsPlanChangeSession,
                    plan => plan.IsPurchasable && plan.Key == PlanCatalogPolicy.PlanKeyOf(tier)) is not null)
            .Select(tier => tier.TierId)
            .ToHashSet();
    }

    /// <summary>
    /// The device platform for a plan handoff, chosen by the same probes the upgrade buttons
    /// route by: one device, one store, one account record.
    /// </summary>
    private PaymentPlatform? DevicePaymentPlatform =>
        Belrirel.Ui.Features.Shared.Services.Plans.PlanManagement.DevicePlatform(
            IsIosProbe(),
            IsAndroidProbe(),
            IsStripePlatformProbe());

    /// <summary>
    /// The flag is passed into the replacement policy, so turning it off can change or remove the
    /// Android notice.
    /// </summary>
    private bool AndroidPlanChangesEnabled
        => _featureFlagService.IsEnabled("payments.android-plan-upgrades");

    /// <summary>
    /// I report whether the account is on an active trial, read from the account's own plan
    /// record.
    /// </summary>
    private bool IsAccountTrialing
        => _launchContext.AccountPlan is { } account
            && account.SubscriptionStatus == SubscriptionStatus.Trialing;

    /// <summary>
    /// Notices the plan picker and the current plan card by their own names, so changing
    /// the chosen plan reaches the page.
    /// </summary>
    private void RaiseCurrentPlanPresentationChanged()
    {
        OnPropertyChanged(nameof(PlanSelectorItems));
        OnPropertyChanged(nameof(ShowPlanSelector));
        OnPropertyChanged(nameof(ShowCurrentPlanCard));
        OnPropertyChanged(nameof(CurrentPlanCardTitle));
    }

    /// <summary>
    /// The selected plan row; setting it selects the row's plan, so a binding sees the
    /// whole gesture through the selected key it reports.
    /// </summary>
    public PlanSelectionItem? SelectedPlan
    {
        get => AvailablePlans.FirstOrDefault(p => p.Key == SelectedPlanKey);
        set
        {
            // A null value leaves the selection as it is, but the change is still raised so a
            // binding that cleared it reads the selected row back.
            if (value is not null)
            {
                SelectPlan(value.Key);
            }

            OnPropertyChanged(nameof(SelectedPlan));
        }
    }

    private void ResetPlanSession(PaywallLaunchContext context)
    {
        _launchContext = context;
        // The host and user are captured at launch, so a later catalog is announced for the
        // account that opened the page.
        _launchEnvironment = GlobalValues.ActiveApiUri;
        _launchUserId = _userSessionManager?.GetUserId();
        _sessionPlansEnabled = _featureFlagService.IsEnabled("payments.pricing-plans");
        // Everything from an earlier session is cleared, so its catalog, tiers and highlight
        // cannot carry into this one.
        _planCatalogApplied = false;
        _planCatalog = null;
        _currentPlan = null;
        _offeredTierIds = [];
        _planOfTier = [];
        _catalogTiers = [];
        _catalogMobileProducts = [];
        _catalogProducts = [];
        AvailablePlans = [];
        // A new session starts with nothing highlighted.
        SelectedPlanKey = null;
        RaiseCurrentPlanPresentationChanged();
        OnPropertyChanged(nameof(IsPlanChangeSession));
        OnPropertyChanged(nameof(PlanChangeInformation));
        OnPropertyChanged(nameof(PlanSelectionBadgeText));
    }

    /// <summary>
    /// I remember the catalog, tell the account surface it was read, and build the plan list
    /// the user sees. With the pricing-plans flag off I do nothing; without a catalog every
    /// loaded product is offered under the default plan, unless the session changes a plan
    /// or asks for a lifting offer.
    /// </summary>
    private void ApplyPlanCatalog(SubscriptionPlansSnapshot? snapshot)
    {
        if (!_sessionPlansEnabled)
        {
            return;
        }

        // This is null when the snapshot has no usable plans, and the code after it works without
        // a catalog.
        _planCatalog = PlanCatalog.From(snapshot?.Plans);
        if (_planCatalog is not null
            && _launchEnvironment is { } catalogHost
            && IsLaunchAccountSignedIn())
        {
            // The catalog is announced only when it parsed, the host is known and the launch
            // account is still signed in.
            WeakReferenceMessenger.Default.Send(new PlanCatalogReadMessage(catalogHost, _planCatalog));
        }

        // These copies fix the product lists the plan list was built from, and the sale tags and
        // cadence lookups read them later.
        _catalogTiers = SubscriptionTiers;
        _catalogMobileProducts = MobilePlanProducts;
        _catalogProducts = Products;
        var tiers = snapshot?.Tiers ?? [];

        _currentPlan = PlanResolution.Resolve(
            _userSessionManager.GetPlanKey(),
            _userSessionManager.HasValidSubscription(),
            _planCatalog,
            _launchContext.AccountPlan?.Plan);

        // Grouping first keeps a repeated tier id from making ToDictionary throw; the first entry
        // of the group decides its plan.
        _planOfTier = tiers.GroupBy(t => t.TierId).ToDictionary(g => g.Key, g => PlanCatalogPolicy.PlanKeyOf(g.First()));
        var lifting = LiftingTierIds(snapshot);
        _offeredTierIds = tiers
            .Where(t => PlanCatalogPolicy.IsSellableTier(t, _planCatalog) && ModeOffers(t) && (lifting is null || lifting.Contains(t.TierId)))
            .Select(t => t.TierId)
            .ToHashSet();

        // A snapshot with neither plans nor tiers falls back to offering every loaded product
        // under "pro".
        if (snapshot is null || (snapshot.Plans is null && snapshot.Tiers.Count == 0))
        {
            // Plan-change and lifting sessions get no fallback, so their list stays empty and the
            // no-plan notice can show.
            if (!IsPlanChangeSession
                && !_launchContext.RequiresLiftingOffer)
            {
                foreach (var productId in _catalogMobileProducts.Select(p => p.Id).Concat(_catalogTiers.Select(t => t.TierId)))
                {
                    _offeredTierIds.Add(productId);
                    // TryAdd keeps any plan already mapped for the id.
                    _planOfTier.TryAdd(productId, "pro");
                }
            }
        }

        _planCatalogApplied = true;
        // Only ids actually loaded as products or tiers count, and each plan appears once however
        // many products it has.
        var offered = _offeredTierIds.Where(id =>
                _catalogTiers.Any(t => t.TierId == id) || _catalogMobileProducts.Any(p => p.Id == id))
            .Select(PlanOf)
            .Distinct()
            .ToList();
        // A plan missing from the catalog gets rank 0, so it sorts first, and its key for a name,
        // or "Pro" for "pro".
        AvailablePlans = offered
            .Select(key =>
            {
                var record = _planCatalog?.Find(key);
                return new PlanSelectionItem(
                    key,
                    record?.Name ?? (key == "pro" ? "Pro" : key),
                    record?.Rank ?? 0,
                    key == _currentPlan.Key,
                    true,
                    PlanShowsSale(key));
            })
            .OrderBy(item => item.Rank)
            .ToList();
        // A highlight asked for earlier is kept when its plan is offered; otherwise one is
        // chosen from the offered plans.
        var requested = SelectedPlanKey;
        SelectedPlanKey = requested is not null && offered.Contains(requested) ? requested : HighlightedPlan(offered);
        // The selection is published again even when the key did not change, because the plan list
        // itself was replaced.
        PublishSelectedPlan(SelectedCadence(), selectProduct: true);
        OnPropertyChanged(nameof(PlanChangeInformation));
    }

    /// <summary>
    /// I show a notice when a plan-change session has applied its catalog but offers no plan,
    /// so the user is not left on an empty list.
    /// </summary>
    private void ShowNoPlanChangeNoticeIfNothingOffered()
    {
        if (_planCatalogApplied && IsPlanChangeSession && AvailablePlans.Count == 0)
        {
            SetLoaderStatus(NoHigherPlanNotice);
        }
    }

    /// <summary>Whether a plan catalog has been applied.</summary>
    internal bool HasPlanCatalog => _planCatalogApplied && _planCatalog is not null;

    /// <summary>Whether an offered plan gives the capability.</summary>
    internal bool OffersPlanThatLifts(string capability) =>
        _planCatalogApplied && _planCatalog is not null && _currentPlan is not null
        && PlanCatalogPolicy.PlanThatLifts(
            _planCatalog,
            _currentPlan,
            capability,
            _launchContext.AccountPlan?.Capabilities,
            IsPlanChangeSession,
            plan => AvailablePlans.Any(item => item.Key == plan.Key)) is not null;

    /// <summary>
    /// A tier with no mapped plan is treated as "pro".
    /// </summary>
    private string PlanOf(string tierId)
        => _planOfTier.TryGetValue(tierId, out var plan) ? plan : "pro";

    /// <summary>
    /// Before a catalog is applied, or with no plan highlighted, every product passes.
    /// </summary>
    private bool InSelectedPlan(string id)
        => !_planCatalogApplied || SelectedPlanKey is null || PlanOf(id) == SelectedPlanKey;

    /// <summary>Whether a sellable, mode-bearing product of the given plan is on offer.</summary>
    private bool OfferedInPlan(string id, string planKey)
        => _offeredTierIds.Contains(id) && PlanOf(id) == planKey;

    /// <summary>
    /// Whether the plan's tab carries a sale tag: an offered product of the plan is on sale,
    /// unless the tab opens the trial at the regular price.
    /// </summary>
    private bool PlanShowsSale(string planKey)
        => !PlanTabStartsTheTrialAtTheRegularPrice(planKey)
           && (_catalogMobileProducts.Any(p => p.HasSalePrice && OfferedInPlan(p.Id, planKey))
               || _catalogTiers.Any(t => t.HasSalePrice && OfferedInPlan(t.TierId, planKey)));

    /// <summary>
    /// The sale tag is withheld only on the pre-paywall checkout for a trial-eligible user outside
    /// plan selection, where a trial tier of the plan opens at the regular price.
    /// </summary>
    private bool PlanTabStartsTheTrialAtTheRegularPrice(string planKey)
        => LaunchMode == PaywallLaunchMode.PrePaywall
           && IsCheckoutTrialEligible
           && !ShowingPlanSelection
           && _catalogTiers.Any(t => t.HasTrial && OfferedInPlan(t.TierId, planKey));

    /// <summary>
    /// I refresh the tabs' sale tags while the page sits open, replacing the list only when
    /// a tag changed, so highlight and selection survive.
    /// </summary>
    private void RefreshPlanSaleTags()
    {
        if (!_planCatalogApplied)
        {
            return;
        }

        var refreshed = AvailablePlans
            .Select(item => item with { HasSale = PlanShowsSale(item.Key) })
            .ToList();
        // Only the sale flags are compared, so the list, and with it highlight and selection, is
        // replaced only when a tag actually changed.
        if (!refreshed.Select(item => item.HasSale).SequenceEqual(AvailablePlans.Select(item => item.HasSale)))
        {
            AvailablePlans = refreshed;
        }
    }

    /// <summary>
    /// This is null when no catalog is applied or the catalog does not have the tier's plan.
    /// </summary>
    private int? RankOfTier(string tierId) => _planCatalog?.Find(PlanOf(tierId))?.Rank;

    /// <summary>
    /// The kind of Android replacement a move to the tier would be, or none while a change is
    /// already pending. The levels come from the catalog, the cadences from the products.
    /// </summary>
    private AndroidReplacementBehavior? AndroidReplacementTo(string targetTierId)
    {
        if (_launchContext.AccountPlan?.PendingChange is not null)
        {
            return null;
        }

        var currentTierId = _launchContext.AccountPlan?.CurrentTierId;
        var oldProduct = _mobileTiers.FirstOrDefault(t => t.TierId == currentTierId);
        var newProduct = _mobileTiers.FirstOrDefault(t => t.TierId == targetTierId);

        // With either rank unknown the direction stays null and the policy decides without it.
        var direction = _currentPlan?.Rank is { } from && RankOfTier(targetTierId) is { } to
            ? AndroidPlanChangePolicy.DirectionOf(from, CurrentBillingCadence, to, CadenceOfTier(targetTierId))
            : null;

        var sameProduct = AndroidPlanChangePolicy.IsSameProduct(
            oldProduct?.StoreProductId, _currentPlan?.Key, newProduct?.StoreProductId, PlanOf(targetTierId));

        return AndroidPlanChangePolicy.ReplacementFor(direction, sameProduct, AndroidPlanChangesEnabled);
    }

    private SubscriptionCadence? CadenceOfTier(string tierId)
    {
        // The mobile product's title is tried before the Stripe tier's name.
        var text = _catalogMobileProducts.FirstOrDefault(p => p.Id == tierId)?.Title
                   ?? _catalogTiers.FirstOrDefault(t => t.TierId == tierId)?.Name;

        var cadence = SubscriptionCadenceClassifier.Classify(tierId, text);
        // Unknown becomes null, so callers treat an unclassified product as having no cadence.
        return cadence is SubscriptionCadence.Unknown ? null : cadence;
    }

}
