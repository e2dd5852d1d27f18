/*
 * Backs the settings page. It mirrors user preferences held in UserConfig.Settings, shows account,
 * subscription and plan state, and runs developer tools, server switching and plan changes.
 * Presenting the route bumps a generation counter, replaces the cancellation source and starts
 * loading the user. Releasing the route bumps the counter again and cancels that source, so async
 * work begun earlier drops its result when it resumes. Loading runs UpdateUser, then the promotion
 * refresh, then RefreshPlanAsync, and each writes observable properties whose change hooks
 * re-raise the derived visibility and text properties. Picker selections write straight back into
 * the settings object, and a throttled subscription saves it.
 */
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using R3;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RngMode = Belrirel.Core.Shared.RngMode;

namespace Belrirel.Ui.Features.Settings;

[PageRoute("settings", typeof(RouteState), typeof(SettingsView))]
public partial class SettingsViewModel : PageViewModelBase
{
    private readonly UserSessionManager _userSessionManager;
    private readonly ImageLoader _imageLoader;
    private readonly IInteractionService _interactionService;
    private readonly ILauncherService _launcherService;
    private readonly PaywallService _paywallService;
    private readonly IAccountPlanService _accountPlans;
    private readonly SubscriptionMutationCoordinator _planChanges;
    private readonly FeatureFlagService _featureFlags;
    /// <summary>
    /// Null when the feature service offers no Stripe payments service. The billing portal path and
    /// the Stripe wording of the management instructions both branch on this.
    /// </summary>
    private readonly IStripePaymentsService? _stripePaymentsService;
    /// <summary>
    /// Null when no local database update service is available. CanImportFromProduction and the
    /// import command both require it.
    /// </summary>
    private readonly ILocalDatabaseUpdateService? _dbUpdateService;
    private readonly IDrillHistorySeedService _drillHistorySeedService;
    private readonly ICloudSimService _cloudSimService;
    private readonly ILogger<SettingsViewModel> _logger;
    private readonly ISalesApiClient _salesApiClient;
    private readonly IPlanAccess _planAccess;
    private readonly TimeProvider _timeProvider;
    private readonly IAccountDeletionFlow _deletionFlow;

    public SettingsViewModel(
        UserSessionManager userSessionManager,
        ImageLoader imageLoader,
        IInteractionService interactionService,
        ILauncherService launcherService,
        PaywallService paywallService,
        IFeatureService featureService,
        IDrillHistorySeedService drillHistorySeedService,
        ICloudSimService cloudSimService,
        IMessenger? messenger,
        ILogger<SettingsViewModel> logger,
        ISalesApiClient salesApiClient,
        IPlanAccess planAccess,
        TimeProvider timeProvider,
        IAccountDeletionFlow deletionFlow,
        IAccountPlanService accountPlans,
        SubscriptionMutationCoordinator planChanges,
        FeatureFlagService featureFlags)
    {
        _accountPlans = accountPlans;
        _planChanges = planChanges;
        _featureFlags = featureFlags;
        _userSessionManager = userSessionManager;
        _imageLoader = imageLoader;
        _interactionService = interactionService;
        _launcherService = launcherService;
        _paywallService = paywallService;
        Messenger = messenger;
        _stripePaymentsService = featureService.TryGetStripePaymentsService();
        _dbUpdateService = featureService.TryGetLocalDatabaseUpdateService();
        _drillHistorySeedService = drillHistorySeedService;
        _cloudSimService = cloudSimService;
        _logger = logger;
        _salesApiClient = salesApiClient;
        _planAccess = planAccess;
        _timeProvider = timeProvider;
        _deletionFlow = deletionFlow;

        // The enablement check is passed as a lambda, so PaymentTestToolsViewModel reads
        // DeveloperTestTools.IsEnabled each time it asks rather than once here. The diagnostics
        // service comes from the global container and may be null.
        PaymentTestTools = new PaymentTestToolsViewModel(
            userSessionManager,
            Ioc.Default.GetService<IIosPaymentDiagnostics>(),
            () => DeveloperTestTools.IsEnabled);

        // Field initializers run before this body, so _playerInsightsRow and _internalRow already
        // exist here. They are the same instances that RefreshConditionalRows later hides or
        // shows.
        SettingsMenu =
        [
            new SettingsMenuItem(SettingCategory.Account, "Account"),
            new SettingsMenuItem(SettingCategory.Game, "Game Settings"),
            new SettingsMenuItem(SettingCategory.SimBrowser, "Sim Browser"),
            new SettingsMenuItem(SettingCategory.LookAndFeel, "Look And Feel"),
            _playerInsightsRow,
            _internalRow
        ];
        // Account must be selected before RefreshConditionalRows runs, because that method reads
        // SelectedSettingCategory.Value.
        SelectedSettingCategory = SettingsMenu.First(x => x.Value == SettingCategory.Account);
        RefreshConditionalRows();

        // Each stored preference is looked up among its options, and a default is used when none
        // matches. Assigning a Selected property fires its change hook, which writes the value
        // back into UserConfig.Settings, so a fallback also replaces what was stored.
        SelectedBetSizeMode = AvailableBetSizeModes.FirstOrDefault(x => x == UserConfig.Settings.BetSizeDisplayMode)
            ?? AvailableBetSizeModes.First(x => x.Value == BetSizeDisplayMode.Bbs);
        SelectedRngMode = AvailableRngModes.FirstOrDefault(x => x == UserConfig.Settings.RngMode)
            ?? AvailableRngModes.First(x => x.Value == RngMode.HigherIsAggressive);
        SelectedDrillPace = AvailableDrillPaces.FirstOrDefault(x => x == UserConfig.Settings.Drills.DrillPace)
            ?? AvailableDrillPaces.First(x => x.Value == DrillPace.Relaxed);
        SelectedCardStyle = AvailableCardStyles.FirstOrDefault(x => x.Kind == UserConfig.Settings.CardStyle)
            ?? AvailableCardStyles.First(x => x.Kind == CardRendererKind.Classic);

        // The server option is matched by endpoint, not by key: an option matches when its key
        // maps in ApiEndpoints to the current BaseUri. A key missing from the dictionary never
        // matches. With no match, the first option is used.
        SelectedServer = AvailableServers.FirstOrDefault(x =>
                x.Value != null
                && UserConfig.Settings.Server.ApiEndpoints.TryGetValue(x.Value, out var endpoint)
                && endpoint == UserConfig.Settings.Server.BaseUri)
            ?? AvailableServers.First();

        // SetupColors must run first so that ColorSchemes is filled. Matching uses Colors.Name,
        // which can differ from the scheme's display Name. The lookup falls back to the scheme
        // whose Colors.Name is "Default", then to the first scheme.
        SetupColors();
        SelectedColorScheme = ColorSchemes.FirstOrDefault(s => s.Colors.Name == UserConfig.Settings.Colors.Name)
            ?? ColorSchemes.FirstOrDefault(s => s.Colors.Name == "Default")
            ?? ColorSchemes.First();
    }

    // SaveSettings is a static method, which can't be replaced by an NSubstitute, so tests inject an override instead.
    internal Func<CancellationToken, Task> SaveSettingsOverride { get; set; } = UserConfig.SaveSettings;

    /// <summary>
    /// Holds the load started in OnRoutePresenting, so that OnRoutePresented can await it and let
    /// its exceptions surface there.
    /// </summary>
    private Task? _routeLoading;
    /// <summary>
    /// Cancellation source for one presentation, linked to the route token. Commands use its token
    /// and fall back to CancellationToken.None once it is null after release.
    /// </summary>
    private CancellationTokenSource? _cts;

    private DispatcherTimer? _promotionExpiryTimer;
    /// <summary>
    /// Incremented on every present and every release. Async work records the value before awaiting
    /// and discards its result if the value has changed.
    /// </summary>
    private long _routeGeneration;
    /// <summary>
    /// Incremented at the start of each promotion refresh, so that of several overlapping refreshes
    /// only the latest may set ActivePromotion.
    /// </summary>
    private long _promotionRefresh;
    /// <summary>
    /// True from OnRoutePresenting until OnRouteReleased. While it is false, expiry ticks do
    /// nothing and every stale check fails.
    /// </summary>
    private bool _routeIsActive;
    private readonly CompositeDisposable _subscriptions = [];
    [ObservableProperty] private bool _isLoggedIn;
    [ObservableProperty] private Avalonia.Media.Imaging.Bitmap? _avatar;
    [ObservableProperty] private string _username = "";
    [ObservableProperty] private string _email = "";
    [ObservableProperty] private string _usernameUpdateMessage = "";
    [ObservableProperty] private bool _hasUsernameUpdateError;
    /// <summary>
    /// Captures UserConfig.Settings when the instance is built. MonitorSettingsChanges observes
    /// this object and its child settings objects.
    /// </summary>
    [ObservableProperty] private UserSettings _settings = UserConfig.Settings;
    [ObservableProperty] private SubscriptionStatus _subscriptionStatus;
    [ObservableProperty] private SubscriptionSource _subscriptionSource;
    [ObservableProperty] private PromotionDisplayModel? _activePromotion;

    /// <summary>
    /// Defaults to the platform PlanManagement gives for a build that is neither iOS nor Android
    /// but is a Stripe platform. It can be overridden at initialization. When it is null, the plan
    /// catalog is never loaded.
    /// </summary>
    internal PaymentPlatform? DevicePaymentPlatform { get; init; } =
        PlanManagement.DevicePlatform(isIos: false, isAndroid: false, isStripePlatform: true);

    /// <summary>
    /// The store the current device sells through. Where the subscription source is compared with
    /// it, null counts as Stripe.
    /// </summary>
    internal SubscriptionSource? DeviceSubscriptionStore { get; init; }

    public bool ShowUpgradeButton
    {
        get
        {
            // && binds tighter than ||, so the button shows in two cases: an inactive or invalid
            // status with no access granted by the account plan, or any time a paid upgrade is
            // offered, whatever the status. Example: status Valid with ShowPaidUpgrade true still
            // shows it.
            return (SubscriptionStatus is SubscriptionStatus.Inactive or SubscriptionStatus.Invalid)
                && !AccountGrantsAccess
                || ShowPaidUpgrade;
        }
    }

