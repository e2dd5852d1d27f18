/*
 * Read-only projections of a CustomDrillSetupState for the summary step, plus one setting passed
 * straight through to the setup. Any property change on the setup raises a change notification
 * with an empty name, which tells bindings that every property here may have changed. That is how
 * the labels stay current. A missing street or action shows as an em dash.
 */
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using CommunityToolkit.Mvvm.ComponentModel;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>The summary's reading of the drill being set up, and the settings it edits in place.</summary>
public sealed class CustomDrillDraft : ObservableObject
{
    public CustomDrillDraft(CustomDrillSetupState setup)
    {
        Setup = setup;
        setup.PropertyChanged += (_, _) => OnPropertyChanged(string.Empty);
    }

    public CustomDrillSetupState Setup { get; }

    public string StartStreetLabel => Setup.SelectedStartingStreet?.ToString() ?? "—";
    public string ActionTypeLabel => Setup.SelectedStartingAction ?? "—";
    /// <summary>
    /// This is false both when no hero option is selected and when the selected option has no
    /// value.
    /// </summary>
    public bool ShowHero => Setup.SelectedHeroPosition?.HasValue == true;
    public SelectionOption? Hero => Setup.SelectedHeroPosition;
    public bool ShowVillain => Setup.SelectedVillainPosition?.HasValue == true;
    public SelectionOption? Villain => Setup.SelectedVillainPosition;
    /// <summary>
    /// If no option is selected in the endpoint group, this falls back to the name of
    /// SelectedDrillEndpoint.
    /// </summary>
    public string EndStreetLabel => Setup.DrillEndpointSelection.SelectedOption?.DisplayText ?? Setup.SelectedDrillEndpoint.ToString();
    public SelectionGroup<OpponentPreflopBehavior> OpponentPreflopBehavior => Setup.OpponentPreflopBehaviorSelection;

    public bool EnsureFirstHeroAction
    {
        get => Setup.EnsureFirstHeroAction;
        set => Setup.EnsureFirstHeroAction = value;
    }

    public string? NotReadyReason => Setup.DrillStartDenialReason;
}
