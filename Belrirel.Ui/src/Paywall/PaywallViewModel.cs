/*
 * Holds the paywall dialog's state and produces a bool result through its request base. The
 * constructor resolves one payment service per store (iOS and Android may be absent, Stripe is
 * always requested), and probes pick the store at runtime. Status text goes through a few helpers:
 * transient messages fade after two timed delays, and loader text is held back while an accepted
 * purchase awaits recovery or the launch account was rejected. Once a switch is terminal, the
 * terminal notice replaces cleared or failed-load text. Many flags feed computed visibility
 * properties, so the Raise helpers re-announce those properties together after a state change.
 */
using System.Diagnostics;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Paywall;

// feature: paywall
/// <summary>
/// ViewModel for the paywall.
/// Detects platform (OperatingSystem.IsIOS/IsAndroid) and routes purchases to the matching service.
/// </summary>
public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    private bool _result;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<PaywallViewModel> _logger;
    /// <summary>
    /// May be null when the feature service has no service for this store, so every use must handle
    /// a missing instance.
    /// </summary>
    private readonly IIosPaymentService? _iosPaymentService;
    private readonly IAndroidPaymentService? _androidPaymentService;
    private readonly IStripePaymentsService? _stripePaymentService;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly IInteractionService _interactionService;
    private readonly ILauncherService _launcherService;
    private readonly ISalesApiClient _salesApiClient;
    private readonly TimeProvider _timeProvider;
    private readonly FeatureFlagService _featureFlagService;
    private readonly Stopwatch _stopwatch;
    private Guid _sessionId;
    private bool _sessionEnded;
    private PaywallReason _paywallReason;
    private bool _hasClosedBeenTracked;
    private long? _timeToFirstAction;
    private CancellationTokenSource _cts = new();

    [ObservableProperty]
    private List<Belrirel.Ui.Shared.AppStore.Models.Product> _products = [];

    [ObservableProperty]
    private List<MobilePlanProductDisplay> _mobilePlanProducts = [];

    [ObservableProperty]
    private List<Belrirel.Ui.Shared.StripePayments.Models.SubscriptionTierModel> _subscriptionTiers = [];

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private bool _isStatusMessageFading;

    [ObservableProperty]
    private bool _isPurchasing;

    [ObservableProperty]
    private string? _selectedProductId;

    [ObservableProperty]
    private bool _hasUserHadFreeTrial;

    [ObservableProperty]
    private bool _showingPlanSelection;

    [ObservableProperty]
    private int _carouselSelectedIndex;
    /// <summary>
    /// Non-null only while a fade is scheduled, and IsStatusMessageTransient reads this. Cancelling
    /// it stops the pending fade so a newer message is not cleared.
    /// </summary>
    private CancellationTokenSource? _transientStatusCts;
    private bool IsStatusMessageTransient => _transientStatusCts is not null;
    /// <summary>
    /// While set, SetLoaderStatus ignores updates and ShowTransientStatus shows its text without
    /// scheduling a fade, so the current message stays on screen until this is cleared.
    /// </summary>
    private bool _acceptedPurchaseAwaitingRecovery;

    [ObservableProperty]
    private PaywallLaunchMode _launchMode;
    private const string RestoreSignInAgainNotice =
        "Your purchase could not be linked to your account. Log in again, then use Restore Purchases.";

    /// <summary>
    /// Also blocks SetLoaderStatus, so loading and failure texts cannot overwrite the message shown
    /// for a rejected launch account.
    /// </summary>
    private bool _launchAccountRejected;
    private PurchaseOperationContext? _acceptedPurchaseWatch;

    [ObservableProperty]
    private PromotionDisplayModel? _promotion;

    [ObservableProperty]
    private string? _countdownText;
    private PromotionDisplayModel? _uniformPromotion;
    private PromotionDisplayModel? _switchPromotion;
    private bool _retiredQuotesAwaitStoreListing;
    private DispatcherTimer? _countdownTimer;
    private bool _expiryRefreshPending;
    internal Task LastExpiryRefresh { get; private set; }
    private bool _saleFallbackUsed;
    private bool _switchCompletedThisSession;
    private bool _switchTerminal;
    private Guid? _terminalPromotionId;
    private bool _serverFreeTrialEligible;
    private const string AcceptedPurchaseActivatedNotice = "Purchase successful!";
    /// <summary>
    /// Both tasks start out completed, so awaiting them before any retirement or activation work
    /// has begun returns at once.
    /// </summary>
    internal Task LaunchAccountRetirement { get; private set; } = Task.CompletedTask;
    internal Task AcceptedPurchaseActivation { get; private set; } = Task.CompletedTask;
    private string _acceptedPurchaseActivatedNotice = AcceptedPurchaseActivatedNotice;
    /// <summary>
    /// Defaults to the shared weak-reference messenger. The internal setter lets another messenger
    /// be substituted for this session.
    /// </summary>
    internal IMessenger SessionMessenger { get; set; } = WeakReferenceMessenger.Default;
    private int _purchaseOperationsBegun;
    private CatalogLoadEntry? _activeCatalogLoad;
    private readonly Lock _catalogLoadGate = new();
    private PaywallLaunchContext _launchContext = PaywallLaunchContext.None;

    private const string NoHigherPlanNotice = "No higher plan is available here right now.";
    private const string ChangingPlanStatus = "Changing your plan...";
    private const string ConfirmingPlanStatus = "Confirming your plan...";

    private const string ManageInGooglePlayNotice =
        "Open Google Play to see the changes available for your subscription.";

    private const string AppliesNowWithChargeNotice =
        "Your new plan starts now, and you're charged the prorated difference.";

    private const string AppliesAtPeriodEndNotice =
        "Your plan changes at the end of your billing period.";

    private const string AppStoreAppliesNowNotice =
        "Your new plan starts now. Apple refunds the unused part of your current plan.";

    private const string GooglePlayFullPriceNotice =
        "Your new plan starts now, and you're charged its full price. Your unused time is added to it.";

    private const string GooglePlayNoChargeNotice =
        "Your plan changes now at no charge. You keep the time you've paid for, and the new price applies at your renewal.";

    private const string TrialChangeNotice = "Your plan changes now. You are not charged during your trial.";
    private const string TrialFreeInformation = "This change applies now at no charge during your trial.";
    private const string TrialUpgradeInformation = "Upgrading during your trial ends the trial and charges you now.";
    private const string TrialUpgradeNotice = "Your free trial ends when you confirm, and you're charged now.";
    private const string TrialUncertainNotice = "Confirming this change may end your free trial and charge you for the new plan now.";
    private const string CheckingAppStoreSubscriptionStatus = "Checking your App Store subscription...";
    private const string AppStoreOwnershipNotice =
        "To change this plan, use the Apple ID that pays for the subscription and open App Store subscriptions.";
    private const string AppStoreCheckFailedNotice = "Couldn't check your App Store subscription. Please try again.";
    private const string AppStorePaymentsDisabledNotice = "In-app purchases are turned off on this iPhone.";
    private const string AccountChangedNotice =
        "The signed-in account changed. Open the paywall again to continue with this account.";
    private readonly IAccountPlanService _accountPlans;
    private readonly SubscriptionMutationCoordinator _planChanges;
    private Uri _launchEnvironment;
    private string? _launchUserId;
    private bool _sessionPlansEnabled;
    private List<SubscriptionTierV2> _mobileTiers = [];
    private List<SubscriptionTierModel> _catalogTiers = [];
    private List<MobilePlanProductDisplay> _catalogMobileProducts = [];
    private List<Product> _catalogProducts = [];
    private HashSet<string> _offeredTierIds = [];
    private PlanCatalog? _planCatalog;
    private bool _planCatalogApplied;
    private ResolvedPlan? _currentPlan;
    [ObservableProperty]
    private string? _selectedPlanKey;
    private Dictionary<string, string> _planOfTier = [];
    [ObservableProperty]
    private IReadOnlyList<PlanSelectionItem> _availablePlans = [];
    private IReadOnlyList<PromotionDisplayModel> _livePromotions = [];
    private readonly HashSet<Guid> _expiryRefreshedFor = [];
    private readonly HashSet<(string, string)> _reportedUnlistedSaleOffers = [];
    /// <summary>
    /// Only used while _switchTerminal is set. In that state the clear and load-failure helpers
    /// show this text in place of an empty string or a failure notice.
    /// </summary>
    private string _terminalNotice = string.Empty;
    private readonly Lock _criticalOperationGate = new();
    private readonly Dictionary<Guid, int> _criticalOperationCounts = [];

    private const string SaleFallbackNotice = "That offer is no longer available; continuing with the regular plan.";
    private const string SaleNoLongerAvailableNotice = "The sale is no longer available.";
    private const string IosCatalogUnavailableNotice = "App Store products are temporarily unavailable. Please try again.";
    private const string AndroidCatalogUnavailableNotice = "Google Play products are temporarily unavailable. Please try again.";
    private const string LoadingPlansStatus = "Loading available plans...";
    private const string SubscriptionPlansLoadFailureNotice = "Failed to load subscription plans. Please try again later.";
    private const string ProductsLoadFailureNotice = "Failed to load products. Please try again later.";
    private const string ProcessingPurchaseStatus = "Processing purchase...";
    private const string SwitchAlreadyCompletedNotice = "Your plan is already switching to the sale price.";
    private const string IosOfferChangedNotice = "The offer changed. Please review the updated price.";
    private const string StripeAcceptedUnconfirmedNotice =
        "Stripe accepted your payment, but your subscription could not be confirmed yet. Please sign in again or refresh your account — do not purchase again.";
    private const string StripeActivatedNotice = "Subscription activated!";
    private const string TrialStartedSaleAttachedNotice = "Trial started — the sale price begins after your trial!";
    private const string TrialStartedSaleNotAttachedNotice =
        "Trial started! The sale price could not be attached; you can switch in Settings while the sale lasts.";
    private const string DefaultFreeTrialCta = "Start Free Trial";
    private const string AndroidLaunchFailureNotice = "Could not start the Google Play purchase. Please try again.";
    private const string IosLaunchFailureNotice = "Could not complete the App Store purchase. Please try again.";
    private const string IosPromotionalLaunchFailureNotice = "Could not start the discounted purchase. Please try again.";
    /// <summary>
    /// The carousel slide chosen for CompositionFeaturesLocked in GetInitialCarouselSelectedIndex.
    /// It is internal so code outside this class can refer to the same slide.
    /// </summary>
    internal const int SolverSlideIndex = 6;
    [ObservableProperty]
    private bool _isShowcaseExpanded;

    [ObservableProperty]
    private string _reasonTitle = "";
    [ObservableProperty]
    private string _reasonPitch = "";
    [ObservableProperty]
    private string _statusMessage = string.Empty;

    /// <summary>
    /// These probes default to the runtime OS checks, and the Stripe probe defaults to true on
    /// every platform. The internal setters let callers replace platform detection.
    /// </summary>
    internal Func<bool> IsIosProbe { get; set; } = OperatingSystem.IsIOS;
    internal Func<bool> IsAndroidProbe { get; set; } = OperatingSystem.IsAndroid;
    internal Func<bool> IsStripePlatformProbe { get; set; } = () => true;

    public PaywallViewModel(
        UserSessionManager userSessionManager,
        IFeatureService featureService,
        ILogger<PaywallViewModel> logger,
        IInteractionService interactionService,
        ILauncherService launcherService,
        IAnalyticsReporter analyticsReporter,
        ISalesApiClient salesApiClient,
        TimeProvider timeProvider,
        FeatureFlagService featureFlagService,
        IAccountPlanService accountPlans,
        SubscriptionMutationCoordinator planChanges)
    {
        _accountPlans = accountPlans;
        _planChanges = planChanges;
        _userSessionManager = userSessionManager;
        _logger = logger;
        _analyticsReporter = analyticsReporter;
        _interactionService = interactionService;
        _launcherService = launcherService;
        _salesApiClient = salesApiClient;
        _timeProvider = timeProvider;
        _featureFlagService = featureFlagService;
        _stopwatch = new Stopwatch();

        // Only the two store services go through a TryGet call. The Stripe service comes from a
        // plain getter, but its field is still declared nullable.
        _iosPaymentService = featureService.TryGetIosPaymentService();
        _androidPaymentService = featureService.TryGetAndroidPaymentService();
        _stripePaymentService = featureService.GetStripePaymentsService();
    }

    public override SkrimAction SkrimAction => SkrimAction.None;

    /// <summary>
    /// Picks the first product that the cadence classifier marks as monthly. The result is null
    /// when MobilePlanProducts is empty or has no monthly entry. AnnualProduct works the same way
    /// for annual products.
    /// </summary>
    public MobilePlanProductDisplay? MonthlyProduct => MobilePlanProducts.FirstOrDefault(IsMonthlyProduct);
    public MobilePlanProductDisplay? AnnualProduct => MobilePlanProducts.FirstOrDefault(IsAnnualProduct);

    /// <summary>
    /// Every condition must hold for the button to show. For example, a user who has never had a
    /// trial still does not see it if IsSaleMode is true or the launch mode is
    /// SubscriptionSelection. Any change to these inputs has to be followed by
    /// RaiseTrialSectionVisibilityChanged or RaiseCompositionPresentationChanged, because this
    /// property has no backing field that would notify on its own.
    /// </summary>
    public bool ShowFreeTrialButton =>
        !HasUserHadFreeTrial
        && !ShowingPlanSelection
        && !IsSaleMode
        && LaunchMode != PaywallLaunchMode.SubscriptionSelection
        && !IsPlanChangeSession
        && SelectedPlanOffersTrial
        && !TrialButtonSaleWithoutTrial
        && !LiveSaleWithholdsTrialSlide;

    /// <summary>
    /// Always the complement of ShowFreeTrialButton, so exactly one of the two sections is visible.
    /// </summary>
    public bool ShowPlanSelectionContent => !ShowFreeTrialButton;
    /// <summary>
    /// Fixed at variant C no matter what the state is.
    /// </summary>
    public FreeTrialVariant CurrentFreeTrialVariant => FreeTrialVariant.C;

    /// <summary>
    /// Maps the reason the paywall opened to the slide shown first. For example, LimitReached
    /// starts on slide 1, CompositionFeaturesLocked starts on SolverSlideIndex (6), and any reason
    /// not listed falls back to slide 0.
    /// </summary>
    private static int GetInitialCarouselSelectedIndex(PaywallReason reason)
    {
        return reason switch
        {
            PaywallReason.AccountCreationNudge => 0,
            PaywallReason.LimitReached => 1,
            PaywallReason.AccountPromptAfterLimit => 2,
            PaywallReason.GeneratorLocked => 3,
            PaywallReason.RelocateLocked => 4,
            PaywallReason.FreeSolversLocked => 5,
            PaywallReason.CompositionFeaturesLocked => SolverSlideIndex,
            _ => 0
        };
    }

    /// <summary>
    /// Sorts the snapshot's tiers by DisplayOrder, so tiers ordered 2 and 1 come out as 1, 2. The
    /// sale display price and redeem URL are copied only when Live returns a promotion for the
    /// tier, and otherwise left null. The sale base price and sale duration are passed through
    /// whether or not a live promotion exists.
    /// </summary>
    private List<SubscriptionTierModel> ToSubscriptionTierModels(SubscriptionPlansSnapshot snapshot)
    {
        return snapshot.Tiers
            .OrderBy(t => t.DisplayOrder)
            .Select(t =>
            {
                var promotion = Live(snapshot.PromotionOf(t));
                return new SubscriptionTierModel(
                    t.TierId,
                    t.Name,
                    t.DisplayPrice,
                    t.TrialLengthDays,
                    t.Badge,
                    t.DisplayOrder,
                    t.SavingsDescription,
                    promotion is not null ? t.SaleDisplayPrice : default(decimal?),
                    promotion is null ? null : t.SaleRedeemUrl,
                    PlanCatalogPolicy.PlanKeyOf(t),
                    t.PlanRank,
                    t.BasePrice,
                    t.SaleBasePrice,
                    snapshot.SaleDurationOf(t),
                    promotion);
            })
            .ToList();
    }

    /// <summary>
    /// The properties listed here are computed from other state, so changing that state raises no
    /// notification for them. This method announces them all at once after sale or composition
    /// state changes.
    /// </summary>
    private void RaiseCompositionPresentationChanged()
    {
        OnPropertyChanged(nameof(IsSaleMode));
        OnPropertyChanged(nameof(PrimaryCtaText));
        OnPropertyChanged(nameof(FreeTrialCtaText));
        OnPropertyChanged(nameof(ShowFreeTrialButton));
        OnPropertyChanged(nameof(ShowPlanSelectionContent));
        RaiseSlideChipChanged();
        OnPropertyChanged(nameof(ShowSelectableStripePlans));
        OnPropertyChanged(nameof(ShowSaleHeader));
        OnPropertyChanged(nameof(SaleHeadline));
        OnPropertyChanged(nameof(SaleTermsText));
        OnPropertyChanged(nameof(HasSaleTerms));
    }

    /// <summary>
    /// A narrower announcement covering only the properties tied to trial-section visibility, for
    /// changes that leave the sale header and texts alone.
    /// </summary>
    private void RaiseTrialSectionVisibilityChanged()
    {
        OnPropertyChanged(nameof(ShowFreeTrialButton));
        OnPropertyChanged(nameof(ShowPlanSelectionContent));
        RaiseSlideChipChanged();
        OnPropertyChanged(nameof(ShowSelectableStripePlans));
        OnPropertyChanged(nameof(HasSaleTerms));
    }

    /// <summary>
    /// Cancels any pending fade and clears the fading flag. The message text itself is left as it
    /// is.
    /// </summary>
    private void StopTransientStatus()
    {
        _transientStatusCts?.Cancel();
        _transientStatusCts = null;
        IsStatusMessageFading = false;
    }

    /// <summary>
    /// The new text is set before the old fade is cancelled. This means a fade that was already
    /// running can no longer clear this text. If an accepted purchase awaits recovery, no fade is
    /// scheduled and the text stays.
    /// </summary>
    private void ShowTransientStatus(string text)
    {
        StatusMessage = text;
        StopTransientStatus();
        if (_acceptedPurchaseAwaitingRecovery)
            return;

        var cts = new CancellationTokenSource();
        _transientStatusCts = cts;
        _ = FadeTransientStatusAsync(cts.Token);
    }

    /// <summary>
    /// Waits TransientStatusDuration, switches on the fading flag, waits
    /// TransientStatusFadeDuration, then clears the text. Both delays run on the injected
    /// TimeProvider. A cancellation at either wait is swallowed and leaves the message as it was.
    /// </summary>
    private async Task FadeTransientStatusAsync(CancellationToken token)
    {
        try
        {
            await Task.Delay(TransientStatusDuration, _timeProvider, token);
            IsStatusMessageFading = true;
            await Task.Delay(TransientStatusFadeDuration, _timeProvider, token);
            StatusMessage = string.Empty;
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Silently does nothing in either blocking state, so callers cannot tell whether their text
    /// was shown.
    /// </summary>
    private void SetLoaderStatus(string text)
    {
        if (_acceptedPurchaseAwaitingRecovery || _launchAccountRejected)
            return;

        StatusMessage = text;
    }

    /// <summary>
    /// Clearing shows the terminal notice instead of an empty string once a switch is terminal.
    /// </summary>
    private void ClearTransientStatus() =>
        SetLoaderStatus(_switchTerminal ? _terminalNotice : string.Empty);

    /// <summary>
    /// Load-failure texts follow the same rule: the terminal notice wins over the products or plans
    /// failure message.
    /// </summary>
    private void ShowMobileLoadFailure() =>
        SetLoaderStatus(_switchTerminal ? _terminalNotice : ProductsLoadFailureNotice);

    private void ShowStripeLoadFailure() =>
        SetLoaderStatus(_switchTerminal ? _terminalNotice : SubscriptionPlansLoadFailureNotice);

    private static bool IsMonthlyProduct(MobilePlanProductDisplay productDisplay) =>
        IsMonthlyProduct(productDisplay.Title, productDisplay.Id);

    private static bool IsAnnualProduct(MobilePlanProductDisplay productDisplay) =>
        IsAnnualProduct(productDisplay.Title, productDisplay.Id);

    /// <summary>
    /// Classification passes the id first and the title second, in the reverse of this method's
    /// parameter order.
    /// </summary>
    private static bool IsMonthlyProduct(string title, string id) =>
        SubscriptionCadenceClassifier.Classify(id, title) == SubscriptionCadence.Monthly;

    private static bool IsAnnualProduct(string title, string id) =>
        SubscriptionCadenceClassifier.Classify(id, title) == SubscriptionCadence.Annual;

    /// <summary>
    /// Gathers every offer across all products. The result is true only when at least one offer
    /// exists and every offer's HasFreePhase equals false. No offers at all gives false, and any
    /// single offer whose HasFreePhase is not false makes the result false.
    /// </summary>
    internal static bool OffersNoFreePeriod(IEnumerable<AndroidSubscriptionProduct> storeProducts)
    {
        var offers = storeProducts.SelectMany(p => p.Offers).ToList();
        if (offers.Count > 0)
            return offers.All(o => o.HasFreePhase == false);

        return false;
    }

    /// <summary>
    /// Uses 14 days when the tier is missing or its trial length is zero or negative. For example,
    /// a length of 1 gives "1 day free," and a length of 7 gives "7 days free,".
    /// </summary>
    private static string FormatMobileFreeTrialTrialLine(SubscriptionTierV2? tier)
    {
        var trialDays = tier is not null && tier.TrialLengthDays > 0 ? tier.TrialLengthDays : 14;
        var unit = trialDays == 1 ? "day" : "days";
        return $"{trialDays} {unit} free,";
    }

    /// <summary>
    /// Takes the name and id from the tier when one is given, and from the product otherwise. An
    /// explicit renewalPrice overrides product.Price. The chosen price is then formatted per period
    /// according to the classified cadence and prefixed with "then ".
    /// </summary>
    private static string FormatMobileFreeTrialPriceLine(
        Belrirel.Ui.Shared.AppStore.Models.Product product,
        SubscriptionTierV2? tier,
        string? renewalPrice = null)
    {
        var title = tier?.Name ?? product.Title;
        var id = tier?.TierId ?? product.Id;
        return "then " + SubscriptionCadenceClassifier.Classify(id, title).PerPeriod(renewalPrice ?? product.Price);
    }
}
