/*
 * Drives the drills home page by exposing preset drill cards for cash, MTT and spin formats,
 * navigation commands, and a command that launches a preset drill. A launch first requires a
 * login, then loads sim libraries once through a shared task. It then finds the card's library and
 * poker sim by id, attaches them to the card's configuration, reports analytics and requests
 * navigation to the drill table. The busy flags for starting and loading are set around these
 * steps and cleared in finally blocks.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Results;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills;

[PageRoute("drills", typeof(RouteState), typeof(DrillsHomeView), null, null)]
public partial class DrillsHomeViewModel : ViewModelBase
{
    private readonly IInteractionService _interactionService;
    private readonly UserSessionManager _userSessionManager;
    /// <summary>
    /// The same login view model is reused for every prompt, so its reason texts are overwritten
    /// before each request.
    /// </summary>
    private readonly UserLogin.LoginViewModel _loginViewModel;
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly ILogger<DrillsHomeViewModel> _logger;
    /// <summary>
    /// Cached libraries. This stays null until the first successful load and is reset to null when
    /// a load fails, so the next launch retries.
    /// </summary>
    private SimLibrary[]? _simLibraries;
    /// <summary>
    /// The load currently in progress, or null when none is running.
    /// </summary>
    private Task? _loadLibrariesTask;

    public DrillsHomeViewModel(
        IMessenger messenger,
        UserSessionManager userSessionManager,
        IInteractionService interactionService,
        UserLogin.LoginViewModel loginViewModel,
        ISimManagerFactory simManagerFactory,
        IAnalyticsReporter analyticsReporter,
        ILogger<DrillsHomeViewModel> logger)
    {
        Messenger = messenger;
        _userSessionManager = userSessionManager;
        _interactionService = interactionService;
        _loginViewModel = loginViewModel;
        _simManagerFactory = simManagerFactory;
        _analyticsReporter = analyticsReporter;
        _logger = logger;
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowLoadingIndicator))]
    public partial bool IsStartingDrill { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowLoadingIndicator))]
    public partial bool IsLoadingLibraries { get; set; }

    public bool ShowLoadingIndicator => IsStartingDrill && IsLoadingLibraries;

    /// <summary>
    /// Card lists are built once per view model, and their configurations are changed later when a
    /// drill launches.
    /// </summary>
    public List<PresetDrillCard> CashGameDrillCards { get; } =
        PresetDrillCardFactory.GetCashGameDrillCards();

    public List<PresetDrillCard> MttDrillCards { get; } =
        PresetDrillCardFactory.GetMttDrillCards();

    public List<PresetDrillCard> SpinDrillCards { get; } =
        PresetDrillCardFactory.GetSpinDrillCards();

    /// <summary>
    /// Shares a single in-flight task for loading sim libraries.
    /// Calls made while loading await the same task.
    /// </summary>
    private Task LoadSimLibraries() =>
        _loadLibrariesTask ??= LoadSimLibrariesCore();

    private async Task LoadSimLibrariesCore()
    {
        IsLoadingLibraries = true;
        try
        {
            var simManager = _simManagerFactory.Create();
            var libraryResult = await simManager.GetSimLibraries();

            // An error result leaves the cache null rather than stale, so callers detect the
            // failure by checking the field.
            libraryResult.Match(
                libraries => _simLibraries = libraries,
                error =>
                {
                    _simLibraries = null;
                    _logger.LogError("Error loading sim libraries: {Error}", error.ToString());
                }
            );
        }
        finally
        {
            // Clearing the task lets a later call start a fresh load, for example after a failed
            // one, instead of reusing the finished task.
            IsLoadingLibraries = false;
            _loadLibrariesTask = null;
        }
    }

    [RelayCommand]
    private void GoToLeaderboardDrills() =>
        Messenger?.Send<NavigationRequestMessage>(NavigationRequestMessage.DrillsLeaderboard);

    [RelayCommand]
    private void GoToCustomDrills() =>
        Messenger?.Send<NavigationRequestMessage>(NavigationRequestMessage.CustomDrills);

    [RelayCommand]
    private async Task PlayPresetDrill(PresetDrillCard card)
    {
        // Guests see the login dialog with a reason specific to preset drills. The session is
        // checked again afterwards because the user may close the dialog without logging in.
        if (!_userSessionManager.IsLoggedIn)
        {
            _loginViewModel.ReasonTitle = "Preset drills are locked";
            _loginViewModel.ReasonPitch =
                "Want to play unlimited preset drills? Join today!";
            await _interactionService.RequestAsync(_loginViewModel);
            if (!_userSessionManager.IsLoggedIn)
            {
                return;
            }
        }

        try
        {
            IsStartingDrill = true;

            // Libraries are fetched only on the first launch, or after a failed load; later
            // launches reuse the cache.
            if (_simLibraries == null)
            {
                await LoadSimLibraries();
                if (_simLibraries == null)
                {
                    await _interactionService.AlertAsync(
                        "Error",
                        "Failed to load sim libraries"
                    );
                    return;
                }
            }

            // Find the sim library and poker sim from the pre-loaded data
            var simLibrary = _simLibraries.FirstOrDefault(l =>
                l.Id == card.Configuration.SimLibraryId
            );

            // Each lookup failure shows an alert and returns, and the finally block still clears
            // the busy flag.
            if (simLibrary == null)
            {
                await _interactionService.AlertAsync("Error", "Sim library not found");
                return;
            }

            var pokerSim = simLibrary.PokerSims.FirstOrDefault(p =>
                p.Id == card.Configuration.PokerSimId
            );

            if (pokerSim == null)
            {
                await _interactionService.AlertAsync("Error", "Poker sim not found");
                return;
            }

            // Set the actual objects on the configuration
            card.Configuration.PokerSim = pokerSim;
            // Because the card is shared, the resolved objects stay attached and are overwritten
            // with fresh ones on each launch.
            card.Configuration.SimLibrary = simLibrary;

            var routeState = new DrillTableRouteState
            {
                Configuration = card.Configuration,
                DrillType = Belrirel.Core.Drills.Models.DrillType.Play,
            };

            // Analytics are reported only after every lookup has succeeded, just before
            // navigation.
            _analyticsReporter.ReportDrillPresetLaunched(card.Name, card.Configuration);

            NavigationRequestMessage.DrillTable(routeState).Send();
        }
        finally
        {
            // This runs on every exit, including early returns and exceptions, so the starting
            // state cannot stay set.
            IsStartingDrill = false;
        }
    }
}
