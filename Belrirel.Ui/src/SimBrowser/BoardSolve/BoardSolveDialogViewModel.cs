using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.SimResolver.Wizard;
using Belrirel.Ui.Shared.Dialogs;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

/// <summary>
/// The board dialog of a deal node: browse the standard board, or open the custom-solve settings.
/// Its result is the <see cref="BoardSolveChoice"/> the sim browser acts on.
/// </summary>
public sealed partial class BoardSolveDialogViewModel : RequestViewModelBase<BoardSolveChoice?>
{
    private readonly Func<Task<CustomSizeSolveViewModel?>> _loadCustomSolve;
    private readonly Func<Task<bool>>? _acquireResolver;
    private readonly Func<SimResolverSetup, Task<FlopSolveSubmission>>? _submitRequest;
    private readonly Action<SimResolverSizing>? _sizingMemory;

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
        _submitRequest = submitRequest;
        _sizingMemory = sizingMemory;
    }

    public string BoardCards { get; }
    public BoardSolveMode Mode { get; }
    public bool IsResolverLocked { get; }

    [ObservableProperty] private bool _isCustomExpanded;
    [ObservableProperty] private CustomSizeSolveViewModel? _customSolve;

    /// <summary>The custom-solve wizard over <see cref="CustomSolve"/>, once it is loaded.</summary>
    [ObservableProperty] private CustomSolveWizardViewModel? _wizardView;

    partial void OnCustomSolveChanged(CustomSizeSolveViewModel? value)
    {
        WizardView?.Detach();
        WizardView = value is null
            ? null
            : new CustomSolveWizardViewModel(this, value, Ioc.Default.GetRequiredService<IInteractionService>());
        WizardView?.Attach();
    }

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

    private BoardSolveChoice? _customChoice;

    /// <summary>
    /// Solves the wizard's setup: where the dialog was given a submit request, the setup is
    /// submitted as a flop solve and the dialog closes with it; otherwise the dialog closes with
    /// the setup as a custom solve for the browser to run.
    /// </summary>
    [RelayCommand]
    private async Task Solve()
    {
        if (CustomSolve is not { } solve || WizardView is not { } wizard || wizard.Submit.IsBusy)
            return;
        var setup = solve.ToSetup();
        _sizingMemory?.Invoke(solve.ToSizing());
        if (_submitRequest is null)
        {
            _customChoice = new BoardSolveChoice(solve.StreetCards, BoardSolveKind.Custom, setup);
            await TryClose();
            return;
        }

        wizard.Submit.Error = null;
        wizard.Submit.IsBusy = true;
        FlopSolveSubmission submission;
        try
        {
            submission = await _submitRequest(setup);
        }
        finally
        {
            wizard.Submit.IsBusy = false;
        }

        // A refused submission keeps the dialog open with its error.
        if (submission.Solve is not { } submitted)
        {
            wizard.Submit.Error = submission.Error;
            return;
        }

        _customChoice = new BoardSolveChoice(solve.StreetCards, BoardSolveKind.FlopSolve, setup, submitted);
        await TryClose();
    }

    public override BoardSolveChoice? ProduceResult() => _customChoice ?? new(_pickedCards, BoardSolveKind.Standard);
}
