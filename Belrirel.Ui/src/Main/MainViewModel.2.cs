/*
 * Builds the main window's view model. It resolves an intro section from the shell, then creates
 * or accepts one manager for each of the four long-lived sections, and hands navigation commands,
 * badges, avatar and transition state to a NavigationRailViewModel it owns. The three constructors
 * chain down to the full one, so the designer gets a design-time shell and notification facade,
 * while runtime callers may inject their own managers. Update-notification and user-tier
 * background work starts only when the services it needs are supplied. Dispose releases the rail
 * and all four section managers.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Infrastructure.Authentication;
using Belrirel.Ui.Features.Browser;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Home;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Tally;
using Belrirel.Ui.Infrastructure.Api;
using Belrirel.Ui.Infrastructure.Api.Validation;
using Belrirel.Ui.Infrastructure.Updates;
using Belrirel.Ui.Presentation.Settings;
using Belrirel.Ui.Presentation.Ui;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Main;

public sealed partial class MainViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Shell that owns section creation, navigation and the active section; every section manager
    /// built here is constructed over this same instance.
    /// </summary>
    private readonly IMainShell _mainShell;
    private readonly MainSection _introSection;
    private readonly NavigationRailViewModel _navigationRail;
    private readonly TeltetecSectionManager _teltetecManager;
    private readonly DrillsSectionManager _drillsManager;
    private readonly BrowserSectionManager _browserManager;
    private readonly SettingsSectionManager _settingsManager;
    /// <summary>
    /// Private parameterless constructor that feeds a design-time shell and notification facade
    /// into the public constructor chain.
    /// </summary>
    private MainViewModel()
        : this(new DesignTimeMainShell(), DesignTimeNotificationFacade.Create())
    {
    }

    /// <summary>
    /// Runtime entry that passes null for all four section managers, so the full constructor builds
    /// default managers over the shell.
    /// </summary>
    public MainViewModel(
        IMainShell mainShell,
        NotificationFacade notificationFacade,
        ILogger<NavigationRailViewModel>? navigationLogger = null,
        ILogger<MainViewModel>? logger = null,
        IAppUpdateFeature? updateManager = null,
        IUpdateNotificationService? updateNotificationService = null,
        BelrirelApiClientFactory? apiClientFactory = null,
        IAuthenticationSessionManager? authenticationSessionManager = null,
        IUserTierService? userTierService = null)
        : this(
            mainShell,
            notificationFacade,
            navigationLogger,
            logger,
            updateManager,
            updateNotificationService,
            apiClientFactory,
            authenticationSessionManager,
            userTierService,
            null,
            null,
            null,
            null)
    {
    }

    /// <summary>
    /// Full constructor: each manager not supplied is created over the same shell, and the rail
    /// gets a fallback logger when none is passed.
    /// </summary>
    public MainViewModel(
        IMainShell mainShell,
        NotificationFacade notificationFacade,
        ILogger<NavigationRailViewModel>? navigationLogger,
        ILogger<MainViewModel>? logger,
        IAppUpdateFeature? updateManager,
        IUpdateNotificationService? updateNotificationService,
        BelrirelApiClientFactory? apiClientFactory,
        IAuthenticationSessionManager? authenticationSessionManager,
        IUserTierService? userTierService,
        TeltetecSectionManager? teltetecManager = null,
        DrillsSectionManager? drillsManager = null,
        BrowserSectionManager? browserManager = null,
        SettingsSectionManager? settingsManager = null)
    {
        _mainShell = mainShell;
        // Resolved before the managers are built; CreateSectionForTag takes the tag form of the
        // enum value, not the enum itself.
        _introSection = mainShell.CreateSectionForTag(MainSection.Intro.ToTag());

        _teltetecManager = teltetecManager ?? new TeltetecSectionManager(_mainShell);
        _drillsManager = drillsManager ?? new DrillsSectionManager(_mainShell);
        _browserManager = browserManager ?? new BrowserSectionManager(_mainShell);
        _settingsManager = settingsManager ?? new SettingsSectionManager(_mainShell);

        // The rail receives the update feature even when it is null; the badge, avatar and
        // navigation members below all read through this one object.
        _navigationRail = new NavigationRailViewModel(
            mainShell,
            notificationFacade,
            navigationLogger ?? BelrirelLogger.Create<NavigationRailViewModel>(),
            updateManager);
        // The startup mode text comes from the shell's IsDesignTime flag, so the log tells
        // designer and runtime instances apart.
        logger?.LogInformation(
            "Main window shell initialized in {StartupMode} mode with navigation rail.",
            _mainShell.IsDesignTime ? "design-time" : "runtime");

        if (updateNotificationService is not null)
        {
            // Started without awaiting, so the constructor returns before the attach finishes and
            // any exception stays in the discarded task.
            _ = AttachMobileUpdateNotificationAsync(updateNotificationService);
        }

        // All three services are required; if any one is null, neither the mobile-update handler
        // nor the tier monitor is wired.
        if (apiClientFactory is not null && authenticationSessionManager is not null && userTierService is not null)
        {
            _navigationRail.MobileUpdateRequired += HandleMobileUpdateRequired;
            // Also fire-and-forget, so the view model is usable before the first tier check
            // completes.
            _ = MonitorUserTierAsync(
                apiClientFactory,
                authenticationSessionManager,
                userTierService);
        }
    }

    public MainSection ActiveSection => _mainShell.ActiveSection;
    /// <summary>
    /// Reads the same rail flag as ShowSettingsBadge, so a pending mobile update shows as the
    /// settings badge.
    /// </summary>
    public bool HasMobileUpdateNotification => _navigationRail.ShowSettingsBadge;
    public bool HasRequiredMobileUpdate
    {
        get => _navigationRail.HasRequiredMobileUpdate;
        set => _navigationRail.HasRequiredMobileUpdate = value;
    }
    public IAsyncRelayCommand InstallUpdateCommand => _navigationRail.InstallUpdateCommand;
    public IRelayCommand GoToTeltetecSectionCommand => _navigationRail.GoToTeltetecSectionCommand;
    public bool ShowTeltetecBadge
    {
        get => _navigationRail.ShowTeltetecBadge;
        set => _navigationRail.ShowTeltetecBadge = value;
    }
    public IRelayCommand GoToDrillsSectionCommand => _navigationRail.GoToDrillsSectionCommand;
    public IRelayCommand GoToBrowserSectionCommand => _navigationRail.GoToBrowserSectionCommand;
    public IRelayCommand GoToSettingsSectionCommand => _navigationRail.GoToSettingsSectionCommand;
    /// <summary>
    /// Like the other pass-through members, this writes straight to the rail; this class keeps no
    /// copy of these values.
    /// </summary>
    public Bitmap? Avatar
    {
        get => _navigationRail.Avatar;
        set => _navigationRail.Avatar = value;
    }
    public bool ShowSettingsBadge
    {
        get => _navigationRail.ShowSettingsBadge;
        set => _navigationRail.ShowSettingsBadge = value;
    }
    public bool IsTransitioning
    {
        get => _navigationRail.IsTransitioning;
        set => _navigationRail.IsTransitioning = value;
    }

    /// <summary>
    /// Warms the long-lived Teltetec section so the first visit swaps the cached control
    /// back in rather than paying for a cold setup.
    /// </summary>
    public Task WarmTeltetecSectionAsync() => _teltetecManager.WarmAsync();

    /// <summary>
    /// Disposes the rail first, then each section manager; injected managers are disposed here too,
    /// so they belong to this instance once passed in.
    /// </summary>
    public void Dispose()
    {
        _navigationRail.Dispose();
        _teltetecManager.Dispose();
        _drillsManager.Dispose();
        _browserManager.Dispose();
        _settingsManager.Dispose();
    }

    /// <summary>
    /// Ensures the long-lived Teltetec <see cref="MainSection"/> is in the rail.
    /// </summary>
    public Task TryAddTeltetecSectionAsync()
    {
        // The manager supplies its section and the shell places it in the navigation rail; the
        // work is synchronous, so a completed task is returned.
        _mainShell.EnsureSectionInNavigation(_teltetecManager.EnsureSection());
        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task GoToSettingsDataSyncSectionAsync()
    {
        // Forwards to the rail's data-sync command with a null parameter; the source generator
        // exposes this method as GoToSettingsDataSyncSectionCommand.
        _navigationRail.GoToSettingsDataSyncSectionCommand.Execute(null);
        return Task.CompletedTask;
    }
}
