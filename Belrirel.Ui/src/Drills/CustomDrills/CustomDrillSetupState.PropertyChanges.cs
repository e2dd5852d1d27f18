using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillSetupState
{
    /// <summary>
    /// Keeps the selectors in sync and invalidates the dependent setup state when a property changes.
    /// </summary>
    partial void OnPokerSimsChanged(List<PokerSim> value)
    {
        // Labels show the biggest stack, e.g. 12.5bb.
        StackOptions.SetOptions(value, sim => $"{sim.BiggestStack:0.##}bb");
        StackOptions.SetSelection(SelectedPokerSim);
    }

    partial void OnFlopFilterChanged(FlopFilterOptions value)
    {
        UpdateFlopFilter();
    }

    partial void OnSelectedPokerSimChanged(PokerSim? value)
    {
        // Capture the line against the outgoing stack, before the invalidation below leads the
        // cascade to reload the navigation. Skipped while a restore is already armed.
        if (!IsLoadingConfig && _carriedLine is null)
        {
            // _restoringLine is preferred so a stack change mid-restore carries the full intended
            // line, not the half-replayed tree.
            _carriedLine = _restoringLine ?? CaptureLine();
        }

        StackOptions.SetSelection(value);
        InvalidateDrillState(SetupChanges.PokerSim);
    }

    partial void OnSelectedStartingStreetChanged(PreflopOrPostflop? value)
    {
        StartingStreetSelection.SetSelection(value);
        InvalidateDrillState(SetupChanges.StartingStreet);
    }

    partial void OnSelectedStartingActionChanged(string? value)
    {
        // Hand the pick to the selector before the cascade rebuilds it.
        StartingActionSelection.SetSelection(value);
        InvalidateDrillState(SetupChanges.StartingAction);
    }

    partial void OnCustomNodeIdChanged(string value)
    {
        // CustomNodeId is also set programmatically (navigation cascade, line restore) - those
        // writes must reach the navigation model too.
        Navigation.CurrentNodeId = value;
        InvalidateDrillState(SetupChanges.CustomNodeId);
    }

    partial void OnSelectedHeroPositionChanged(SelectionOption<AbsolutePosition>? value)
    {
        HeroPositionSelection.SetSelection(value);
        InvalidateDrillState(SetupChanges.HeroPosition);
    }

    partial void OnSelectedVillainPositionChanged(SelectionOption<AbsolutePosition>? value)
    {
        VillainPositionSelection.SetSelection(value);
        InvalidateDrillState(SetupChanges.VillainPosition);
    }

    partial void OnSelectedDrillEndpointChanged(DrillEndPoint value)
    {
        DrillEndpointSelection.SetSelection(value);
        InvalidateDrillState(SetupChanges.DrillEndpoint);
    }

    partial void OnSelectedOpponentPreflopBehaviorChanged(OpponentPreflopBehavior value)
    {
        // The opponent's behaviour raises no invalidation: no cascade step depends on it.
        OpponentPreflopBehaviorSelection.SetSelection(value);
    }

    partial void OnSelectedHandsChanged(ObservableCollection<string> value)
    {
        // The new collection instance is hooked before readiness is re-checked against it.
        HookSelectedHands();
        UpdateCanStartDrill();
    }
}
