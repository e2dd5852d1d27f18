/*
 * Drives the home page: it builds the widget list, fetches free-tier usage limits for logged-in
 * users without a valid subscription, and raises update and subscription notifications.
 * OnRoutePresenting starts the banner refresh and the limits request without awaiting them, and
 * stores them in _routeLoading and _userLimits. OnRoutePresented then awaits that work,
 * initializes every widget, starts the one-second timer that ticks initialized widgets, and copies
 * the limit numbers into bindable properties. The update prompt is a pinned toast tagged Update,
 * and this page claims that tag and untagged toasts, so its install-update action comes back to
 * HandleToastAction. OnRouteReleased stops the timer and detaches the update-status handler.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Results;
using Belrirel.Ui.Features.HomeWidgets;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Notifications;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Home;

[PageRoute("home", typeof(RouteState), typeof(HomeView))]
public partial class HomeViewModel : PageViewModelBase
{
    /// <summary>
    /// Exposes the cloud sync service so the view can bind to it.
    /// </summary>
    public ICloudSyncService CloudSync => _cloudSyncService;
    
    private readonly UserSessionManager _userSessionManager;
    private readonly IInteractionService _interactionService;
    private readonly ILauncherService _launcherService;
    private readonly IUsageLimitsService _usageLimitsService;
    private readonly ICloudSyncService _cloudSyncService;
    private readonly ILogger<HomeViewModel> _logger;
    private readonly BlitzWidgetViewModel _blitzWidgetViewModel;
    
    /// <summary>
    /// Set only when OnRoutePresenting starts the limits request. It stays null for subscribed or
    /// logged-out users, which makes OnRoutePresented skip the limit properties.
    /// </summary>
    private Task<Result<GetFreeUsageLimitsResponse, ApiError>>? _userLimits;
    /// <summary>
    /// Combined task of the work started while presenting. OnRoutePresented awaits it before
    /// initializing widgets.
    /// </summary>
    private Task? _routeLoading;
    
    /// <summary>
    /// A DispatcherTimer fires on the UI thread, so widget Tick calls can touch bound state. It is
    /// started only after all widgets have initialized.
    /// </summary>
    private readonly DispatcherTimer _timer = new()
    {
        Interval = TimeSpan.FromSeconds(1),
    };

    [ObservableProperty] private UserBannerViewModel _userBannerViewModel;
    [ObservableProperty] private ObservableCollection<HomeWidgetViewModel> _widgets = [];

    /// <summary>
    /// The limit values stay at their default zero unless the limits response includes the matching
    /// feature.
    /// </summary>
    [ObservableProperty] private float _drillsLimit;
    [ObservableProperty] private float _drillsUsed;
    [ObservableProperty] private float _drillsRemaining;
    [ObservableProperty] private float _simsLimit;
    [ObservableProperty] private float _simsUsed;
    [ObservableProperty] private float _simsRemaining;
    [ObservableProperty] private bool _isSubscribed;

    public override NotificationTag? ClaimTag => NotificationTag.Update;
    public override bool CanClaimUntaggedNotifications => true;

    private const string InstallUpdateActionKey = "install-update";
    /// <summary>
    /// Guards PushRecommendedUpdateNotification so the initial check and later status-change events
    /// produce at most one update toast per view model.
    /// </summary>
    private bool _hasPushedUpdateNotification;

    public HomeViewModel(
        UserBannerViewModel userBannerViewModel,
        TeltetecWidgetViewModel teltetecWidgetViewModel,
        PracticeWidgetViewModel practiceWidgetViewModel,
        LeaderboardWidgetViewModel leaderboardWidgetViewModel,
        PlayerInsightsWidgetViewModel playerInsightsWidgetViewModel,
        BlitzWidgetViewModel blitzWidgetViewModel,
        IMessenger messenger,
        UserSessionManager userSessionManager,
        IInteractionService interactionService,
        ILauncherService launcherService,
        IUsageLimitsService usageLimitsService,
        ICloudSyncService cloudSyncService,
        ILogger<HomeViewModel> logger)
    {
        _userBannerViewModel = userBannerViewModel;
        _userSessionManager = userSessionManager;
        _interactionService = interactionService;
        _launcherService = launcherService;
        _usageLimitsService = usageLimitsService;
        _cloudSyncService = cloudSyncService;
        _logger = logger;
        _blitzWidgetViewModel = blitzWidgetViewModel;
        Messenger = messenger;

        // Insertion order here is the order of the collection. Player insights and blitz are
        // appended only when enabled.
        Widgets.Add(teltetecWidgetViewModel);
        Widgets.Add(leaderboardWidgetViewModel);
        Widgets.Add(practiceWidgetViewModel);

        if (UserConfig.Settings.Experimental.ArePlayerInsightsEnabled)
        {
            Widgets.Add(playerInsightsWidgetViewModel);
        }

        if (blitzWidgetViewModel.IsBlitzEnabled)
        {
            Widgets.Add(blitzWidgetViewModel);
        }

        // Lets the blitz widget join or leave the list later, when its enabled flag changes.
        blitzWidgetViewModel.PropertyChanged += OnBlitzWidgetPropertyChanged;

        _timer.Tick += (_, _) =>
        {
            // Widgets that are not yet initialized are skipped, so a tick during initialization
            // does not reach them.
            foreach (var widget in Widgets)
            {
                if (widget.IsInitialized)
                {
                    widget.Tick();
                }
            }
        };

        // In dev builds the update toast is never pushed and the status handler is never attached.
        if (!GlobalValues.IsInDev)
        {
            if (MobileHelper.HasRecommendedUpdate)
            {
                PushRecommendedUpdateNotification();
            }

            MobileHelper.UpdateStatusChanged += OnUpdateStatusChanged;
        }
    }

    public override ToastClaim Claim(Notification notification)
    {
        // A notification with another tag is refused. An untagged or Update-tagged notification is
        // claimed, which matches CanClaimUntaggedNotifications.
        if (notification.Tag is { } tag && tag != ClaimTag)
        {
            return ToastClaim.None;
        }

        return ToastClaim.Claim(HandleToastAction);
    }

    /// <summary>
    /// Async void because it is handed to ToastClaim as a callback. The catch logs any failure so
    /// exceptions do not escape the callback.
    /// </summary>
    private async void HandleToastAction(Notification notification, ToastAction action)
    {
        try
        {
            if (action.Key == InstallUpdateActionKey)
            {
                await InstallUpdateAsync();
                return;
            }
            
            // Any key other than install-update is only logged.
            _logger.LogWarning("Received unknown toast action key '{Key}'", action.Key);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle toast action '{Key}'", action.Key);
        }
    }

    private async Task InstallUpdateAsync()
    {
        // With no URI the user gets an alert instead of a launch.
        if (MobileHelper.UpdateUri == null)
        {
            _logger.LogWarning("Install update requested but no UpdateUri is available");
            await _interactionService.AlertAsync("Update Error", "Install update requested but no update URI is available");
            return;
        }

        await _launcherService.LaunchUriAsync(MobileHelper.UpdateUri);
    }

    private void OnUpdateStatusChanged(object? sender, EventArgs e)
    {
        if (MobileHelper.HasRecommendedUpdate)
        {
            PushRecommendedUpdateNotification();
        }
    }

    private void PushRecommendedUpdateNotification()
    {
        if (_hasPushedUpdateNotification) return;
        _hasPushedUpdateNotification = true;

        // Pinned and scoped to the Update tag. The action route is built from
        // InstallUpdateActionKey, so clicking it goes through Claim to HandleToastAction.
        var notificationMessage = new Notification
        {
            Action = new NotificationAction
            {
                Text = "Update",
                Route = ToastAction.BuildActionRoute(InstallUpdateActionKey).ToString()
            },
            Title = "Update available",
            Message = "Continue training with the latest features.",
            Level = NotificationLevel.Info,
            Pinned = true,
            CanDismiss = true,
            Scope = NotificationScope.Tag,
            Tag = NotificationTag.Update
        };
        
        _interactionService.PushNotification(notificationMessage);
    }

    private void OnBlitzWidgetPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(BlitzWidgetViewModel.IsBlitzEnabled)) return;

        if (!_blitzWidgetViewModel.IsBlitzEnabled)
        {
            // Removing a widget that is not in the list changes nothing.
            Widgets.Remove(_blitzWidgetViewModel);
            return;
        }

        // The Contains check keeps the widget from being added twice when the flag is raised as
        // true again.
        if (!Widgets.Contains(_blitzWidgetViewModel))
        {
            Widgets.Add(_blitzWidgetViewModel);
        }
    }

    public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        // Only the first presentation loads data; later presentations keep the already loaded
        // state.
        if (!isFirstPresent)
            return ValueTask.CompletedTask;

        var presentingTasks = new List<Task>();
        
        presentingTasks.Add(UserBannerViewModel.RefreshAsync());
        
        IsSubscribed = _userSessionManager.HasValidSubscription();
        // Limits are fetched only for logged-in users without a valid subscription. For example, a
        // logged-out user gets IsSubscribed false but no request, so _userLimits stays null.
        if (!IsSubscribed && _userSessionManager.IsLoggedIn)
        {
            _userLimits = _usageLimitsService.GetFreeUsageLimits(token);
            presentingTasks.Add(_userLimits);
        }
        
        // The tasks are started, not awaited, so presenting returns at once. Their errors surface
        // when OnRoutePresented awaits _routeLoading.
        _routeLoading = Task.WhenAll(presentingTasks);
        return ValueTask.CompletedTask;
    }

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        if (!isFirstPresent)
            return;

        // Subscription toasts go out before any await, so they appear while data is still loading.
        NotifySubscriptionStatus();

        if (_routeLoading is not null)
        {
            await _routeLoading;
        }
        
        var widgetTags = new List<Task>();
        foreach (var widget in Widgets)
        {
            widgetTags.Add(widget.InitializeAsync());
        }
        // Widgets initialize in parallel, and the timer starts only after every one has finished.
        await Task.WhenAll(widgetTags);
        
        _timer.Start();
        
        if (_userLimits is null) return;
        // This task already completed as part of _routeLoading, so awaiting it again just reads
        // the result.
        var userLimits = await _userLimits;
        
        // A failed request leaves the limit properties unchanged and logs nothing.
        if (!userLimits.IsSuccess) return;
        
        // Each feature maps onto its own three properties. For example, a LeaderboardDrills entry
        // with Limit 5, Used 2 and Remaining 3 sets DrillsLimit 5, DrillsUsed 2 and
        // DrillsRemaining 3.
        foreach (var feature in userLimits.Value.Features)
        {
            switch (feature.Feature)
            {
                case FreeLimitedFeature.LeaderboardDrills:
                {
                    DrillsLimit = feature.Limit;
                    DrillsUsed = feature.Used;
                    DrillsRemaining = feature.Remaining;
                    break;
                }
                case FreeLimitedFeature.SimBrowserPostflopSims:
                {
                    SimsLimit = feature.Limit;
                    SimsUsed = feature.Used;
                    SimsRemaining = feature.Remaining;
                    break;
                }
                default:
                {
                    _logger.LogError("Unknown feature {feature.Feature}", feature.Feature);
                    break;
                }
            }
        }
    }

    public override ValueTask OnRouteReleased()
    {
        // Stops widget ticks. Detaching the handler keeps update events from reaching a released
        // page, and it has no effect in dev builds where the handler was never attached.
        _timer.Stop();
        MobileHelper.UpdateStatusChanged -= OnUpdateStatusChanged;
        return ValueTask.CompletedTask;
    }

    private void NotifySubscriptionStatus()
    {
        // Only PastDue and Paused produce a toast; every other status pushes nothing.
        SubscriptionStatus status = _userSessionManager.GetSubscriptionStatus();

        switch (status)
        {
            case SubscriptionStatus.PastDue:
            {
                // A pinned toast whose action routes to the settings page; it carries no tag,
                // unlike the update toast.
                Notification notificationMessage = new()
                {
                    Title = "Subscription is past due",
                    Message = "Please update your payment method to continue.",
                    Pinned = true,
                    Action = new NotificationAction()
                    {
                        Text = "Go to settings",
                        Route = "belrirel://settings",
                    },
                };
                _interactionService.PushNotification(notificationMessage);
                break;
            }
            case SubscriptionStatus.Paused:
            {
                Notification notificationMessage = new()
                {
                    Title = "Subscription is paused",
                    Message = "Resume your subscription to keep your Belrirel plan features",
                    Pinned = true,
                    Action = new NotificationAction()
                    {
                        Text = "Go to settings",
                        Route = "belrirel://settings",
                    },
                };
                _interactionService.PushNotification(notificationMessage);
                break;
            }
        }
    }
    
    /// <summary>
    /// Generates a LaunchOnboardingCommand for the view, which opens a fixed onboarding URI through
    /// the launcher service.
    /// </summary>
    [RelayCommand]
    private async Task LaunchOnboarding()
    {
        var uri = new Uri("https://youtu.be/gOuqwHSe0mo?si=bfdTL0LHbeuZCqYt");
        
        await _launcherService.LaunchUriAsync(uri);
    }
}