    public bool HasActiveSubscription =>
        SubscriptionStatus is
            SubscriptionStatus.Valid or
            SubscriptionStatus.ValidCancel or
            SubscriptionStatus.TrialingLicense or
            SubscriptionStatus.TrialingLicenseWithCancel;

    /// <summary>
    /// Shown only for an active subscription that also has a way to be managed, either a store link
    /// or the Stripe portal. Example: an Apple subscription viewed on a Google Play device has no
    /// link and is not Stripe, so the button hides.
    /// </summary>
    public bool ShowManageSubscriptionButton =>
        HasActiveSubscription && (SubscriptionManagementUri is not null || CanOpenStripeBillingPortal);

    private bool CanOpenStripeBillingPortal =>
        SubscriptionSource == SubscriptionSource.Stripe && _stripePaymentsService is not null;

    /// <summary>
    /// The Stripe check comes first, so a Stripe subscription always reads "Manage billing", even
    /// during a cancelled trial.
    /// </summary>
    public string ManageSubscriptionButtonText =>
        CanOpenStripeBillingPortal
            ? "Manage billing"
            : SubscriptionStatus == SubscriptionStatus.TrialingLicenseWithCancel
                ? "Manage or Cancel Trial"
                : "Manage or Cancel Subscription";

    /// <summary>
    /// Shows the instructions inline when the subscription was bought through a store other than
    /// the device's. Example: with DeviceSubscriptionStore null, the device counts as Stripe, so an
    /// active Google Play subscription shows them and a Stripe one does not.
    /// </summary>
    public bool ShowInlineSubscriptionInstructions =>
        SubscriptionSource != (DeviceSubscriptionStore ?? SubscriptionSource.Stripe)
        && !string.IsNullOrEmpty(SubscriptionManagementInstructions);

    public string SubscriptionManagementInstructions {
        get {
            // Empty unless the subscription is active. ManageSubscription captures this text
            // before it tries anything and shows it as the failure alert. That is why the Stripe
            // wording, when a portal service exists, reports a failed portal rather than
            // explaining how to manage billing.
            if (!HasActiveSubscription) {
                return "";
            }
            return SubscriptionSource switch {
                SubscriptionSource.AppleAppStore =>
                    IsSubscriptionFromOtherMobileStore
                        ? "Your plan is billed through the Apple App Store. On an iPhone or iPad, open Settings > your name > Subscriptions > Belrirel Poker, then choose Cancel Subscription or Cancel Free Trial. Use the Apple Account you subscribed with."
                        : "Your plan is billed through Apple. On your iPhone or iPad, open Settings > your name > Subscriptions > Belrirel Poker, then choose Cancel Subscription or Cancel Free Trial. You can also visit account.apple.com. Use the Apple Account you subscribed with.",
                SubscriptionSource.GooglePlay =>
                    IsSubscriptionFromOtherMobileStore
                        ? "Your plan is billed through Google Play. On an Android device, open the Play Store > your profile > Payments & subscriptions > Subscriptions > Belrirel Poker, then choose Cancel subscription. Use the Google Account you subscribed with."
                        : "Your plan is billed through Google Play. Open the Play Store > your profile > Payments & subscriptions > Subscriptions > Belrirel Poker, then choose Cancel subscription. You can also visit play.google.com/store/account/subscriptions. Use the Google Account you subscribed with.",
                SubscriptionSource.Stripe =>
                    _stripePaymentsService is null
                        ? "Your plan is billed through Stripe. Manage it in the Belrirel desktop app or in your browser."
                        : "We could not open the billing portal. Try again, or contact support@helpdesk.example.",
                SubscriptionSource.SolvovanPoker =>
                    "You can manage or cancel your subscription at SolvovanPoker.com.",
                _ => ""
            };
        }
    }

    /// <summary>
    /// True only when the device and the subscription are on opposite mobile stores, Apple against
    /// Google. Every other pairing is false, including a null device store.
    /// </summary>
    private bool IsSubscriptionFromOtherMobileStore =>
        (DeviceSubscriptionStore is SubscriptionSource.AppleAppStore && SubscriptionSource == SubscriptionSource.GooglePlay) ||
        (DeviceSubscriptionStore is SubscriptionSource.GooglePlay && SubscriptionSource == SubscriptionSource.AppleAppStore);

    private Uri? SubscriptionManagementUri {
        get {
            // Null for a subscription on the opposite mobile store, and for every source other
            // than Apple and Google. ShowManageSubscriptionButton then depends on the Stripe
            // portal alone.
            if (IsSubscriptionFromOtherMobileStore) {
                return null;
            }
            return SubscriptionSource switch {
                SubscriptionSource.AppleAppStore => new Uri("https://apps.apple.com/account/subscriptions"),
                SubscriptionSource.GooglePlay => new Uri("https://play.google.com/store/account/subscriptions"),
                _ => null
            };
        }
    }

    /// <summary>
    /// Every condition must hold: a cancelled trial billed through Stripe, a promotion that is live
    /// now and has call-to-action text, and no completed switch recorded for this user and
    /// promotion id. The clock and the paywall record are not observed, so UpdateUser raises this
    /// property by name, and the expiry timer clears ActivePromotion when the promotion ends.
    /// </summary>
    public bool ShowSwitchToSale =>
        SubscriptionStatus is SubscriptionStatus.TrialingLicenseWithCancel &&
        ActivePromotion is { } p &&
        p.IsActiveAt(_timeProvider.GetUtcNow()) &&
        !string.IsNullOrEmpty(p.SwitchToSaleCta) &&
        SubscriptionSource == SubscriptionSource.Stripe &&
        !UserConfig.Settings.Paywall.HasCompletedSwitch(_userSessionManager.GetUserId(), p.Id);

    public string SwitchToSaleText =>
        ActivePromotion?.SwitchToSaleCta ?? "";

    private static SubscriptionSource CurrentPlatformSubscriptionSource =>
        SubscriptionSource.Stripe;

    private static PaymentPlatform CurrentPaymentPlatform => PaymentPlatform.Stripe;

    private void ScheduleSwitchExpiry(PromotionDisplayModel? promotion) {
        // Stops any pending timer first, so at most one expiry timer exists. A promotion that has
        // already ended gets no timer.
        _promotionExpiryTimer?.Stop();
        _promotionExpiryTimer = null;
        if (promotion is null) {
            return;
        }

        var remaining = promotion.EndsAt - _timeProvider.GetUtcNow();
        if (remaining <= TimeSpan.Zero) {
            return;
        }

        // Example: a promotion ending in 3 h waits 1 h (the cap), rechecks and reschedules. Once
        // less than an hour remains, the wait is the remainder plus one second, so the tick lands
        // after EndsAt and HandleSwitchExpiryTick sees the promotion expired.
        var delay = remaining + TimeSpan.FromSeconds(1);
        if (delay > MaxSwitchExpiryTick) {
            delay = MaxSwitchExpiryTick;
        }

        var timer = new DispatcherTimer {
            Interval = delay
        };
        // The timer stops itself on its first tick, which makes it one-shot. The handler receives
        // the promotion the timer was scheduled for, not whatever ActivePromotion holds when it
        // fires.
        timer.Tick += (_, _) => {
            timer.Stop();
            HandleSwitchExpiryTick(promotion);
        };
        _promotionExpiryTimer = timer;
        timer.Start();
    }

    private static readonly TimeSpan MaxSwitchExpiryTick = TimeSpan.FromHours(1);

    internal void HandleSwitchExpiryTick(PromotionDisplayModel scheduledFor) {
        if (!_routeIsActive) {
            return;
        }
        if (!ReferenceEquals(ActivePromotion, scheduledFor)) {
            // A newer promotion owns the property; its own tick handles its expiry.
            return;
        }

        // A tick can arrive while time still remains, for example after a wait capped at one hour.
        // The same promotion is then rescheduled instead of cleared.
        if (scheduledFor.EndsAt - _timeProvider.GetUtcNow() > TimeSpan.Zero) {
            ScheduleSwitchExpiry(scheduledFor);
            return;
        }

        // Clearing fires OnActivePromotionChanged, which raises ShowSwitchToSale and stops the
        // timer through ScheduleSwitchExpiry(null).
        ActivePromotion = null;
    }

    private async Task RefreshPromotionAsync() {
        long refresh = ++_promotionRefresh;
        // Clears the promotion first, so a refresh that is skipped, stale or failing leaves none
        // shown. Only a cancelled trial billed through Stripe fetches one.
        ActivePromotion = null;
        if (SubscriptionStatus is not SubscriptionStatus.TrialingLicenseWithCancel
            || SubscriptionSource != SubscriptionSource.Stripe) {
            return;
        }
        // The route generation and this refresh's number are captured before any await, and
        // ReadSnapshot compares them after each call.
        long generation = _routeGeneration;
        try {
            bool plansEnabled = PlansEnabled;
            var platform = CurrentPaymentPlatform;
            var token = _cts?.Token ?? CancellationToken.None;
            Result<SubscriptionPlansSnapshot, ApiError> read;
            // With pricing plans on, the read that includes plans is tried first. If its snapshot
            // has no Promotions, the plain read follows, so promotions still load when the richer
            // response leaves them out.
            if (plansEnabled)
                read = await _salesApiClient.GetSubscriptionPlansAsync(
                    platform, includePlans: true, token);
            else
                read = await _salesApiClient.GetSubscriptionPlansAsync(platform, token);
            var snapshot = ReadSnapshot(read);
            if (snapshot is null) {
                return;
            }
            if (plansEnabled && snapshot.Promotions is null) {
                read = await _salesApiClient.GetSubscriptionPlansAsync(platform, token);
                snapshot = ReadSnapshot(read);
                if (snapshot is null) {
                    return;
                }
            }
            // The promotion is chosen for the session's plan key. A null result leaves
            // ActivePromotion null.
            ActivePromotion = snapshot.PromotionForPlan(_userSessionManager?.GetPlanKey());

            SubscriptionPlansSnapshot? ReadSnapshot(Result<SubscriptionPlansSnapshot, ApiError> result) {
                // Returns null, which ends the refresh, when the route has left, a newer
                // presentation or refresh has started, or the token is cancelled. A client
                // cancellation is logged at debug level and any other API error as a warning; both
                // also return null.
                if (!_routeIsActive || generation != _routeGeneration || refresh != _promotionRefresh
                    || token.IsCancellationRequested) {
                    _logger.LogDebug(
                        "Ignoring a promotion refresh its route or a newer refresh left behind");
                    return null;
                }
                if (!result.IsError) {
                    return result.Value;
                }
                if (result.Error.Kind == ApiErrorKind.ClientCanceled) {
                    _logger.LogDebug("Promotion refresh cancelled");
                }
                else {
                    _logger.LogWarning(result.Error.Exception,
                        "Promotion refresh failed: {Details} {StatusCode}",
                        result.Error.Details, result.Error.StatusCode);
                }
                return null;
            }
        }
        catch (OperationCanceledException) {
            return;
        }
        catch (Exception ex) {
            _logger.LogWarning(ex, "Promotion refresh failed");
        }
    }

