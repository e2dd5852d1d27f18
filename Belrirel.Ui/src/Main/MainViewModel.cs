/*
 * Runs the main navigation shell. Each section command sets ActiveSection and sends a navigation
 * message through the messenger, unless a transition is in progress. Auth changes drive cloud
 * sync, the local data reset, the avatar and the remote notification feed, in a fixed order.
 * RefreshBadgeStates derives the two badge flags from today's Teltetec entry and the subscription
 * status. StartPokerSiteCheckTimer polls for open poker clients every 30 seconds and, on a hit,
 * alerts the user and exits the process ten seconds later.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Serilog;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui.Features.Main;

public partial class MainViewModel : PageViewModelBase
{
    private readonly UserSessionManager _userSessionManager;
    private readonly ImageLoader _imageLoader;
    private readonly IInteractionService _interactionService;
    private readonly ILauncherService _launcherService;
    private readonly TeltetecManager _teltetecManager;
    private readonly NotificationRouter _notificationRouter;
    private readonly ICloudSyncService _cloudSyncService;
    private readonly ILocalDataResetService _localDataReset;

    /// <summary>
    /// Set by each navigation command before its message is sent, so the highlighted section
    /// changes even when no messenger is available.
    /// </summary>
    [ObservableProperty] 
    private NavigationCategory _activeSection;
    
    /// <summary>
    /// Not set anywhere in this class; while it is true, every navigation command returns early.
    /// </summary>
    [ObservableProperty]
    private bool _isTransitioning;

    [ObservableProperty] 
    private bool _hasRequiredMobileUpdate;

    [ObservableProperty] 
    private Bitmap? _avatar;

    [ObservableProperty]
    private bool _showTeltetecBadge;

    [ObservableProperty]
    private bool _showSettingsBadge;
    
    /// <summary>
    /// Constructor for the MainViewModel
    /// </summary>
    /// <param name="userSessionManager"></param>
    /// <param name="imageLoader"></param>
    /// <param name="interactionService"></param>
    /// <param name="messenger"></param>
    /// <param name="launcherService"></param>
    public MainViewModel(UserSessionManager userSessionManager, ImageLoader imageLoader, IInteractionService interactionService, IMessenger messenger, ILauncherService launcherService, TeltetecManager teltetecManager, NotificationRouter notificationRouter, ICloudSyncService cloudSyncService, ILocalDataResetService localDataReset)
    {
        _userSessionManager = userSessionManager;
        _imageLoader = imageLoader;
        _interactionService = interactionService;
        _launcherService = launcherService;
        _teltetecManager = teltetecManager;
        _notificationRouter = notificationRouter;
        _cloudSyncService = cloudSyncService;
        _localDataReset = localDataReset;
        Messenger = messenger;
        
        // In dev builds the constructor stops here, so HasRequiredMobileUpdate stays false and no
        // handler is attached to UpdateStatusChanged.
        if (GlobalValues.IsInDev)
        {
            return;
        }
        
        HasRequiredMobileUpdate = MobileHelper.HasRequiredUpdate;
        
        MobileHelper.UpdateStatusChanged += OnUpdateStatusChanged;
    }
    
    /// <summary>
    /// Update when notified that the update status changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnUpdateStatusChanged(object? sender, EventArgs e)
    {
        // Re-reads the static flag because the plain EventArgs carries no status. The generated
        // setter raises PropertyChanged only when the value differs.
        HasRequiredMobileUpdate = MobileHelper.HasRequiredUpdate;
    }
    
    [RelayCommand]
    private void GoToHome()
    {
        // Guards against clicks during a page transition: neither the section nor the navigation
        // message changes.
        if(IsTransitioning) return;
        
        ActiveSection = NavigationCategory.Home;
        // Home pops back to the root page rather than requesting a named destination as the other
        // sections do.
        Messenger?.Send(new NavigateBackToRootMessage());
    }

    [RelayCommand]
    private void GoToDrillsSection()
    {
        if(IsTransitioning) return;
        
        ActiveSection = NavigationCategory.Drills;
        Messenger?.Send(NavigationRequestMessage.DrillsLanding);
    }
    
    [RelayCommand]
    private void GoToBrowserSection()
    {
        if(IsTransitioning) return;
        
        ActiveSection = NavigationCategory.SimBrowser;
        Messenger?.Send(NavigationRequestMessage.SimBrowser);
    }

    [RelayCommand]
    private void GoToTeltetecSection()
    {
        if(IsTransitioning) return;
        
        ActiveSection = NavigationCategory.Teltetec;
        
        // A new route state is created on every visit, so Teltetec home always opens from its
        // default state.
        TeltetecHomeRouteState state = new TeltetecHomeRouteState();
        Messenger?.Send(NavigationRequestMessage.TeltetecHome(state));
    }

    [RelayCommand]
    private void GoToSettingsSection()
    {
        if(IsTransitioning) return;
        
        ActiveSection = NavigationCategory.Settings;
        Messenger?.Send(NavigationRequestMessage.Settings);
    }
    
    [RelayCommand]
    private async Task InstallUpdate()
    {
        // Exceptions from the launcher are not caught here and surface through the generated async
        // command.
        await _launcherService.LaunchUriAsync(MobileHelper.UpdateUri);
    }


    /// <summary>
    /// The sync steps sit outside the try block. An exception from stopping sync or resetting data
    /// ends this async void handler before the avatar and notification feed are touched.
    /// </summary>
    protected override async void OnAuthChanged(AuthState state)
    {
        // Sync is stopped before the account check, so the reset never runs alongside an active
        // sync; a fresh sync starts only after the reset completes.
        if(state == AuthState.SignedIn && _userSessionManager.IsLoggedIn)
        {
            await _cloudSyncService.StopAsync();
            await _localDataReset.ResetIfAccountChangedAsync();
            // Discarded rather than awaited, so the avatar load and feed update proceed while the
            // sync is still running.
            _ = _cloudSyncService.SyncAsync();
        }
        else if(state == AuthState.SignedOut)
        {
            // Sign-out cancels synchronously instead of awaiting StopAsync.
            _cloudSyncService.Cancel();
        }
        
        try
        {
            if(state == AuthState.SignedIn)
            {
                // Posted to the UI queue, so the navigation runs after this handler yields, and
                // GoToHome's transition guard is checked at that later moment.
                Dispatcher.UIThread.Post(() => GoToHome());
            }
            
            // Token refreshes and profile updates reload the avatar as well; any other state
            // leaves the current image unchanged.
            if(state is AuthState.SignedIn or AuthState.UserUpdated or AuthState.TokenRefreshed)
            {
                Avatar = await _imageLoader.LoadImage(_userSessionManager.GetAvatarPath(), CancellationToken.None);
            }
            else if(state == AuthState.SignedOut)
            {
                Avatar = null;
            }
        }
        catch (Exception e) 
        {
            // A failed load leaves Avatar at its previous value and is logged only at Information
            // level.
            Log.Information(e, "Failed to load avatar in {Type}", nameof(MainViewModel));
        }
        
        // Runs whether or not the avatar step failed; that method catches and logs its own errors.
        await UpdateNotificationFeedAsync(state);
    }

    private async Task UpdateNotificationFeedAsync(AuthState state)
    {
        // Headless test runs never start or stop the remote feed.
        if(GlobalValues.IsHeadlessTesting)
        {
            return;
        }
        
        try
        {
            if(state == AuthState.SignedIn && _userSessionManager.IsLoggedIn)
            {
                // Stopping first ensures a feed from an earlier session is not left running when
                // the new one starts.
                await _notificationRouter.StopNotificationFeedAsync(true);
                await _notificationRouter.StartNotificationFeedAsync();
                return;
            }

            if(state == AuthState.SignedOut)
            {
                await _notificationRouter.StopNotificationFeedAsync(true);
            }
        }
        catch (Exception e)
        {
            Log.Warning(e, "Failed to update the remote notification feed for auth state {State}", state);
        }
    }

    public async Task RefreshBadgeStates(CancellationToken token = default)
    {
        try
        {
            var cardlesResult = await _teltetecManager.GetCardles(token: token);
            if (cardlesResult.IsError)
            {
                ShowTeltetecBadge = false;
                Log.Warning(cardlesResult.Error.Exception, "Failed to load Teltetec completion state for main navigation badge.");
            }
            else
            {
                // Uses the local calendar date. If no Teltetec is dated today, the badge stays
                // hidden.
                var todaysDate = DateOnly.FromDateTime(DateTime.Now);
                // If several items share today's date, only the first one decides the badge.
                var todaysTeltetec = cardlesResult.Value.Items.FirstOrDefault(x => x.Date == todaysDate);
                // Example: today's item exists with IsCompleted false, so the badge shows; if it
                // is completed or no item matches, the badge is hidden.
                ShowTeltetecBadge = todaysTeltetec is not null && !todaysTeltetec.IsCompleted;
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            // Cancellation is swallowed and leaves the Teltetec badge as it was; any other
            // exception hides it.
            ShowTeltetecBadge = false;
            Log.Warning(e, "Failed to refresh main navigation badge state.");
        }

        // Computed outside the try, so the Settings badge updates even when the Teltetec lookup
        // fails or is cancelled.
        var subscriptionStatus = _userSessionManager.GetSubscriptionStatus();
        // Only Active or Trialing subscriptions show the Settings badge; every other status hides
        // it.
        ShowSettingsBadge = subscriptionStatus is SubscriptionStatus.Active or SubscriptionStatus.Trialing;
    }

    public void StartPokerSiteCheckTimer()
    {
        // The first check runs immediately on the caller's thread and is not awaited. Each call to
        // this method creates and starts another timer.
        CheckForOpenPokerSites();
        
        DispatcherTimer timer = new() { Interval = TimeSpan.FromSeconds(30) };
        // Ticks fire on the UI thread, so detection is moved to the thread pool; the returned task
        // is not observed.
        timer.Tick += (_, _) => Task.Run(async () => await CheckForOpenPokerSites());
        timer.Start();
    }

    private async Task CheckForOpenPokerSites()
    {
        var openPokerClientName = PokerClientDetector.GetOpenPokerClients();

        // A null or whitespace result means no poker client was found, and nothing else happens.
        if (string.IsNullOrWhiteSpace(openPokerClientName)) return;
        
        Log.Warning("Open {PokerClient} detected", openPokerClientName);

        // Close app after a delay if they open a poker client
        Task.Run(async () =>
        {
            // The exit countdown starts before the alert is shown, so the ten-second delay does
            // not wait for the user to dismiss it; the exit itself runs on the UI thread with code
            // 1.
            await Task.Delay(10000);
            Dispatcher.UIThread.Invoke(() => Environment.Exit(1));
        });

        // Marshalled to the UI thread because this method can run on a thread-pool thread when
        // called from the timer.
        await Dispatcher.UIThread.InvokeAsync(async () => await _interactionService.AlertAsync(
            $"{openPokerClientName} detected!",
            "You can't use Belrirel while a poker site is opened.\nFor your protection, Belrirel will close in 10 seconds.", true,
            RequestPriority.Critical));
    }
};

/// <summary>
/// Design-time instance that resolves every dependency from Ioc.Default and uses the shared
/// weak-reference messenger. The container must be configured first, or GetRequiredService throws.
/// </summary>
public class DesignMainViewModel() : MainViewModel(
    Ioc.Default.GetRequiredService<UserSessionManager>(),
    Ioc.Default.GetRequiredService<ImageLoader>(),
    Ioc.Default.GetRequiredService<IInteractionService>(),
    WeakReferenceMessenger.Default,
    Ioc.Default.GetRequiredService<ILauncherService>(),
    Ioc.Default.GetRequiredService<TeltetecManager>(),
    Ioc.Default.GetRequiredService<NotificationRouter>(),
    Ioc.Default.GetRequiredService<ICloudSyncService>(),
    Ioc.Default.GetRequiredService<ILocalDataResetService>());
