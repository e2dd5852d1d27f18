using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

/// <summary>
/// The board dialog of a deal node: browse the standard board, or open the custom-solve settings.
/// Its result is the <see cref="BoardSolveChoice"/> the sim browser acts on.
/// </summary>
public sealed partial class BoardSolveDialogViewModel : RequestViewModelBase<BoardSolveChoice?>
{
    private readonly Func<Task<CustomSizeSolveViewModel?>> _loadCustomSolve;
    private readonly Func<Task<bool>>? _acquireResolver;

    public BoardSolveDialogViewModel(
        string boardCards,
        BoardSolveMode mode,
        Func<Task<CustomSizeSolveViewModel?>> loadCustomSolve,
        bool isResolverLocked = false,
        Func<Task<bool>>? acquireResolver = null,
        Func<SimResolverSetup, Task<FlopSolveSubmission>>? submitRequest = null,
        Action<SimResolverSizing>? sizingMemory = null)
    {
        BoardCards = boardCards;
        Mode = mode;
        IsResolverLocked = isResolverLocked;
        _loadCustomSolve = loadCustomSolve;
        _acquireResolver = acquireResolver;
    }

    public string BoardCards { get; }
    public BoardSolveMode Mode { get; }
    public bool IsResolverLocked { get; }

    [ObservableProperty] private bool _isCustomExpanded;
    [ObservableProperty] private CustomSizeSolveViewModel? _customSolve;

    /// <summary>Loads the custom-solve settings; a locked resolver must be acquired first.</summary>
    [RelayCommand]
    private async Task OpenCustomSolve()
    {
        if (IsResolverLocked && (_acquireResolver is null || !await _acquireResolver()))
            return;
        CustomSolve ??= await _loadCustomSolve();
        IsCustomExpanded = CustomSolve is not null;
    }

    private string _pickedCards = "";

    /// <summary>Takes the picked cards; a full flop, or the one turn or river card, closes the dialog.</summary>
    [RelayCommand]
    private async Task PickCards(string cards)
    {
        _pickedCards = cards;
        if (cards.Length == (BoardCards.Length == 0 ? 6 : 2))
            await TryClose();
    }

    public override BoardSolveChoice? ProduceResult() => new(_pickedCards, BoardSolveKind.Standard);
}