    [RelayCommand]
    private async Task SwitchToSale() {
        try {
            await _paywallService.ShowPaywall(
                PaywallReason.ManageSubscription,
                PaywallLaunchMode.SwitchToSale,
                _cts?.Token ?? CancellationToken.None);
            await UpdateUser();
        }
        catch (OperationCanceledException) {
            // Route left while the switch paywall was open; let the action wind down quietly.
        }
    }

    public SettingsMenuItem[] SettingsMenu { get; }

    private readonly SettingsMenuItem _playerInsightsRow =
        new(SettingCategory.PlayerInsights, "Player Insights");

    private readonly SettingsMenuItem _internalRow = new(SettingCategory.Internal, "Internal");

    private void RefreshConditionalRows() {
        // Internal appears only for organization members, and Player Insights only when the
        // experimental flag is on. If Internal hides while it is selected, the selection returns
        // to Account so no hidden page stays selected.
        _internalRow.IsHidden = !IsOrganizationMember;
        _playerInsightsRow.IsHidden = !UserConfig.Settings.Experimental.ArePlayerInsightsEnabled;

        if (_internalRow.IsHidden && SelectedSettingCategory.Value == SettingCategory.Internal) {
            SelectedSettingCategory = SettingsMenu.First(x => x.Value == SettingCategory.Account);
        }
    }

    [ObservableProperty] private SelectionOption<SettingCategory>? _selectedSettingCategory;
    [ObservableProperty] private bool _isRootShown = true;

    public ObservableCollection<AppColorScheme> ColorSchemes { get; } = [];

    [ObservableProperty] private AppColorScheme? _selectedColorScheme;

    public CardStyleOption[] AvailableCardStyles { get; } =
    [
        new(CardRendererKind.Classic, "Classic", CardRenderers.Classic),
        new(CardRendererKind.TwoColor, "Two Color", CardRenderers.TwoColor),
        new(CardRendererKind.FourColor, "Four Color", CardRenderers.FourColor)
    ];

    [ObservableProperty] private CardStyleOption? _selectedCardStyle;

    public SelectionOption<BetSizeDisplayMode>[] AvailableBetSizeModes { get; } =
    [
        new(BetSizeDisplayMode.PercentOfPot, "Percent of pot"),
        new(BetSizeDisplayMode.Bbs, "Big Blinds")
    ];

    [ObservableProperty] private SelectionOption<BetSizeDisplayMode>? _selectedBetSizeMode;

    public SelectionOption<RngMode>[] AvailableRngModes { get; } =
    [
        new(RngMode.HigherIsAggressive, "Higher"),
        new(RngMode.LowerIsAggressive, "Lower")
    ];

    [ObservableProperty] private SelectionOption<RngMode>? _selectedRngMode;

    public SelectionOption<DrillPace>[] AvailableDrillPaces { get; } =
    [
        new(DrillPace.Relaxed, "Relaxed"),
        new(DrillPace.Brisk, "Brisk"),
        new(DrillPace.Rapid, "Rapid")
    ];

    [ObservableProperty] private SelectionOption<DrillPace>? _selectedDrillPace;

