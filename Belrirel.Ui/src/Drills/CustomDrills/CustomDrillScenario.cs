using Belrirel.Core.Drills;
using Belrirel.AvaloniaControls;
using CommunityToolkit.Mvvm.ComponentModel;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>The scenario step's view of the drill setup: where the hand starts, the action before it and the seats.</summary>
public sealed class CustomDrillScenario : ObservableObject
{
    public CustomDrillScenario(CustomDrillSetupState setup)
    {
        Setup = setup;
        // Every shown value is read from the setup, so any change there refreshes them all.
        setup.PropertyChanged += (_, _) => OnPropertyChanged(string.Empty);
    }

    public CustomDrillSetupState Setup { get; }

    public SelectionGroup<PreflopOrPostflop> StartStreet => Setup.StartingStreetSelection;
    public SelectionGroup<string> ActionType => Setup.StartingActionSelection;
    public SelectionGroup<AbsolutePosition> HeroPosition => Setup.HeroPositionSelection;
    public SelectionGroup<AbsolutePosition> VillainPosition => Setup.VillainPositionSelection;

    public bool IsCustomActionTree => Setup.IsShowingNodeNav;
    public bool DisableDeadNodes => true;
    public bool IsLoadingTree => Setup.IsLoadingSim;
    public NodeNavigationModel TreeModel => Setup.Navigation;
    public bool ShowHeroPosition => Setup.CanSelectHeroPosition;
    public bool ShowVillainPosition => Setup.CanSelectVillainPosition;
}
