using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Features.Shared.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>The custom-solve settings tray: the setup being edited, and the cards it will be dealt.</summary>
public sealed partial class CustomSizeSolveViewModel : ObservableObject
{
    public CustomSizeSolveViewModel(
        IInteractionService interactionService,
        SimResolverSetup setup,
        IReadOnlyList<AbsolutePosition>? positions,
        IClipboardService clipboardService,
        CustomSolveSizingStore sizingStore,
        bool showFlopSolveToggle = false,
        SimResolverAdvancedSettings? seedAdvancedIndex = null,
        SimResolverSetup? flopSolveSettings = null,
        bool seedFromStore = false,
        Action? onSizingsChanged = null)
    {
        Setup = setup;
        NewCards = setup.Board[setup.PlayedBoard.Length..];
    }

    public SimResolverSetup Setup { get; }

    /// <summary>The cards dealt after the played board.</summary>
    [ObservableProperty] private string _newCards;

    public void SetNewCards(string cards) => NewCards = cards;
}
