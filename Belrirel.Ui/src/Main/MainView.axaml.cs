/*
 * Hosts the app's route container and runs startup when the view first loads: resolving services
 * from the presentation scope, signing the user in, starting notifications and sync, opening home
 * and, if needed, the onboarding questionnaire. Navigation arrives as messenger messages, toast
 * messages and platform back requests; each handler turns it into a call on the navigator and
 * reports failures through alerts and the log. Handlers resolved in OnLoaded stay null until it
 * runs, so messages received earlier are partly ignored. Promo links that arrive before routing is
 * ready are parked in PendingPromoLinkStore and replayed once startup finishes. LoadedTask
 * completes on every startup outcome, including failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Features.Onboarding;
using Belrirel.Ui.Features.Routes;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Utilities.UserSessions;
using Serilog;

namespace Belrirel.Ui.Features.Main;

public partial class MainView : UserControl
{
    /// <summary>
    /// Set in OnLoaded; handlers check it for null because messages can arrive before startup
    /// resolves it.
    /// </summary>
    private IInteractionService? _interactionService;
    private IAnalyticsReporter? _analyticsReporter;
    private UserSessionManager? _userSessionManager;
    /// <summary>
    /// Stays null until startup's own sign-in is done, so session expiries reported before then are
    /// dropped.
    /// </summary>
    private SessionExpiredPrompt? _sessionExpiredPrompt;
    private IInsetsManager? _insetsManager;
    private IMessenger? _messenger;
    /// <summary>
    /// Resolved on first attach to the logical tree and reused by OnLoaded through ??=.
    /// </summary>
    private NotificationRouter? _notificationRouter;
    private ICloudSyncService? _cloudSyncService;
    private ILauncherService? _launcherService;
    private RenderLoopKeepalive? _renderLoopKeepalive;
    private TopLevel? _topLevel;
    /// <summary>
    /// Guards OnLoaded so startup runs once even if the view is loaded again after being
    /// reattached.
    /// </summary>
    private bool _hasStarted;
    /// <summary>
    /// Becomes true only after startup has navigated home, or after a failed start that still has a
    /// route handler; until then promo links are parked rather than routed.
    /// </summary>
    private bool _promoLinkRoutingReady;
    /// <summary>
    /// Completed by every OnLoaded path, so code awaiting LoadedTask is never left waiting, even
    /// when startup fails.
    /// </summary>
    private readonly TaskCompletionSource _loadTcs = new();

    public RouteContainer Navigator => navigator;
    public Task LoadedTask => _loadTcs.Task;

    /// <summary>
    /// Optional hook awaited after the route handler is set, so a failure it throws still lets the
    /// catch block drain parked promo links.
    /// </summary>
    internal Func<Task>? StartupFailureProbe { get; set; }

    /// <summary>
    /// Optional hook awaited before the route handler is set; a failure here leaves RouteHandler
    /// null, so the catch block skips the promo-link drain.
    /// </summary>
    internal Func<Task>? PreRouterStartupFailureProbe { get; set; }

    public MainView()
    {
        InitializeComponent();
        // Only the designer builds its own presentation scope here; at run time the scope is
        // expected to be attached already before the lifecycle overrides call GetScope.
        if (Design.IsDesignMode)
        {
            var presentationFactory = Ioc.Default.GetRequiredService<IPresentationFactory>();

            var presentationScope = Ioc.Default.GetRequiredService<IPresentationScope>();
            presentationScope.Initialize(this, presentationFactory, null, Ioc.Default);
            PresentationScope.SetScope(this, presentationScope);
        }
    }

    private void RouteContainerOnNavigationChanged(object? sender, NavigationChangedEventArgs e)
    {
        if (DataContext is not MainViewModel viewModel)
        {
            return;
        }

        // Maps the new route's endpoint to a side-navigation section, for example "drills-lb"
        // gives Drills. A route that is not a UriRouteModel, or whose endpoint is not listed,
        // yields null.
        NavigationCategory? section = (e.NewRouteModel as UriRouteModel)?.Endpoint switch
        {
            "home" => NavigationCategory.Home,
            "teltetec-home" => NavigationCategory.Teltetec,
            "teltetec" => NavigationCategory.Teltetec,
            "sim-browser" => NavigationCategory.SimBrowser,
            "drill" => NavigationCategory.Drills,
            "drills" => NavigationCategory.Drills,
            "drills-lb" => NavigationCategory.Drills,
            "custom-drills" => NavigationCategory.Drills,
            "custom-drills-landing" => NavigationCategory.Drills,
            "preflop-trainer" => NavigationCategory.Drills,
            "blitz" => NavigationCategory.Drills,
            "settings" => NavigationCategory.Settings,
            "login" => NavigationCategory.Account,
            _ => null
        };
        // A null section leaves ActiveSection unchanged, so pages outside the list keep the
        // previous section highlighted.
        if (section is { } resolved)
        {
            viewModel.ActiveSection = resolved;
        }
    }
    protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        IPresentationScope scope = PresentationScope.GetScope(this);
        _messenger = scope.GetRequiredService<IMessenger>();
        // Static lambdas receive the recipient back as r, so no closure keeps a reference to this
        // view.
        _messenger.Register<ClosePageMessage>(this, static (r, m) => ((MainView)r).Receive(m));
        _messenger.Register<NavigationRequestMessage>(this, static (r, m) => ((MainView)r).Receive(m));
        _messenger.Register<NavigationUrlMessage>(this, static (r, m) => ((MainView)r).Receive(m));
        _messenger.Register<NavigateBackMessage>(this, static (r, m) => ((MainView)r).Receive(m));
        _messenger.Register<NavigateBackToRootMessage>(this, static (r, m) => ((MainView)r).Receive(m));
        // When the scope has its own messenger, navigation requests sent on the default messenger
        // must reach this view too. The check also avoids registering the same message type twice
        // on one messenger, which the toolkit rejects.
        if (!ReferenceEquals(_messenger, WeakReferenceMessenger.Default))
        {
            WeakReferenceMessenger.Default.Register<NavigationRequestMessage>(this,
                static (r, m) => ((MainView)r).Receive(m));
        }

        navigator.NavigationChanged += RouteContainerOnNavigationChanged;

        // Toast, session and promo messages are always taken from the default messenger, whatever
        // messenger the scope provides.
        _notificationRouter ??= scope.GetRequiredService<NotificationRouter>();
        WeakReferenceMessenger.Default.Register<ToastNavigationMessage>(this,
            static (r, m) => ((MainView)r).Receive(m));
        WeakReferenceMessenger.Default.Register<ToastUriMessage>(this,
            static (r, m) => ((MainView)r).Receive(m));
        WeakReferenceMessenger.Default.Register<SessionExpiredMessage>(this,
            static (r, _) => ((MainView)r).OnSessionExpired());
        WeakReferenceMessenger.Default.Register<PromoLinkRequestedMessage>(this,
            static (r, m) => ((MainView)r).ReceivePromoLink(m));

        base.OnAttachedToLogicalTree(e);
    }

    protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        IPresentationScope scope = PresentationScope.GetScope(this);
        // The messenger is resolved again from the scope so the same instance used for
        // registration is the one cleared.
        _messenger = scope.GetRequiredService<IMessenger>();
        _messenger.UnregisterAll(this);
        if (!ReferenceEquals(_messenger, WeakReferenceMessenger.Default))
        {
            // Mirrors the conditional registration in OnAttachedToLogicalTree; the
            // default-messenger registrations follow below one type at a time.
            WeakReferenceMessenger.Default.Unregister<NavigationRequestMessage>(this);
        }

        navigator.NavigationChanged -= RouteContainerOnNavigationChanged;

        WeakReferenceMessenger.Default.Unregister<ToastNavigationMessage>(this);
        WeakReferenceMessenger.Default.Unregister<ToastUriMessage>(this);
        WeakReferenceMessenger.Default.Unregister<SessionExpiredMessage>(this);
        WeakReferenceMessenger.Default.Unregister<PromoLinkRequestedMessage>(this);
        base.OnDetachedFromLogicalTree(e);
    }

    private void OnSessionExpired()
    {
        // Does nothing until OnLoaded has assigned the prompt.
        _sessionExpiredPrompt?.OnSessionExpired();
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        if (TopLevel.GetTopLevel(this) is { } topLevel)
        {
            _topLevel = topLevel;
            _insetsManager = topLevel.InsetsManager;
            if (_insetsManager is not null)
            {
                // Asks the platform to draw content edge to edge where an insets manager exists.
                _insetsManager.DisplayEdgeToEdgePreference = true;
            }

            // The platform back button or gesture is routed to BackRequested; the handler is
            // removed on detach using the saved top level.
            topLevel.BackRequested += BackRequested;
        }

        base.OnAttachedToVisualTree(e);
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        if (_topLevel is not null)
        {
            _topLevel.BackRequested -= BackRequested;
            _topLevel = null;
        }
        _insetsManager = null;

        _renderLoopKeepalive?.Stop();
        _renderLoopKeepalive = null;
        base.OnDetachedFromVisualTree(e);
    }

    /// <summary>
    /// Async void, so the whole body sits in try/catch to keep exceptions from escaping to the UI
    /// thread.
    /// </summary>
    protected override async void OnLoaded(RoutedEventArgs e)
    {
        try
        {
            base.OnLoaded(e);
            if (_hasStarted)
            {
                return;
            }

            _hasStarted = true;

            // When a mobile update is required, startup stops here and LoadedTask completes
            // without any sign-in or navigation.
            if (DataContext is MainViewModel { HasRequiredMobileUpdate: true })
            {
                _loadTcs.SetResult();
                return;
            }

            var scope = PresentationScope.GetScope(this);
            _interactionService = scope.GetRequiredService<IInteractionService>();
            _launcherService = scope.GetRequiredService<ILauncherService>();
            // Analytics is optional; without a reporter, page views are simply not reported.
            _analyticsReporter = scope.GetOptionalService<IAnalyticsReporter>();
            _userSessionManager = scope.GetRequiredService<UserSessionManager>();

            var topLevel = TopLevel.GetTopLevel(this);
            // Without a top level, startup cannot continue: the user is alerted, then the process
            // ends at once.
            if (topLevel is null)
            {
                await _interactionService.AlertAsync(
                    "Startup Error",
                    "Could not initialize user interface.\n\nExiting...",
                    true);

                Environment.FailFast("TopLevel not found at startup");
                return;
            }

            if (PreRouterStartupFailureProbe is not null)
            {
                await PreRouterStartupFailureProbe();
            }

            // From this point on, the catch block can drain parked promo links, since the router
            // can resolve URLs.
            navigator.RouteHandler = new BelrirelUriRouteHandler(scope.ServiceProvider);

            if (GlobalValues.IsHeadlessTesting)
            {
                // Headless tests run navigation without transition animations.
                navigator.TransitionDuration = TimeSpan.Zero;
            }

            // Captured before the login dialog, so it is true only for a session restored from an
            // earlier run; a fresh login skips the reset and sync below.
            var restoredSession = _userSessionManager.IsLoggedIn;
            if (!_userSessionManager.IsLoggedIn)
            {
                LoginViewModel loginViewModel = _interactionService.CreateRequestMediator<LoginViewModel>();
                // The login dialog's result decides the run: false alerts, logs and exits the
                // process with code 1.
                bool loggedIn = await _interactionService.RequestAsync<bool>(loginViewModel, true);
                if (!loggedIn)
                {
                    await _interactionService.AlertAsync(
                        "Login Error",
                        "You must be logged in to use Belrirel Poker.\n\nExiting...",
                        true);

                    Log.Error("User must be signed in to use Belrirel Poker");
                    Environment.Exit(1);

                    return;
                }
            }

            // Taken only once startup's own sign-in is done: an expiry reported while that dialog
            // is open (a restored session whose refresh failed in setup) would open a second one.
            _sessionExpiredPrompt = scope.GetRequiredService<SessionExpiredPrompt>();

            // A failure to start the notification feed is only logged; startup carries on without
            // it.
            if (!GlobalValues.IsHeadlessTesting && _userSessionManager.IsLoggedIn)
            {
                try
                {
                    _notificationRouter ??= scope.GetRequiredService<NotificationRouter>();
                    await _notificationRouter.StartNotificationFeedAsync();
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Failed to start the remote notification feed at startup");
                }
            }

            if (!GlobalValues.IsHeadlessTesting && restoredSession)
            {
                var resetService = scope.GetRequiredService<ILocalDataResetService>();
                // Awaited before sync starts, so any local reset for a changed account happens
                // before syncing begins.
                await resetService.ResetIfAccountChangedAsync();

                _cloudSyncService ??= scope.GetRequiredService<ICloudSyncService>();
                // Sync is started without awaiting, so startup does not wait for it, and its
                // failures are not observed here.
                _ = _cloudSyncService.SyncAsync();
            }

            if (!GlobalValues.IsHeadlessTesting)
            {
                const string startupRouteUri = "belrirel://home";
                // Home replaces the root first, so the questionnaire is pushed on top of it and
                // closing it returns to home.
                await navigator.TryNavigateTo(startupRouteUri, NavigationPlacement.ReplaceRoot);

                var userId = _userSessionManager.GetUserId();
                var cachedQuestionnaireStatus = UserConfig.Settings.Onboarding.GetQuestionnaireStatus(userId);
                // The cached status decides first: NotStarted or InProgress require the
                // questionnaire, and any other status does not.
                var requiresQuestionnaire = cachedQuestionnaireStatus?.Status is QuestionnaireStatus.NotStarted or QuestionnaireStatus.InProgress;
                // Only with no cached status is the service asked; a failed result maps to false,
                // so an error never blocks the user with the questionnaire.
                if (cachedQuestionnaireStatus is null)
                {
                    var questionnaireStatusResult = await scope.GetRequiredService<IQuestionnaireService>().GetStatusAsync();
                    requiresQuestionnaire = questionnaireStatusResult.Match(
                        snapshot => snapshot?.Status is QuestionnaireStatus.NotStarted or QuestionnaireStatus.InProgress,
                        _ => false
                    );
                }

                if (requiresQuestionnaire)
                {
                    await navigator.TryNavigateTo("belrirel://onboarding-questionnaire",
                        NavigationPlacement.Push);
                }
            }

            if (StartupFailureProbe is not null)
            {
                await StartupFailureProbe();
            }

            // Set before draining, so a promo link that arrives after this point goes straight to
            // navigation instead of the store.
            _promoLinkRoutingReady = true;
            await DrainPendingPromoLinkAsync();
            _loadTcs.SetResult();
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "MainView.OnLoaded failed");
            try
            {
                // The drain is tried only when the route handler was set before the failure;
                // otherwise parked links stay in the store.
                if (navigator.RouteHandler is not null)
                {
                    _promoLinkRoutingReady = true;
                    await DrainPendingPromoLinkAsync();
                }
            }
            catch (Exception drainEx)
            {
                Log.Logger.Error(drainEx, "Promo-link drain after a failed start failed");
            }

            _loadTcs.TrySetResult();
        }
    }

    /// <summary>
    /// Async void entry point for the messenger; HandlePromoLinkAsync catches its own exceptions.
    /// </summary>
    private async void ReceivePromoLink(PromoLinkRequestedMessage message) =>
        await HandlePromoLinkAsync(message);

    internal async Task HandlePromoLinkAsync(PromoLinkRequestedMessage message)
    {
        try
        {
            // Before startup finishes, or without a router, the link's mode is parked in the store
            // for DrainPendingPromoLinkAsync.
            if (!_hasStarted || !_promoLinkRoutingReady || navigator.RouteHandler is null)
            {
                PendingPromoLinkStore.Set(message.Mode);
                return;
            }

            // Clears any link parked earlier, so a later drain cannot replay it after this newer
            // one has been routed.
            PendingPromoLinkStore.TryTake(out _);
            await NavigateToPromoLinkAsync(message.Mode);
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to dispatch promo link");
        }
    }

    private async Task DrainPendingPromoLinkAsync()
    {
        if (PendingPromoLinkStore.TryTake(out var mode))
        {
            await NavigateToPromoLinkAsync(mode);
        }
    }

    private async Task NavigateToPromoLinkAsync(PaywallLaunchMode mode)
    {
        // A mode with no action route yields null, and nothing is navigated.
        if (PromoLinks.ActionRouteFor(mode) is { } url)
        {
            await navigator.TryNavigateTo(url, NavigationPlacement.Push);
        }
    }

    private async void BackRequested(object? sender, RoutedEventArgs e)
    {
        try
        {
            // An open overlay in the root host layer is closed first, and the back request stops
            // there.
            if (RootHostLayer.DismissTopmost())
            {
                e.Handled = true;
                return;
            }

            // With no page to go back to, the event stays unhandled, so the platform's default
            // handling applies.
            if (!RouteContainer.GetCanGoBack(navigator))
            {
                return;
            }

            e.Handled = true;
            await navigator.TryNavigateBack();
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to navigate back");
        }
    }

    private async void Receive(NavigationRequestMessage message)
    {
        // Times the request: the first duration is taken once the page or window is shown, the
        // second once its loading is done. They are reported as fmp_time and tti_time.
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        TimeSpan totalFmpDuration;
        TimeSpan totalTtiDuration;
        try
        {
            if (message.PreferExternalWindow)
            {
                // The interaction service is set in OnLoaded, so an external-window request before
                // startup fails, is logged, and gets no alert.
                if (_interactionService is null)
                {
                    throw new InvalidOperationException("Interaction service is not yet available");
                }

                if (message.RouteModel is { Endpoint: "drill" } and { State: DrillTableRouteState drillState })
                {
                    // A drill window has no separate load step, so both durations are the same.
                    await _interactionService.ShowWindowFor<DrillTableViewModel>(vm => vm.Rehydrate(drillState).AsTask());
                    totalFmpDuration = stopwatch.Elapsed;
                    totalTtiDuration = stopwatch.Elapsed;
                }
                else if (message.RouteModel is { Endpoint: "sim-browser" } and { State: SimBrowserRouteState simState })
                {
                    SimBrowserViewModel simBrowserViewModel = await _interactionService.ShowWindowFor<SimBrowserViewModel>(vm => vm.Rehydrate(simState).AsTask());
                    totalFmpDuration = stopwatch.Elapsed;
                    try
                    {
                        await simBrowserViewModel.InitialLoad;
                    }
                    finally
                    {
                        // Taken in finally so it is set even when the initial load throws; the
                        // exception then goes to the catch block and no page view is reported.
                        totalTtiDuration = stopwatch.Elapsed;
                    }
                }
                else
                {
                    throw new NotSupportedException(
                        $"External windows are not supported for '{message.RouteModel.Endpoint}'");
                }
            }
            else if (await NavigateAsync(message.RouteModel, message.Placement) is { } navigationResult)
            {
                totalFmpDuration = stopwatch.Elapsed;
                // The main window is brought forward only when navigation happened and the page
                // reports a presentation task; TTI then waits for that task.
                if (navigationResult.HasNavigated && navigationResult.PresentedTask is { } presentedTask)
                {
                    App.ActivateMainWindow();
                    await presentedTask;
                }

                totalTtiDuration = stopwatch.Elapsed;
            }
            else
            {
                totalFmpDuration = stopwatch.Elapsed;
                totalTtiDuration = stopwatch.Elapsed;
            }

            if (_analyticsReporter is not null)
            {
                // Invariant culture keeps the decimal point fixed, so 12.5 ms is sent as "12.5" in
                // every locale.
                var extraDimensions = new Dictionary<string, string>
                {
                    { "fmp_time", totalFmpDuration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture) },
                    { "tti_time", totalTtiDuration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture) }
                };

                await _analyticsReporter.ReportPageView(message.RouteModel.Endpoint, extraDimensions);
            }
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to navigate to {Route}", message.RouteModel.Endpoint);
            if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate to page due to an exception\n \n{ex.Message}");
            }
        }
    }

    /// <summary>
    /// A section request replaces the root page, and the router swaps a root that sits behind an
    /// open page without showing it. The pages open on top of the root are closed first, so the
    /// section shows whatever page was open.
    /// </summary>
    private async Task<NavigationResult> NavigateAsync(RouteModel routeModel, NavigationPlacement placement)
    {
        // Other placements go straight to the router with no pages closed.
        if (placement == NavigationPlacement.ReplaceRoot)
            await navigator.TryNavigateBackToRoot();

        return await navigator.TryNavigateTo(routeModel, placement);
    }

    private async void Receive(NavigationUrlMessage message)
    {
        try
        {
            // Unlike the other handlers, a failure here is alerted but not logged.
            await navigator.TryNavigateTo(message.Url, message.Placement);
        }
        catch (Exception ex)
        {
            if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate to {message.Url} due to an exception\n \n{ex.Message}");
            }
        }
    }

    private async void Receive(NavigateBackMessage message)
    {
        try
        {
            await navigator.TryNavigateBack();
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to navigate back");
            if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate back due to an exception\n \n{ex.Message}");
            }
        }
    }

    private async void Receive(ClosePageMessage message)
    {
        try
        {
            // Closing a page is handled the same way as going back one step.
            await navigator.TryNavigateBack();
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to navigate back via ClosePageMessage");
            if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate back due to an exception\n \n{ex.Message}");
            }
        }
    }

    private async void Receive(NavigateBackToRootMessage message)
    {
        try
        {
            // The side navigation's sections replace the root page, so once the open pages are
            // closed, a root that is no longer home is replaced by home again.
            await navigator.TryNavigateBackToRoot();
            // After closing open pages, the root is checked by its view model; if it is not a
            // HomeViewModel, home replaces it. Going back from home itself does no further
            // navigation.
            if (navigator.CurrentView?.DataContext is not Belrirel.Ui.Features.Home.HomeViewModel)
                await navigator.TryNavigateTo("belrirel://home", NavigationPlacement.ReplaceRoot);
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to navigate back to home");
            if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate back to home due to an exception\n \n{ex.Message}");
            }
        }
    }

    private async void Receive(ToastNavigationMessage message)
    {
        try
        {
            // Toasts may navigate only within the belrirel scheme; other schemes get an alert.
            if (message.Uri.Scheme == "belrirel")
            {
                // The full absolute URI string is handed to the router with the message's
                // placement.
                await navigator.TryNavigateTo(message.Uri.AbsoluteUri, message.Placement);
            }
            else if (_interactionService is not null)
            {
                await _interactionService.AlertAsync(
                    "Invalid URL",
                    $"Only Belrirel URLs are supported.\n\nAttempted to open {message.Uri}");
            }
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed toast navigation to {Url}", message.Uri);
            if (_interactionService is not null)
            {
                // This alert shows only the URI, not the exception message, which goes to the log.
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate to {message.Uri}");
            }
        }
    }

    private async void Receive(ToastUriMessage message)
    {
        try
        {
            // Before OnLoaded resolves the launcher, toast links are dropped silently.
            if (_launcherService is null)
            {
                return;
            }

            // Only http and https links open externally; any other scheme gets an alert instead.
            switch (message.Uri.Scheme)
            {
                case "http":
                case "https":
                    await _launcherService.LaunchUriAsync(message.Uri);
                    break;
                default:
                    if (_interactionService is not null)
                    {
                        await _interactionService.AlertAsync(
                            "Invalid URL",
                            $"Only HTTP and HTTPS URLs are supported.\n\nAttempted to open {message.Uri}");
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Failed to open browser from notification with URL {Url}", message.Uri);
            if (_interactionService is not null)
            {
                // As in toast navigation, the exception stays in the log and the alert shows only
                // the URI.
                await _interactionService.AlertAsync(
                    "Failed navigation",
                    $"Failed to navigate to URL\n \n{message.Uri}");
            }
        }
    }
}
