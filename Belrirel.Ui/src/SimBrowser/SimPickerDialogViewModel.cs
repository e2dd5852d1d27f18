/*
 * Backs a dialog that returns the chosen PokerSim and lets the user switch between a library pack
 * picker and an optional custom-solves list. The constructor seeds PackPicker and wires its
 * events, so picking a library or a sim updates the selection and refreshes whether Confirm can
 * run. Switching the source to custom solves first awaits an acquisition callback. The list starts
 * or stops as IsShowingCustomSolves changes, and closing the dialog stops it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.SimBrowser.CustomSolves;
using Belrirel.Ui.Features.SimPicker;

namespace Belrirel.Ui.Features.SimBrowser;

/// <summary>
///     Request-reply dialog for choosing one solved pack, including the viewer's custom-solves source.
/// </summary>
public sealed partial class SimPickerDialogViewModel : RequestViewModelBase<PokerSim>
{
    private readonly Func<Task<bool>> _acquireCustomSolves;
    private bool _isAcquiringCustomSolves;
    private bool _isClosed;
    private bool _wantsCustomSolves;

    public SimPickerDialogViewModel(
        IEnumerable<SimLibrary> libraries,
        SimLibrary? library,
        PokerSim? pokerSim,
        CustomSolvesListModel? customSolves,
        bool allowLoad,
        Func<Task<bool>>? acquireCustomSolves = null)
    {
        Title = "Choose your Pack";

        CustomSolves = customSolves;
        // Without a callback, acquisition always succeeds at once, so choosing custom solves shows
        // them right away.
        _acquireCustomSolves = acquireCustomSolves ?? (() => Task.FromResult(true));
        PackPicker.LoadLibraries(libraries);
        PackPicker.SetSelection(library, pokerSim);
        PackPicker.LibraryRequested += OnLibraryRequested;
        PackPicker.PokerSimRequested += sim => PackPicker.SetSelection(PackPicker.SelectedLibrary, sim);
        // Confirm's enabled state depends on these two picker properties, so it is re-queried
        // whenever either of them changes.
        PackPicker.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(SimPickerModel.IsSelectionOnList)
                or nameof(SimPickerModel.SelectedPokerSim))
            {
                ConfirmCommand.NotifyCanExecuteChanged();
            }
        };

        IsShowingCustomSolves = allowLoad && customSolves is not null;

        // A pending acquisition checks _isClosed once it completes, so it cannot reopen the list
        // after the dialog has closed.
        Closed += (_, _) =>
        {
            _isClosed = true;
            CustomSolves?.Stop();
        };
    }

    public SimPickerModel PackPicker { get; } = new()
    {
        ShowStacks = true
    };

    public CustomSolvesListModel? CustomSolves { get; }
    public bool HasCustomSolves => CustomSolves is not null;

    /// <summary>
    /// Index 0 is the pack picker and 1 is the custom solves. The getter follows
    /// IsShowingCustomSolves, so a request for 1 reads back as 0 until acquisition succeeds.
    /// </summary>
    public int SourceIndex
    {
        get => IsShowingCustomSolves ? 1 : 0;
        set
        {
            _wantsCustomSolves = value == 1;
            if (!_wantsCustomSolves)
            {
                IsShowingCustomSolves = false;
            }
            else if (!IsShowingCustomSolves)
            {
                _ = ShowCustomSolves();
            }
        }
    }

    /// <summary>
    /// Only one acquisition runs at a time, and a request made while one is pending is dropped. If
    /// acquisition fails, the dialog closes, or the user switches back meanwhile, raising
    /// SourceIndex makes a bound selector re-read 0 and snap back.
    /// </summary>
    private async Task ShowCustomSolves()
    {
        if (_isAcquiringCustomSolves)
        {
            return;
        }

        _isAcquiringCustomSolves = true;
        bool acquired;
        try
        {
            acquired = await _acquireCustomSolves();
        }
        finally
        {
            _isAcquiringCustomSolves = false;
        }

        if (acquired && !_isClosed && _wantsCustomSolves)
        {
            IsShowingCustomSolves = true;
        }
        else
        {
            OnPropertyChanged(nameof(SourceIndex));
        }
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SourceIndex))]
    public partial bool IsShowingCustomSolves { get; set; }

    partial void OnIsShowingCustomSolvesChanged(bool value)
    {
        if (value)
        {
            CustomSolves?.Start();
        }
        else
        {
            CustomSolves?.Stop();
        }
    }

    public override PokerSim? ProduceResult() => PackPicker.SelectedPokerSim;

    private bool CanConfirm() =>
        PackPicker is { IsSelectionOnList: true, SelectedPokerSim: not null };

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    private Task Confirm() => TryClose();

    private void OnLibraryRequested(SimLibrary library)
    {
        // Keeps the current stack depth when the new library has it and otherwise takes the
        // library's deepest sim. With 100 selected, a library of 50/100/200 gives 100, and one of
        // 50/200 gives 200.
        var depth = PackPicker.SelectedPokerSim?.BiggestStack;
        var sim = library.PokerSims.FirstOrDefault(sim => sim.BiggestStack == depth)
                  ?? library.PokerSims.MaxBy(sim => sim.BiggestStack);

        PackPicker.SetSelection(library, sim!);
    }
}
