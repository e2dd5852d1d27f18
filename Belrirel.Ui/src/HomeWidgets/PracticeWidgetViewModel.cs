/*
 * View model for the home-screen practice widget, which offers three actions: resume the last
 * drill, open the preflop trainer, or open the postflop custom drill builder for subscribers. The
 * last drill configuration is read from user settings when the view model is built. It is
 * refreshed whenever a non-rotation drill-completed message arrives, which updates the bound
 * description text and availability flag. Resuming looks up the saved sim library and first sim id
 * through the sim manager before any navigation request is sent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Drills;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.Messages;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Poker.Enums;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class PracticeWidgetViewModel : HomeWidgetViewModel
{
    private readonly IMessenger _messenger;
    private IInteractionService _interactionService;
    private readonly PaywallService _paywallService;
    private readonly Core.Sims.Interfaces.ISimManager _simManager;
    [ObservableProperty]
    private string? _lastDrillDescription;
    
    [ObservableProperty]
    private bool _hasLastDrillConfig;
    
    private DrillConfiguration? _lastDrillConfig;

    public PracticeWidgetViewModel(
        IMessenger messenger,
        IInteractionService interactionService,
        PaywallService paywallService,
        Core.Sims.Interfaces.ISimManagerFactory simManagerFactory)
    {
        _interactionService = interactionService;
        _messenger = messenger;
        _paywallService = paywallService;
        // One sim manager is created per widget instance and reused by every resume attempt.
        _simManager = simManagerFactory.Create();
        
        UpdateLastDrillConfiguration(UserConfig.Settings.Drills.LastDrillConfigurationPlayed);
        
        // Rotation drills are ignored, so finishing one leaves the resumable entry and its
        // description unchanged.
        IMessengerExtensions.Register<DrillCompletedMessage>(GlobalMessenger, this, (r, message) =>
        {
            if (message.IsRotation)
                return;
            
            UpdateLastDrillConfiguration(message.Configuration);
        });
    }

    public override Task InitializeAsync()
    {
        // There is no async work here because the constructor already loaded the last drill state.
        IsInitialized = true;

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task PlayLastDrillConfig()
    {
        var drillConfig = UserConfig.Settings.Drills.LastDrillConfigurationPlayed;

        // FirstOrDefault returns Guid.Empty for an empty id list, so a config with no sim ids also
        // leads to this alert.
        if (drillConfig is null || drillConfig.SimLibraryId == Guid.Empty || drillConfig.PokerSimIds.FirstOrDefault() == Guid.Empty)
        {
            await _interactionService.AlertAsync(
                "No recent drill",
                "Start a custom drill first, then you can resume it here.");
            return;
        }
        
        var result = await _simManager.GetSimLibraries();
        
        // A failed library fetch leaves simLibrary null, which shows the "no longer available"
        // alert below rather than an error message.
        var simLibrary = result.IsError ? null : result.Value.FirstOrDefault(candidate =>
            candidate.Id == drillConfig.SimLibraryId);

        // Only the first stored sim id is looked up, and any other ids in the config are ignored.
        var pokerSim = simLibrary?.PokerSims.FirstOrDefault(sim =>
            sim.Id == drillConfig.PokerSimIds.First());

        if (simLibrary is null || pokerSim is null)
        {
            await _interactionService.AlertAsync(
                "Error",
                "This drill's pack is no longer available");
            return;
        }

        // The fetched objects are attached to the config instance held in user settings, and its
        // sim list is replaced by the single sim that was found.
        drillConfig.SimLibrary = simLibrary;
        drillConfig.PokerSims = [pokerSim];

        var drillMessageRouteState = new DrillTableRouteState
        {
            Configuration = drillConfig,
            DrillType = Core.Drills.Models.DrillType.Normal
        };

        NavigationRequestMessage.DrillTable(drillMessageRouteState)
            .Send();
    }

    [RelayCommand]
    private void OpenPreflop()
    {
        _messenger.Send(NavigationRequestMessage.PreflopTrainer);
    }

    [RelayCommand]
    private async Task OpenPostflop()
    {
        // Non-subscribers go ahead only if ShowPaywall returns true. Otherwise the command ends
        // without navigating.
        if (!IsSubscribed)
        {
            var pw = await _paywallService.ShowPaywall(PaywallReason.GeneralUpgradePrompt);
            if (!pw)
                return;
        }
        
        NavigationRequestMessage.CustomDrillBuilder(PreflopOrPostflop.Postflop).Send();
    }

    private void UpdateLastDrillConfiguration(DrillConfiguration? drillConfig)
    {
        _lastDrillConfig = drillConfig;
        HasLastDrillConfig = drillConfig is not null;
        LastDrillDescription = CreateLastDrillDescription(drillConfig);
    }

    private string? CreateLastDrillDescription(DrillConfiguration? config)
    {
        if (config is null)
            return null;
        
        // A saved name takes precedence over the generated description.
        if (!string.IsNullOrWhiteSpace(config.Name))
            return config.Name;
        
        var street = GetStreetFromForcedId(config.ForcedNodeId).ToString();
        var packName = config.SimLibrary?.ShortName;

        // Blank parts are dropped. For example, with no name, pack ShortName "X" and a forced id
        // containing "TURN", the result is "Custom drill • X • Turn".
        var parts = new[]
        {
            "Custom drill",
            packName,
            street
        }.Where(s => !string.IsNullOrWhiteSpace(s));

        return string.Join(" • ", parts);
        
        // RIVER is checked before TURN and TURN before FLOP, so an id containing several markers
        // maps to the latest street. The match is case-sensitive, and an id with no marker gives
        // Preflop.
        Street GetStreetFromForcedId(string id)
        {
            var upper = id;

            if (upper.Contains("RIVER"))
                return Street.River;

            if (upper.Contains("TURN"))
                return Street.Turn;

            if (upper.Contains("FLOP"))
                return Street.Flop;

            return Street.Preflop;
        }
    }

}