    /// <summary>
    /// Built once from the configured endpoints when the instance is created. AddCustomServer and
    /// RemoveCustomServer then change this list and ApiEndpoints together.
    /// </summary>
    public ObservableCollection<SelectionOption<string>> AvailableServers { get; } =
    [
        .. UserConfig.Settings.Server.ApiEndpoints.Select(kvp =>
                    new SelectionOption<string>(kvp.Key,
                        // Named environments are suffixed with their endpoint
                        Enum.TryParse(kvp.Key, ignoreCase: true, out ApiEnvironment _)
                            ? $"{kvp.Key}: {kvp.Value}"
                            : kvp.Key)) // Custom servers are shown as-is
    ];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCustomServerSelected))]
    private SelectionOption<string>? _selectedServer;
    /// <summary>
    /// Set while a declined switch is reverted, so that OnSelectedServerChanged ignores the revert
    /// instead of prompting again.
    /// </summary>
    private bool _suppressServerChange;
    [ObservableProperty] private string _newCustomServerUri = "";
    public bool IsCustomServerSelected {
        get {
            // Custom servers are keyed by their URL, which does not parse as an ApiEnvironment,
            // while named environments do. Enum.TryParse also accepts numeric strings, so a key
            // such as "1" counts as named.
            return SelectedServer?.Value != null && !Enum.TryParse(SelectedServer.Value, ignoreCase: true, out ApiEnvironment _);
        }
    }

    public bool IsNonProductionServer => !UserConfig.Settings.Server.IsProduction;

    /// <summary>
    /// Server settings show for organization members, and also whenever the active server is not
    /// production, whatever the membership.
    /// </summary>
    public bool ShowServerSettings => IsOrganizationMember || IsNonProductionServer;

    [ObservableProperty] private string _importFromProductionStatus = "";
    [ObservableProperty] private string _routeNavigatorInput = "";
    [ObservableProperty] private string _routeNavigatorStatus = "";
    [ObservableProperty] private string _replaySnapshotJson = "";
    [ObservableProperty] private string _replaySnapshotStatus = "";
    /// <summary>
    /// Kept as text for the entry box. ParseHandCount turns it into a number only when seeding
    /// starts.
    /// </summary>
    [ObservableProperty] private string _drillHistorySeedCount = "5000";
    [ObservableProperty] private bool _isDrillHistoryBusy;
    [ObservableProperty] private string _drillHistorySeedStatus = "";

    [ObservableProperty] private GetAccountPlanResponse? _accountPlan;
    [ObservableProperty] private PlanCatalog? _planCatalog;
    [ObservableProperty] private string? _planStatusText;
    [ObservableProperty] private bool _isSubscriptionOperationRunning;
    /// <summary>
    /// Requesters that have already had a session refresh for plan reconciliation. The set is
    /// cleared on each presentation, so CatchUpSessionAsync refreshes at most once per user, server
    /// and presentation.
    /// </summary>
    private readonly HashSet<Requester> _sessionCatchUps = [];
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ShowRefreshPlanButton))]
    private bool _earlierChangeNeedsRefresh;

    public PaymentTestToolsViewModel PaymentTestTools { get; }

    [RelayCommand]
    private void NavigateToRoute() {
        if (string.IsNullOrWhiteSpace(RouteNavigatorInput)) {
            RouteNavigatorStatus = "Enter a route.";
            return;
        }

        RouteNavigatorStatus = "";
        Messenger?.Send(new NavigationUrlMessage(
            NormalizeRouteInput(RouteNavigatorInput),
            NavigationPlacement.Push));

        static string NormalizeRouteInput(string rawRoute) {
            var trimmed = rawRoute.Trim();
            if (!trimmed.StartsWith('/') && Uri.TryCreate(trimmed, UriKind.Absolute, out _)) {
                return trimmed;
            }
            // Leading slashes are removed and the app scheme is prefixed, so " /drills " becomes
            // the scheme followed by "drills" (on Linux and macOS Uri reads "/drills" as an
            // absolute file path, hence the slash test above). Absolute URIs pass through trimmed.
            return "belrirel://" + trimmed.TrimStart('/');
        }
    }

    [RelayCommand]
    private async Task ReplayDrillSnapshot() {
        if (string.IsNullOrWhiteSpace(ReplaySnapshotJson)) {
            ReplaySnapshotStatus = "Paste a replay snapshot JSON.";
            return;
        }

        DrillReplaySnapshot? snapshot;
        try {
            // Uses the source-generated context for DrillReplaySnapshot. A JSON error or a literal
            // null ends with a status message and no navigation.
            snapshot = JsonSerializer.Deserialize<DrillReplaySnapshot>(ReplaySnapshotJson, BelrirelCoreJsonContext.Default.DrillReplaySnapshot);
        }
        catch (JsonException ex) {
            ReplaySnapshotStatus = "Failed to parse snapshot JSON: " + ex.Message;
            return;
        }

        if (snapshot is null) {
            ReplaySnapshotStatus = "Snapshot JSON deserialized to null.";
            return;
        }

        // Libraries are loaded fresh on every replay, and both the snapshot's library id and its
        // sim id must be found among them.
        var allSims = await _cloudSimService.GetSimLibraries();
        if (allSims.IsError) {
            ReplaySnapshotStatus = "Failed to load sim libraries: " + allSims.Error.Details;
            return;
        }

        var matchingLibrary = allSims.Value.FirstOrDefault(l => l.Id == snapshot.SimLibraryId);
        if (matchingLibrary is null) {
            ReplaySnapshotStatus = $"Sim library '{snapshot.SimLibraryId}' not found.";
            return;
        }

        var matchingSim = matchingLibrary.PokerSims.FirstOrDefault(s => s.Id == snapshot.PokerSimId);
        if (matchingSim is null) {
            ReplaySnapshotStatus = $"Sim '{snapshot.PokerSimId}' not found in library '{matchingLibrary.Name}'.";
            return;
        }

        // The replay drill uses only the snapshot's sim, starts at the recorded node with the
        // recorded hero position, and runs to the end of the hand.
        var configuration = new DrillConfiguration {
            SimLibrary = matchingLibrary,
            SimLibraryId = matchingLibrary.Id,
            PokerSims = [matchingSim],
            PokerSimIds = [matchingSim.Id],
            SolverOptions = new BelrirelSolverOptions {
                FeatureContext = Belrirel.Core.Shared.BelrirelFeature.DrillRunner
            },
            HeroPosition = snapshot.HeroPosition,
            EndPoint = DrillEndPoint.HandEnd,
            ForcedNodeId = snapshot.StartingNodeId
        };

        var routeState = new DrillTableRouteState {
            DrillType = Belrirel.Core.Drills.Models.DrillType.Normal,
            Configuration = configuration,
            OpponentDrillBehavior = new OpponentDrillBehavior {
                Preflop = OpponentPreflopBehavior.Realistic
            },
            ReplaySnapshot = snapshot
        };

        // The status is cleared only once navigation is about to be requested, so every failure
        // path above leaves its message visible.
        ReplaySnapshotStatus = "";
        Messenger?.Send(NavigationRequestMessage.DrillTable(routeState));
    }
    public bool CanSeedDrillHistory => _drillHistorySeedService.CanSeed;

    private bool CanRunDrillHistorySeed => CanSeedDrillHistory && !IsDrillHistoryBusy;

    [RelayCommand(CanExecute = nameof(CanRunDrillHistorySeed))]
    private async Task SeedDrillHistory() {
        // OnIsDrillHistoryBusyChanged re-evaluates CanExecute, which disables the button while
        // seeding. The method repeats the check, so a direct call made while busy does nothing.
        if (!CanRunDrillHistorySeed) {
            return;
        }
        // Example: "12,000" gives 12000, while "-3" and "abc" both give 0, which stops here with a
        // message.
        int target = ParseHandCount(DrillHistorySeedCount);
        if (target <= 0) {
            DrillHistorySeedStatus = "Enter a hand count greater than zero.";
            return;
        }

        IsDrillHistoryBusy = true;
        try {
            // Progress<int> posts reports to the synchronization context that was current when it
            // was created, so status updates from the seeding work run on that context.
            var progress = new Progress<int>(done => DrillHistorySeedStatus = $"Seeding… {done:N0} / {target:N0} hands");
            int written = await _drillHistorySeedService.SeedAsync(
                target, progress, _cts?.Token ?? CancellationToken.None);
            DrillHistorySeedStatus = $"Seeded {written:N0} hands across ~6 months.";
        }
        catch (OperationCanceledException) {
            // Route left mid-seed; nothing to report.
        }
        catch (Exception ex) {
            DrillHistorySeedStatus = "Seed failed: " + ex.Message;
        }
        finally {
            // Reset in finally, so every outcome, including cancellation and failure, re-enables
            // the command.
            IsDrillHistoryBusy = false;
        }
    }

    private static int ParseHandCount(string? text) {
        // With invariant culture and NumberStyles.Any, surrounding whitespace and comma group
        // separators are accepted. Text that does not parse gives 0, and parsed values are clamped
        // to 0..500,000. Example: "900000" becomes 500000.
        if (!int.TryParse(text,
                System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture,
                out int value)) {
            return 0;
        }
        return Math.Clamp(value, 0, 500_000);
    }

    protected override async void OnAuthChanged(Supabase.Gotrue.Constants.AuthState state) {
        // The catch keeps failures from escaping this async void method. A token refresh keeps the
        // same user, so the loaded plan is kept. Any other auth change clears the plan before
        // reloading, so one account's plan is not shown while another's loads.
        try {
            IsLoggedIn = _userSessionManager.IsLoggedIn;
            if (state != Supabase.Gotrue.Constants.AuthState.TokenRefreshed) {
                ClearAccountPlan();
            }
            await UpdateUser();
            // Server visibility and the menu rows read IsOrganizationMember, so they are re-raised
            // after the new user has loaded.
            OnPropertyChanged(nameof(IsNonProductionServer));
            OnPropertyChanged(nameof(ShowServerSettings));
            RefreshConditionalRows();
        }
        catch (Exception ex) {
            Log.Information(ex, "Failed while changing auth in {Type}", nameof(SettingsViewModel));
        }
    }

    private async Task UpdateUser() {
        // Profile fields load only when signed in and keep their previous values otherwise. Status
        // and source are read before RefreshPromotionAsync because it gates on them, and the plan
        // refresh runs last.
        if (_userSessionManager.IsLoggedIn) {
            var avatar = await _imageLoader.LoadImage(_userSessionManager.GetAvatarPath(), _cts?.Token ?? CancellationToken.None);
            Avatar = avatar;
            Username = _userSessionManager.GetUsername() ?? "";
            Email = _userSessionManager.GetEmail() ?? "";
        }

        SubscriptionStatus = _userSessionManager.GetSubscriptionStatus();
        SubscriptionSource = _userSessionManager.GetSubscriptionSource();
        await RefreshPromotionAsync();
        OnPropertyChanged(nameof(ShowSwitchToSale));
        await RefreshPlanAsync();
    }

    public override async ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default) {
        // Bumping the generation and replacing the linked source cancels and invalidates work from
        // any earlier presentation. The user load is started and left running, and
        // OnRoutePresented awaits it.
        _routeIsActive = true;
        _routeGeneration++;
        _sessionCatchUps.Clear();
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = CancellationTokenSource.CreateLinkedTokenSource(token);

        IsLoggedIn = _userSessionManager.IsLoggedIn;
        PaymentTestTools.Refresh();
        _routeLoading = LoadUserData();

        return;

        async Task LoadUserData()
        {
            // The session is checked for expiry only after the user data has loaded.
            await UpdateUser();
            await _userSessionManager.EnsureUnexpiredSessionAsync();
        }
    }

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        // Settings are observed only on the first presentation. Awaiting _routeLoading lets errors
        // from the load surface here, and clearing it stops a later presentation from awaiting an
        // old task.
        if (isFirstPresent)
        {
            MonitorSettingsChanges();
        }

        if (_routeLoading is not null)
        {
            await _routeLoading;
            _routeLoading = null;
        }

    }

    private async Task HandleServerChangeAsync(SelectionOption<string>? oldValue, SelectionOption<string> newValue) {
        // Runs from OnSelectedServerChanged without being awaited. An unknown key, or a selection
        // whose endpoint is already the BaseUri, returns at once. That is how a matched initial
        // selection passes without a prompt.
        if (newValue?.Value == null) {
            return;
        }

        if (!UserConfig.Settings.Server.ApiEndpoints.TryGetValue(newValue.Value, out var newEndpoint)) {
            return;
        }

        if (newEndpoint == UserConfig.Settings.Server.BaseUri) {
            return;
        }

        var decision = await _interactionService.PromptAsync(
            PromptChoices.YesNo,
            "Switch Server",
            "Changing the API server will log you out and close the app. Continue?"
        );

        // Declining restores the previous option with _suppressServerChange set, so the revert
        // does not start another prompt.
        if (decision != PromptResult.Accepted) {
            _suppressServerChange = true;
            SelectedServer = oldValue;
            _suppressServerChange = false;
            return;
        }

        // Accepting saves the new base URI, signs out and ends the process with exit code 0.
        UserConfig.Settings.Server.BaseUri = newEndpoint;
        await UserConfig.SaveSettings();
        await _userSessionManager.Logout();
        Environment.Exit(0);
    }

    [RelayCommand]
    private void ChangeSettingsCategory(SelectionOption<SettingCategory> category) {
        // Options without a value do nothing. Root returns to the category list, and Player
        // Insights navigates to its own page without changing the selection. Any other category
        // becomes selected and hides the list.
        if (!category.HasValue) {
            return;
        }

        if (category.Value == SettingCategory.Root) {
            IsRootShown = true;
            return;
        }

        if (category.Value == SettingCategory.PlayerInsights) {
            Messenger?.Send(NavigationRequestMessage.InsightsLanding);
            return;
        }

        SelectedSettingCategory = category;
        IsRootShown = false;
    }

    [RelayCommand]
    private void Back() {
        ChangeSettingsCategory(new SelectionOption<SettingCategory>(SettingCategory.Root));
    }

    private void SetupColors()
    {
        // Rebuilds the three built-in schemes, each with a preview image loaded from the app
        // assets. Only the third scheme sets the pair, non-pair and range colors; the other two
        // leave those properties as ColorSettings initializes them.
        ColorSchemes.Clear();

        ColorSchemes.Add(new AppColorScheme
        {
            Name = "Default",
            Description = "Balanced everyday theme",
            Image = new Avalonia.Media.Imaging.Bitmap(
                Avalonia.Platform.AssetLoader.Open(
                    new Uri("avares://Belrirel.Ui/Assets/Images/colors-default.png"))),
            Colors = new ColorSettings
            {
                Name = "Default",
                MatrixColorText = "#000000",
                MatrixColorFold = "#94dcff",
                MatrixColorCheckCall = "#ffff00",
                MatrixColorBets1 = "#ffa77b",
                MatrixColorBets2 = "#ff8041",
                MatrixColorBets3 = "#817fff",
                MatrixColorBets4 = "#0081c0",
                MatrixColorBets5 = "#008000",
                MatrixColorBets6 = "#00c700",
                MatrixColorBets7 = "#00fe00",
                MatrixColorBets8 = "#ff5352",
                MatrixColorBets9 = "#ff0200",
                MatrixColorAllin = "#8b0100"
            }
        });

        ColorSchemes.Add(new AppColorScheme
        {
            Name = "Contrast",
            Description = "Stronger separation between actions",
            Image = new Avalonia.Media.Imaging.Bitmap(
                Avalonia.Platform.AssetLoader.Open(
                    new Uri("avares://Belrirel.Ui/Assets/Images/colors-high-contrast.png"))),
            Colors = new ColorSettings
            {
                Name = "Contrast",
                MatrixColorText = "#000000",
                MatrixColorFold = "#ffffff",
                MatrixColorCheckCall = "#117733",
                MatrixColorBets1 = "#00e84d",
                MatrixColorBets2 = "#ddcc77",
                MatrixColorBets3 = "#44aa99",
                MatrixColorBets4 = "#00aaff",
                MatrixColorBets5 = "#88ccee",
                MatrixColorBets6 = "#ffa4b3",
                MatrixColorBets7 = "#cc6677",
                MatrixColorBets8 = "#332288",
                MatrixColorBets9 = "#aa4499",
                MatrixColorAllin = "#882255"
            }
        });

        ColorSchemes.Add(new AppColorScheme
        {
            Name = "Pio style",
            Description = "Inspired by solver-style colors",
            Image = new Avalonia.Media.Imaging.Bitmap(
                Avalonia.Platform.AssetLoader.Open(
                    new Uri("avares://Belrirel.Ui/Assets/Images/colors-pio.jpg"))),
            Colors = new ColorSettings
            {
                Name = "Pio",
                MatrixColorText = "#FF000000",
                MatrixBackgroundPairs = "#FFA9A9A9",
                MatrixBackgroundNonPair = "#FF808080",
                MatrixColorRange = "#FFFFCC00",
                MatrixColorFold = "#FF6DA2C0",
                MatrixColorCheckCall = "#FF8FBC8B",
                MatrixColorBets1 = "#FFDD8A70",
                MatrixColorBets2 = "#FFCF7D65",
                MatrixColorBets3 = "#FFC16D59",
                MatrixColorBets4 = "#FFB15B4A",
                MatrixColorBets5 = "#FF9F4236",
                MatrixColorBets6 = "#FFFF0000",
                MatrixColorBets7 = "#FFFF0000",
                MatrixColorBets8 = "#FFFF0000",
                MatrixColorBets9 = "#FFFF0000",
                MatrixColorAllin = "#FF8B0000"
            }
        });
    }

    [RelayCommand]
    private async Task UpdateAvatar() {
        try {
            // The picker starts from the current avatar. An empty or unchanged choice does
            // nothing; otherwise the avatar is saved to the account before the new image is loaded
            // and shown.
            var oldAvatarUrl = _userSessionManager.GetAvatarPath();
            var mediator = _interactionService.CreateRequestMediator<AvatarPickerViewModel>();
            await mediator.LoadAvatars(oldAvatarUrl ?? "", _cts?.Token ?? CancellationToken.None);
            var newAvatarUrl = await _interactionService.RequestAsync(mediator, DialogPlacements.FillOnSmall);

            if (string.IsNullOrWhiteSpace(newAvatarUrl) || oldAvatarUrl == newAvatarUrl) {
                return;
            }

            await _userSessionManager.SetAvatar(newAvatarUrl, _cts?.Token ?? CancellationToken.None);
            var avatar = await _imageLoader.LoadImage(newAvatarUrl, _cts?.Token ?? CancellationToken.None);
            Avatar = avatar;
        }
        catch (OperationCanceledException) {
        }
    }

    [RelayCommand]
    private async Task UpdateUsername() {
        try {
            var success = await _userSessionManager.SetUsername(Username, _cts?.Token ?? CancellationToken.None);

            // The error flag is set only on failure, and the message text follows the same result.
            HasUsernameUpdateError = !success;
            UsernameUpdateMessage = !success ? "Username unavailable. Try another name." : "Username updated!";
        }
        catch (OperationCanceledException) {
        }
    }

    [RelayCommand]
    private async Task ResetRenameUser() {
        // Discards an edit by restoring the session's username and clearing the result message and
        // error flag.
        Username = _userSessionManager.GetUsername() ?? "";
        UsernameUpdateMessage = "";
        HasUsernameUpdateError = false;
    }

    [RelayCommand]
    private async Task SignIn() {
        try {
            // However the login dialog closes, IsLoggedIn and the profile are then reread from the
            // session, so a dismissed dialog leaves the previous state in place.
            var mediator = _interactionService.CreateRequestMediator<LoginViewModel>();
            await _interactionService.RequestAsync(mediator, true);
            IsLoggedIn = _userSessionManager.IsLoggedIn;
            await UpdateUser();
        }
        catch (OperationCanceledException) {
        }
    }

    [RelayCommand]
    private async Task SignOut() {
        try {
            // Signing out opens the sign-in dialog straight away. ExitUnlessSignedInAsync sits
            // outside the try, so even after a cancellation the app alerts and exits with code 1
            // if nobody ends up signed in.
            await _userSessionManager.Logout(_cts?.Token ?? CancellationToken.None);
            IsLoggedIn = false;
            Email = "";
            await SignIn();
        }
        catch (OperationCanceledException) {
        }
        await ExitUnlessSignedInAsync();
    }

    [RelayCommand]
    private Task DeleteAccount() =>
        DeleteAccountAsync(_deletionFlow, _interactionService, SignInAfterDeletionAsync, ExitUnlessSignedInAsync);

    internal static async Task DeleteAccountAsync(IAccountDeletionFlow deletionFlow,
        IInteractionService interactions,
        Func<Task> signInAfterDeletion,
        Func<Task> exitUnlessSignedIn) {
        // A false result from the flow means it was abandoned. A cancellation after the account
        // was already deleted still goes on to the sign-in check because IsDeleted is set; a
        // cancellation before deletion just returns.
        var mediator = interactions.CreateRequestMediator<AccountDeletionViewModel>();
        try {
            if (!await deletionFlow.RunAsync(interactions, mediator, signInAfterDeletion)) {
                return;
            }
        }
        catch (OperationCanceledException) {
            if (!mediator.IsDeleted) {
                return;
            }
        }
        await exitUnlessSignedIn();
    }

    private async Task ExitUnlessSignedInAsync() {
        // Does nothing while a user is signed in. Otherwise it shows an alert and ends the process
        // with exit code 1.
        if (!_userSessionManager.IsLoggedIn) {
            _logger.LogWarning("User must be signed in to use Belrirel Poker");
            await _interactionService.AlertAsync("Exiting", "You must be signed in to use Belrirel Poker");
            Environment.Exit(1);
        }
    }

    /// After a successful deletion the account is gone; there's no sign out to do, only a
    /// sign in to the new account. Signing in replaces the session rather than logging one out
    /// first, because the deleted session has already been signed out.
    private async Task SignInAfterDeletionAsync() {
        await SignIn();
    }

    [RelayCommand]
    private async Task UpgradeAccount() {
        try {
            var token = _cts?.Token ?? CancellationToken.None;
            // When a paid upgrade is available, the paywall opens in upgrade mode; otherwise it
            // opens in its default mode. Status and source are reread only after an upgrade, but
            // the plan is refreshed after every paywall close.
            var upgraded = ShowPaidUpgrade
                ? await _paywallService.ShowPaywall(
                    new PaywallRequest(PaywallReason.ManageSubscription, PaywallLaunchMode.Upgrade),
                    token)
                : await _paywallService.ShowPaywall(PaywallReason.ManageSubscription, token);
            if (upgraded) {
                SubscriptionStatus = _userSessionManager.GetSubscriptionStatus();
                SubscriptionSource = _userSessionManager.GetSubscriptionSource();
            }
            await RefreshPlanAsync();
        }
        catch (OperationCanceledException) {
        }
    }

    [RelayCommand(CanExecute = nameof(ShowManageSubscriptionButton))]
    private async Task ManageSubscription() {
        if (!ShowManageSubscriptionButton) {
            return;
        }

        // Tries the Stripe portal first, then the store page, and falls back to an alert showing
        // the instructions captured beforehand. A portal result the user cancelled ends quietly.
        // Any other portal error is logged and the store link is tried; for Stripe that link is
        // null, so the alert follows.
        var token = _cts?.Token ?? CancellationToken.None;
        var instructions = SubscriptionManagementInstructions;
        try {
            if (CanOpenStripeBillingPortal) {
                var result = await _stripePaymentsService!.GoToBillingPortal(token);
                token.ThrowIfCancellationRequested();
                if (!result.IsError || result.Error?.Kind == StripePaymentErrorKind.Cancelled) {
                    return;
                }
                _logger.LogError("Failed to open customer portal: {Error}", result.Error?.Message);
            }

            var uri = SubscriptionManagementUri;
            if (uri is not null) {
                token.ThrowIfCancellationRequested();
                if (await _launcherService.LaunchUriAsync(uri)) {
                    return;
                }
            }
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested) {
            return;
        }
        catch (Exception ex) {
            _logger.LogError(ex, "Failed to open subscription management");
        }

        if (!token.IsCancellationRequested) {
            await _interactionService.AlertAsync("Unable to open subscription management", instructions, true);
        }
    }

    [RelayCommand]
    private async Task AddCustomServer() {
        // Accepts only absolute http or https URLs that are not already present, comparing URLs by
        // their string form. The URL string serves as both key and label. Selecting the new option
        // passes it to HandleServerChangeAsync, which asks before switching.
        if (!Uri.TryCreate(NewCustomServerUri, UriKind.Absolute, out var uri)) {
            await _interactionService.AlertAsync("Invalid URL", "Please enter a valid server URL.");
            return;
        }

        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) {
            await _interactionService.AlertAsync("Invalid URL", "Please enter a valid URL.");
            return;
        }

        if (UserConfig.Settings.Server.ApiEndpoints.Values.Any(v => v.ToString() == uri.ToString())) {
            await _interactionService.AlertAsync("Duplicate URL", "This server URL has already been added.");
            return;
        }

        var key = uri.ToString();
        UserConfig.Settings.Server.ApiEndpoints[key] = uri;

        var newOption = new SelectionOption<string>(key, key);
        AvailableServers.Add(newOption);
        SelectedServer = newOption;
        NewCustomServerUri = "";
    }

    [RelayCommand]
    private void RemoveCustomServer() {
        // Only custom entries can be removed; IsCustomServerSelected guards the named
        // environments. Afterwards the first remaining option is selected, or null if none remain.
        if (SelectedServer?.Value == null || !IsCustomServerSelected) {
            return;
        }

        var serverToRemove = SelectedServer.Value;
        UserConfig.Settings.Server.ApiEndpoints.Remove(serverToRemove);
        AvailableServers.Remove(SelectedServer);

        SelectedServer = AvailableServers.FirstOrDefault();
    }

    [RelayCommand]
    private async Task ResetToProduction() {
        // Declining leaves everything unchanged. Accepting resets the server settings, saves them,
        // signs out and ends the process with exit code 0.
        var decision = await _interactionService.PromptAsync(
            PromptChoices.YesNo,
            "Reset to Production",
            "This will switch to the production server, log you out, and close the app. Continue?"
        );

        if (decision != PromptResult.Accepted) {
            return;
        }

        UserConfig.Settings.Server.ResetToProduction();
        await UserConfig.SaveSettings();
        await _userSessionManager.Logout();
        Environment.Exit(0);
    }

    /// <summary>
    /// Offered only when the database audience is not production and an update service is present.
    /// </summary>
    public bool CanImportFromProduction =>
        !GlobalValues.DbAudience.IsProduction() && _dbUpdateService is not null;

    [RelayCommand(CanExecute = nameof(CanImportFromProduction))]
    private async Task ImportFromProduction() {
        // Repeats the CanExecute checks, so the method does nothing when called directly in the
        // wrong state.
        if (_dbUpdateService is null || GlobalValues.DbAudience.IsProduction()) {
            return;
        }

        var decision = await _interactionService.PromptAsync(
            PromptChoices.YesNo,
            "Import production data",
            $"This replaces the '{GlobalValues.DbAudience.ToSlug()}' database with a copy of your production data and migrates it. The app will close, and you must restart it for the change to take effect. Continue?"
        );

        if (decision != PromptResult.Accepted) {
            return;
        }

        ImportFromProductionStatus = "Importing production database...";
        var result = await _dbUpdateService.SeedFromProductionAsync();

        // On error, the details or a generic message are shown and the app keeps running. On
        // success, an alert is shown and the process exits with code 0.
        if (result.IsError) {
            ImportFromProductionStatus = result.Error.Details ?? "Failed to import production database.";
            return;
        }

        await _interactionService.AlertAsync(
            "Import complete",
            "Production data was imported. The app will now close — restart it to continue with the imported data.");

        Environment.Exit(0);
    }

    private void MonitorSettingsChanges() {
        // Merges change notifications from the settings object and its nine child objects.
        // ThrottleLast opens a 500 ms window on a change and emits only the last change in it, so
        // a burst such as a color scheme copy produces one save of the final state. Saves go
        // through SaveSettingsOverride; failures are logged and the subscription stays alive.
        Observable.Merge(
                Settings.ObservePropertyChanged(),
                Settings.Animation.ObservePropertyChanged(),
                Settings.Browser.ObservePropertyChanged(),
                Settings.Teltetec.ObservePropertyChanged(),
                Settings.Colors.ObservePropertyChanged(),
                Settings.Drills.ObservePropertyChanged(),
                Settings.LocalSolver.ObservePropertyChanged(),
                Settings.Sound.ObservePropertyChanged(),
                Settings.Server.ObservePropertyChanged(),
                Settings.Experimental.ObservePropertyChanged())
            .ThrottleLast(TimeSpan.FromMilliseconds(500))
            .ObserveOnCurrentSynchronizationContext()
            .SubscribeAwait(async (_, _) => {
                try {
                    await SaveSettingsOverride(_cts?.Token ?? CancellationToken.None);
                }
                catch (OperationCanceledException) {
                }
                catch (Exception ex) {
                    Log.Warning(ex, "Could not save settings because an error occurred");
                }
            })
            .DisposeWith(_subscriptions);

        // A separate, unthrottled subscription, so toggling Player Insights shows or hides its row
        // at once rather than after the save delay.
        Settings.Experimental.ObservePropertyChanged()
            .ObserveOnCurrentSynchronizationContext()
            .Subscribe(_ => RefreshConditionalRows())
            .DisposeWith(_subscriptions);
    }

    public override async ValueTask OnRouteReleased() {
        // The route is marked inactive and the generation bumped before anything else, so work
        // resuming during the rest of the release already sees itself as stale. The source is
        // cancelled without waiting and then disposed.
        _routeIsActive = false;
        _routeGeneration++;
        await base.OnRouteReleased();
        _promotionExpiryTimer?.Stop();
        _promotionExpiryTimer = null;
        if (_cts is not null) {
            _ = _cts.CancelAsync();
            _cts.Dispose();
            _cts = null;
        }
        _subscriptions.Dispose();
    }

    partial void OnSubscriptionStatusChanged(SubscriptionStatus value) {
        // Status feeds the plan presentation and every subscription button and text, so all of
        // them are re-raised and the manage command's CanExecute is re-evaluated.
        RaisePlanPresentationChanged();
        OnPropertyChanged(nameof(ShowUpgradeButton));
        OnPropertyChanged(nameof(HasActiveSubscription));
        OnPropertyChanged(nameof(ShowManageSubscriptionButton));
        OnPropertyChanged(nameof(ManageSubscriptionButtonText));
        OnPropertyChanged(nameof(SubscriptionManagementInstructions));
        OnPropertyChanged(nameof(ShowInlineSubscriptionInstructions));
        ManageSubscriptionCommand.NotifyCanExecuteChanged();
    }

    partial void OnSubscriptionSourceChanged(SubscriptionSource value) {
        // Source affects the same subscription texts except HasActiveSubscription, which reads
        // status alone. ShowUpgradeButton is still raised through RaisePlanPresentationChanged.
        RaisePlanPresentationChanged();
        OnPropertyChanged(nameof(ManageSubscriptionButtonText));
        OnPropertyChanged(nameof(ShowManageSubscriptionButton));
        OnPropertyChanged(nameof(SubscriptionManagementInstructions));
        OnPropertyChanged(nameof(ShowInlineSubscriptionInstructions));
        ManageSubscriptionCommand.NotifyCanExecuteChanged();
    }

    partial void OnActivePromotionChanged(PromotionDisplayModel? value) {
        // Each new promotion reschedules the expiry timer, and a null promotion stops it.
        OnPropertyChanged(nameof(ShowSwitchToSale));
        OnPropertyChanged(nameof(SwitchToSaleText));
        ScheduleSwitchExpiry(value);
    }

    partial void OnSelectedSettingCategoryChanged(SelectionOption<SettingCategory>? value) {
        // Keeps every menu item's IsSelected flag in step with the selection, using the items'
        // Equals.
        foreach (var item in SettingsMenu) {
            item.IsSelected = item.Equals(value);
        }
    }

    /// <summary>
    /// A null selection leaves the colors as they are. Otherwise the scheme is copied field by
    /// field into UserConfig.Settings.Colors instead of replacing that object, so anything
    /// observing it, such as the subscription in MonitorSettingsChanges, sees each change.
    /// </summary>
    partial void OnSelectedColorSchemeChanged(AppColorScheme? value) {
        if (value is null) {
            return;
        }

        var target = UserConfig.Settings.Colors;
        var source = value.Colors;
        target.Name = source.Name;
        target.MatrixColorText = source.MatrixColorText;
        target.MatrixBackgroundPairs = source.MatrixBackgroundPairs;
        target.MatrixBackgroundNonPair = source.MatrixBackgroundNonPair;
        target.MatrixColorRange = source.MatrixColorRange;
        target.MatrixColorFold = source.MatrixColorFold;
        target.MatrixColorCheckCall = source.MatrixColorCheckCall;
        target.MatrixColorBets1 = source.MatrixColorBets1;
        target.MatrixColorBets2 = source.MatrixColorBets2;
        target.MatrixColorBets3 = source.MatrixColorBets3;
        target.MatrixColorBets4 = source.MatrixColorBets4;
        target.MatrixColorBets5 = source.MatrixColorBets5;
        target.MatrixColorBets6 = source.MatrixColorBets6;
        target.MatrixColorBets7 = source.MatrixColorBets7;
        target.MatrixColorBets8 = source.MatrixColorBets8;
        target.MatrixColorBets9 = source.MatrixColorBets9;
        target.MatrixColorAllin = source.MatrixColorAllin;
    }

    /// <summary>
    /// Like the three hooks below, this writes the chosen option straight into UserConfig.Settings;
    /// there is no separate apply step.
    /// </summary>
    partial void OnSelectedCardStyleChanged(CardStyleOption? value) {
        UserConfig.Settings.CardStyle = value!.Kind;
    }

    partial void OnSelectedBetSizeModeChanged(SelectionOption<BetSizeDisplayMode>? value) {
        UserConfig.Settings.BetSizeDisplayMode = value!.Value;
    }

    partial void OnSelectedRngModeChanged(SelectionOption<RngMode>? value) {
        UserConfig.Settings.RngMode = value!.Value;
    }

    partial void OnSelectedDrillPaceChanged(SelectionOption<DrillPace>? value) {
        UserConfig.Settings.Drills.DrillPace = value!.Value;
    }

    partial void OnSelectedServerChanged(SelectionOption<string>? oldValue, SelectionOption<string>? newValue) {
        // Skips the revert made by HandleServerChangeAsync and any cleared selection. Otherwise
        // the async handler runs without being awaited.
        if (_suppressServerChange || newValue?.Value == null) {
            return;
        }
        _ = HandleServerChangeAsync(oldValue, newValue);
    }

    partial void OnIsDrillHistoryBusyChanged(bool value) {
        SeedDrillHistoryCommand.NotifyCanExecuteChanged();
    }

    partial void OnAccountPlanChanged(GetAccountPlanResponse? value) {
        RaisePlanPresentationChanged();
    }

    partial void OnPlanCatalogChanged(PlanCatalog? value) {
        RaisePlanPresentationChanged();
    }

    partial void OnPlanStatusTextChanged(string? value) {
        OnPropertyChanged(nameof(ShowRefreshPlanButton));
    }

    partial void OnIsSubscriptionOperationRunningChanged(bool value) {
        // While a plan operation runs, the change, cancel and resume commands are all disabled.
        NotifyPlanCommandsCanExecuteChanged();
    }


    private bool PlansEnabled => _featureFlags.IsEnabled("payments.pricing-plans");

    private bool AndroidPlanChangesEnabled =>
        _featureFlags.IsEnabled("payments.android-plan-upgrades");

    /// <summary>
    /// True only with a loaded account plan whose status grants access. Properties that check this
    /// first can therefore dereference AccountPlan after it.
    /// </summary>
    private bool AccountGrantsAccess =>
        AccountPlan is { } plan && BelrirelAppMetadata.GrantsAccess(plan.SubscriptionStatus);

    private bool IsChangeableHere =>
        AccountPlan is { } plan && PlanManagement.IsChangeableHere(plan, DevicePaymentPlatform);

    /// <summary>
    /// PlanStatusText is compared with three exact literals. Any other text, even a close
    /// paraphrase, leaves the button hidden unless EarlierChangeNeedsRefresh is set.
    /// </summary>
    public bool ShowRefreshPlanButton =>
        EarlierChangeNeedsRefresh
        || PlanStatusText == "Your plan changed. Refresh your account to use it."
        || PlanStatusText == "Your change was accepted and will show shortly."
        || PlanStatusText == "We could not confirm the change. Your plan may already have changed; try again to check.";

    /// <summary>
    /// Records who started an async plan operation: the signed-in user, the active API server and
    /// the route generation. As a record struct, two captures with equal parts are equal, and
    /// _sessionCatchUps depends on that.
    /// </summary>
    private Requester CaptureRequester() =>
        new(_userSessionManager?.GetUserId(), GlobalValues.ActiveApiUri, _routeGeneration);

    /// <summary>
    /// A capture is current only while the route is active and the generation, server and non-null
    /// user are all unchanged. A capture made while signed out never matches.
    /// </summary>
    private bool IsStillRequester(Requester requester) =>
        _routeIsActive && requester.RouteGeneration == _routeGeneration
        && requester.Environment == GlobalValues.ActiveApiUri && requester.UserId is not null
        && requester.UserId == _userSessionManager?.GetUserId();

    /// <summary>
    /// Passes no target plan name. The next-step sentence depends on the action that was not sent:
    /// Cancel gets the cancellation wording, and any other action gets the keep-plan wording.
    /// </summary>
    internal static string EarlierPlanChangeStatus(
        PlanChangeOutcome.EarlierChangeAccepted earlier,
        PlanAction requestedAction) =>
        SubscriptionChangeMessages.ForEarlierChange(
            earlier, targetPlanName: null,
            nextStep: requestedAction == PlanAction.Cancel
                ? "Your cancellation was not sent. Review your plan, then choose Cancel again if you still want to cancel."
                : "Your request to keep your current plan was not sent. Review your plan, then choose Keep my current plan again if you still want to continue.");

    /// <summary>
    /// Combines the session plan key, paid access from either the session or the account plan, the
    /// catalog and the account plan. HigherPlans compares against the result.
    /// </summary>
    private ResolvedPlan CurrentPlan =>
        PlanResolution.Resolve(
            PlanKey,
            IsSubscribed || AccountGrantsAccess,
            PlanCatalog,
            AccountPlan?.Plan);

    /// <summary>
    /// Empty without a catalog, so ShowPaidUpgrade stays false until a catalog loads.
    /// </summary>
    private IReadOnlyList<PlanSummaryV2> HigherPlans =>
        PlanCatalog is { } catalog
            ? PlanCatalogPolicy.HigherPlans(catalog, CurrentPlan)
            : [];

    private string? CurrentPlanName
    {
        get
        {
            // The account plan's own name is used unless that name is empty or the plan's key is
            // "free". Otherwise the session plan key is named, and "free" gives null. Example: an
            // account plan keyed "free", PlanKey "pro" and no catalog give "Pro".
            var currentPlan = AccountPlan?.Plan;
            var key = currentPlan?.Key;
            var entitlementName = currentPlan?.Name;
            if (entitlementName is { Length: > 0 } && key != "free")
            {
                return entitlementName;
            }

            return PlanKey == "free" ? null : PlanNameOf(PlanKey);
        }
    }

    /// <summary>
    /// Falls back to "Pro" for the "pro" key when the catalog lacks it. Any other unknown key gives
    /// null.
    /// </summary>
    private string? PlanNameOf(string key) =>
        PlanCatalog?.Find(key)?.Name ?? (key == "pro" ? "Pro" : null);

    public string CurrentPlanText
    {
        get
        {
            // Without an active subscription or granted access this is the free-plan text. With a
            // paid plan that has no known name it is the generic paid-plan text.
            if (!HasActiveSubscription && !AccountGrantsAccess)
            {
                return "You're on Belrirel Free";
            }

            var name = CurrentPlanName;
            return name is null
                ? "You're on a paid Belrirel plan"
                : $"You're on Belrirel {name}";
        }
    }

    /// <summary>
    /// Prefers the account plan's key unless it is "free", in which case the session plan key
    /// decides. Without paid access the badge is None.
    /// </summary>
    public PlanBadge CurrentPlanBadge =>
        HasActiveSubscription || AccountGrantsAccess
            ? PlanBadges.Of(AccountPlan?.Plan is { } plan && plan.Key != "free"
                ? plan.Key
                : PlanKey)
            : PlanBadge.None;

    public bool ShowPlanBadge => CurrentPlanBadge != PlanBadge.None;
    public bool ShowProBadge => CurrentPlanBadge == PlanBadge.Pro;
    public bool ShowMaxBadge => CurrentPlanBadge == PlanBadge.Max;

    /// <summary>
    /// Requires the pricing-plans flag, granted access, a plan that can be changed on this device
    /// and at least one higher plan. On Android it also requires the separate plan-changes flag.
    /// </summary>
    public bool ShowPaidUpgrade =>
        PlansEnabled
        && AccountGrantsAccess
        && IsChangeableHere
        && HigherPlans.Count > 0
        && (DevicePaymentPlatform is not PaymentPlatform.Android || AndroidPlanChangesEnabled);

    public string UpgradeDescription
    {
        get
        {
            // Names the first higher plan when a paid upgrade is offered. Otherwise, and also in
            // the branch where no higher plan is found, the default Pro text is used.
            if (!ShowPaidUpgrade)
            {
                return "See more, play better. Upgrade to Belrirel Pro.";
            }
            var next = HigherPlans.FirstOrDefault();
            return next is null
                ? "See more, play better. Upgrade to Belrirel Pro."
                : $"Get more with Belrirel {next.Name}.";
        }
    }

    /// <summary>
    /// AccountPlan! holds because AccountGrantsAccess is true only with a plan, and &amp;&amp;
    /// stops earlier otherwise. Stripe and App Store plans need at least one sellable plan in the
    /// catalog. Google Play plans always qualify, since ChangePlan can open Google Play, and other
    /// providers never do.
    /// </summary>
    public bool ShowChangePlanButton =>
        PlansEnabled
        && AccountGrantsAccess
        && IsChangeableHere
        && (AccountPlan!.ManagementProvider switch {
            PlanManagementProvider.Stripe or PlanManagementProvider.AppStore => PlanCatalog is { } catalog
                && PlanCatalogPolicy.SellablePlans(catalog).Count > 0,
            PlanManagementProvider.GooglePlay => true,
            _ => false
        });

    /// <summary>
    /// Only Stripe-managed plans that are not already set to cancel can be cancelled here.
    /// </summary>
    public bool ShowCancelSubscriptionButton =>
        PlansEnabled
        && AccountGrantsAccess
        && IsChangeableHere
        && AccountPlan is
        {
            ManagementProvider: PlanManagementProvider.Stripe,
            IsSetToCancel: false
        };

    /// <summary>
    /// The or-pattern is applied before &amp;&amp;. Resume shows for a plan set to cancel or
    /// carrying a pending change, provided the flag is on and the plan is changeable here; granted
    /// access is not required.
    /// </summary>
    public bool ShowResumeSubscriptionButton =>
        PlansEnabled
        && AccountPlan is
        {
            IsSetToCancel: true
        } or
        {
            PendingChange: not null
        }
        && IsChangeableHere;

    /// <summary>
    /// ResumeSubscription shows this text when it opens a store page. Stripe and other providers
    /// get null.
    /// </summary>
    public string? ResumeGuidance =>
        AccountPlan?.ManagementProvider switch {
            PlanManagementProvider.AppStore => "Open your App Store subscriptions to keep your current plan.",
            PlanManagementProvider.GooglePlay => "Open Google Play to keep your current plan.",
            _ => null
        };

    public bool ShowResumeGuidance => ShowResumeSubscriptionButton && ResumeGuidance is not null;

    public string? PendingPlanChangeText
    {
        get
        {
            // Dates use the local short date format. The target plan is named only when the change
            // is resolved and its key is one PlanNameOf knows; otherwise only the date is given.
            var change = AccountPlan?.PendingChange;
            if (change is null)
            {
                return null;
            }
            var date = change.EffectiveAtUtc.ToLocalTime().ToString("d");
            var name = change is { IsResolved: true, PlanKey: { } key } ? PlanNameOf(key) : null;
            return name is null
                ? $"Your plan changes on {date}."
                : $"Your plan changes to Belrirel {name} on {date}.";
        }
    }

    public string? PendingCancellationText
    {
        get
        {
            // Null unless the plan is set to cancel and also has a period end.
            if (AccountPlan is not
                {
                    IsSetToCancel: true,
                    CurrentPeriodEndUtc: { } endsAtUtc
                })
            {
                return null;
            }
            return $"Your plan ends on {endsAtUtc.ToLocalTime():d}.";
        }
    }

    /// <summary>
    /// Raises every property derived from plan, status, source and catalog, plus the CanExecute of
    /// the three plan commands. A new derived plan property has to be added here too, or the view
    /// will not update it.
    /// </summary>
    private void RaisePlanPresentationChanged()
    {
        OnPropertyChanged(nameof(CurrentPlanText));
        OnPropertyChanged(nameof(CurrentPlanBadge));
        OnPropertyChanged(nameof(ShowPlanBadge));
        OnPropertyChanged(nameof(ShowProBadge));
        OnPropertyChanged(nameof(ShowMaxBadge));
        OnPropertyChanged(nameof(ShowPaidUpgrade));
        OnPropertyChanged(nameof(ShowUpgradeButton));
        OnPropertyChanged(nameof(UpgradeDescription));
        OnPropertyChanged(nameof(ShowChangePlanButton));
        OnPropertyChanged(nameof(ShowCancelSubscriptionButton));
        OnPropertyChanged(nameof(ShowResumeSubscriptionButton));
        OnPropertyChanged(nameof(ResumeGuidance));
        OnPropertyChanged(nameof(ShowResumeGuidance));
        OnPropertyChanged(nameof(PendingPlanChangeText));
        OnPropertyChanged(nameof(PendingCancellationText));
        NotifyPlanCommandsCanExecuteChanged();
    }

    private void NotifyPlanCommandsCanExecuteChanged()
    {
        ChangePlanCommand.NotifyCanExecuteChanged();
        CancelSubscriptionCommand.NotifyCanExecuteChanged();
        ResumeSubscriptionCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Also resets the status text and the earlier-change flag, so nothing from a previous account
    /// or sign-in remains.
    /// </summary>
    private void ClearAccountPlan()
    {
        AccountPlan = null;
        PlanCatalog = null;
        PlanStatusText = null;
        EarlierChangeNeedsRefresh = false;
    }

    private async Task RefreshPlanAsync()
    {
        // Without the flag or a signed-in user, all plan state is cleared. Otherwise the account
        // plan loads first. The catalog loads only when that plan grants access and the device
        // platform is known, and is cleared in every other case. After each await a stale
        // requester abandons the refresh before writing anything.
        if (!PlansEnabled || _userSessionManager is null || !_userSessionManager.IsLoggedIn)
        {
            ClearAccountPlan();
            return;
        }

        var requester = CaptureRequester();
        var token = _cts?.Token ?? CancellationToken.None;
        try
        {
            var accountRead = await _accountPlans.GetAsync(token);
            if (!IsStillRequester(requester))
            {
                return;
            }
            AccountPlan = accountRead.PlanOrNull;

            if (AccountPlan is { } accessPlan && BelrirelAppMetadata.GrantsAccess(accessPlan.SubscriptionStatus)
                && DevicePaymentPlatform is not null)
            {
                var catalog = await _planAccess.GetCatalogAsync(token);
                if (!IsStillRequester(requester))
                {
                    return;
                }
                PlanCatalog = catalog;
            }
            else
            {
                PlanCatalog = null;
            }

            await CatchUpSessionAsync(requester, token);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Account plan refresh failed");
        }
    }

    private async Task CatchUpSessionAsync(Requester requester, CancellationToken token)
    {
        // Acts only when the account plan and the session disagree about access, for example a
        // server plan granting access while the session reports no valid subscription. Recording
        // the requester before the call limits it to one token refresh per requester. A failure is
        // logged and the session status stays as it was.
        if (AccountPlan is null
            || AccountGrantsAccess == _userSessionManager.HasValidSubscription())
        {
            return;
        }
        if (token.IsCancellationRequested || !IsStillRequester(requester)
            || !_sessionCatchUps.Add(requester))
        {
            return;
        }

        var refresh = await _userSessionManager.RefreshToken();
        if (token.IsCancellationRequested || !IsStillRequester(requester))
        {
            return;
        }
        if (refresh.IsError)
        {
            _logger.LogWarning("Session refresh failed while reconciling the account plan");
            return;
        }
        SubscriptionStatus = _userSessionManager.GetSubscriptionStatus();
        SubscriptionSource = _userSessionManager.GetSubscriptionSource();
    }

    private bool CanChangePlan =>
        ShowChangePlanButton && !IsSubscriptionOperationRunning;

    private bool CanCancelSubscription =>
        ShowCancelSubscriptionButton && !IsSubscriptionOperationRunning;

    private bool CanResumeSubscription =>
        ShowResumeSubscriptionButton && !IsSubscriptionOperationRunning;

    [RelayCommand(CanExecute = nameof(CanChangePlan))]
    private async Task ChangePlan()
    {
        if (!CanChangePlan)
        {
            return;
        }
        try
        {
            // A Google Play plan goes to the Play subscriptions page when Android plan changes are
            // off or a change is already pending. Otherwise the paywall opens in plan-change mode,
            // and the plan reloads when it closes.
            if (AccountPlan is { ManagementProvider: PlanManagementProvider.GooglePlay } googlePlan
                && (!AndroidPlanChangesEnabled || googlePlan.PendingChange is not null))
            {
                PlanStatusText = "Open Google Play to see the changes available for your subscription.";
                await _launcherService.LaunchUriAsync(PlanManagement.GooglePlaySubscriptions);
                return;
            }

            var token = _cts?.Token ?? CancellationToken.None;
            await _paywallService.ShowPaywall(
                new PaywallRequest(PaywallReason.ManageSubscription, PaywallLaunchMode.PlanChange), token);
            await RefreshPlanAsync();
        }
        catch (OperationCanceledException)
        {
        }
    }

    [RelayCommand(CanExecute = nameof(CanCancelSubscription))]
    private async Task CancelSubscription()
    {
        if (!CanCancelSubscription)
        {
            return;
        }

        // The requester is captured before the confirmation prompt, so a change of user or route
        // while the prompt is open abandons the cancellation. The prompt adds the access end date
        // when the plan has one.
        var requester = CaptureRequester();
        var endsText = AccountPlan?.CurrentPeriodEndUtc is { } endsAt
            ? $" You keep access until {endsAt.ToLocalTime():d}."
            : string.Empty;
        var decision = await _interactionService.PromptAsync(
            new PromptChoice("Cancel plan", null, "Keep plan"),
            "Cancel your plan?",
            $"Your plan ends at the end of the billing period.{endsText}");
        if (decision != PromptResult.Accepted || !IsStillRequester(requester))
        {
            return;
        }
        await RunPlanChangeAsync(PlanAction.Cancel, requester);
    }

    [RelayCommand(CanExecute = nameof(CanResumeSubscription))]
    private async Task ResumeSubscription()
    {
        if (!CanResumeSubscription)
        {
            return;
        }

        // A plan managed by a store is resumed in that store: the guidance text is shown and the
        // store page opened. Only other plans go through the plan change service.
        if (AccountPlan is { } plan && PlanManagement.StoreManagementUri(plan.ManagementProvider) is { } manageAt)
        {
            PlanStatusText = ResumeGuidance;
            await _launcherService.LaunchUriAsync(manageAt);
            return;
        }

        await RunPlanChangeAsync(PlanAction.Resume, CaptureRequester());
    }

    [RelayCommand]
    private async Task RefreshPlan()
    {
        var requester = CaptureRequester();
        // Whether an outcome was awaited is read before anything changes. If so, the session token
        // is refreshed first, and the requester is added to _sessionCatchUps so the reload does
        // not refresh it again. The status and flag clear only when the reload produced a plan for
        // the same requester.
        var awaitedOutcome = ShowRefreshPlanButton;
        if (awaitedOutcome && _userSessionManager is not null)
        {
            _sessionCatchUps.Add(requester);
            var refresh = await _userSessionManager.RefreshToken();
            if (!IsStillRequester(requester))
            {
                return;
            }
            if (refresh.IsSuccess)
            {
                SubscriptionStatus = _userSessionManager.GetSubscriptionStatus();
                SubscriptionSource = _userSessionManager.GetSubscriptionSource();
            }
        }

        // Reload the account plan after any fresh session.
        await RefreshPlanAsync();

        if (awaitedOutcome && IsStillRequester(requester) && AccountPlan is not null)
        {
            PlanStatusText = null;
            EarlierChangeNeedsRefresh = false;
        }
    }

    private async Task RunPlanChangeAsync(PlanAction action, Requester requester)
    {
        // The status text and flags are set before submitting. The finally block clears the
        // running flag on every path, including the early return of a stale requester.
        if (!PlansEnabled)
        {
            PlanStatusText = "Plan changes are unavailable right now.";
            return;
        }
        if (!IsStillRequester(requester))
        {
            return;
        }
        IsSubscriptionOperationRunning = true;
        EarlierChangeNeedsRefresh = false;
        PlanStatusText = action == PlanAction.Cancel
            ? "Cancelling your plan..."
            : "Keeping your plan...";
        try
        {
            var outcome = await _planChanges.SubmitAsync(
                action,
                null,
                _cts?.Token ?? CancellationToken.None);
            if (!IsStillRequester(requester))
            {
                return;
            }
            // For an earlier accepted change, settled is that change's settlement; otherwise it is
            // the outcome itself. Example: EarlierChangeAccepted with a Confirmed settlement
            // rereads session status below, while its text still comes from
            // EarlierPlanChangeStatus.
            var settled = outcome is PlanChangeOutcome.EarlierChangeAccepted accepted
                ? accepted.Settlement
                : outcome;
            // Arm order matters here. A confirmed cancel must be caught before the general
            // Confirmed arm, which then describes a resume and notes when a scheduled change still
            // applies.
            PlanStatusText = outcome switch
            {
                PlanChangeOutcome.EarlierChangeAccepted earlier => EarlierPlanChangeStatus(earlier, action),
                PlanChangeOutcome.Confirmed when action == PlanAction.Cancel
                    => PendingCancellationTextFor(outcome),
                PlanChangeOutcome.Confirmed c => c.Plan?.PendingChange is not null
                    ? "Your cancellation is undone. Your scheduled plan change still applies."
                    : "Your plan will continue.",
                _ => SubscriptionChangeMessages.ForUnconfirmed(outcome)
            };
            // Marks an earlier change that is still pending, so the refresh button shows even when
            // the status text is not one of its literals.
            EarlierChangeNeedsRefresh = outcome is PlanChangeOutcome.EarlierChangeAccepted
            {
                Settlement: PlanChangeOutcome.AcceptedPending or PlanChangeOutcome.RefreshPending
            };

            // Only a confirmed or refresh-pending settlement rereads status and source from the
            // session. The plan reloads in every case.
            if (settled is PlanChangeOutcome.Confirmed or PlanChangeOutcome.RefreshPending)
            {
                SubscriptionStatus = _userSessionManager.GetSubscriptionStatus();
                SubscriptionSource = _userSessionManager.GetSubscriptionSource();
            }
            await RefreshPlanAsync();
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            IsSubscriptionOperationRunning = false;
        }
    }

    private static string PendingCancellationTextFor(PlanChangeOutcome outcome)
    {
        // Uses the period end from the confirmed plan when there is one. Otherwise a generic
        // end-of-period sentence is used.
        if (outcome is PlanChangeOutcome.Confirmed { Plan.CurrentPeriodEndUtc: { } endsAt })
        {
            return $"Your plan is cancelled and ends on {endsAt.ToLocalTime():d}.";
        }
        return "Your plan is cancelled and ends at the end of the billing period.";
    }

    private readonly record struct Requester(string? UserId, Uri Environment, long RouteGeneration);
}
