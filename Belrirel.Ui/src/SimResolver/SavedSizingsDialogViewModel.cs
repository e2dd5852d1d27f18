/*
 * Lists the sizings held by the store, saves the form's current sizing under a typed name, and
 * closes the dialog with a chosen sizing as its result. Each item wraps one sizing plus callbacks
 * into this dialog, so the item's Load and Delete commands run the dialog's Load and Delete.
 * Saving and deleting change the store first, then the Saved collection, and raise the computed
 * properties by hand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.SimResolver.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>Shows the player's named saved sizings: save the current one, apply one, or delete it.</summary>
public sealed partial class SavedSizingsDialogViewModel : RequestViewModelBase<SimResolverSavedSizing>
{
    private readonly CustomSolveSizingStore _store;
    private readonly CustomSizeSolveViewModel _solve;
    /// <summary>
    /// Set only by Load, right before TryClose, and handed back by ProduceResult.
    /// </summary>
    private SimResolverSavedSizing? _toLoad;

    public SavedSizingsDialogViewModel(CustomSolveSizingStore store, CustomSizeSolveViewModel solve)
    {
        _store = store;
        _solve = solve;
        Title = "Betting configurations";
        Saved = new ObservableCollection<SavedSizingItemViewModel>(
            store.SavedSizings.Select(ToItem));
    }

    /// <summary>The saved sizings, by name.</summary>
    public ObservableCollection<SavedSizingItemViewModel> Saved { get; }

    public bool HasSaved => Saved.Count > 0;

    /// <summary>Whether the form holds a configuration worth saving.</summary>
    public bool CanSaveForm => _solve.ToSavedSizing("") is not null;

    /// <summary>"Replace" when the typed name matches a saved configuration — saving then overwrites it.</summary>
    public string SaveText => Saved.Any(item => IsNamed(item, Name)) ? "Replace" : "Save";

    /// <summary>
    /// The CanExecute of SaveCommand is re-checked only when Name changes, not when the form
    /// changes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SaveText))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _name = "";

    /// <summary>
    /// CanSaveForm converts the form with an empty name only to test whether it converts at all.
    /// </summary>
    private bool CanSave() => !string.IsNullOrWhiteSpace(Name) && CanSaveForm;

    [RelayCommand(CanExecute = nameof(CanSave))]
    private void Save()
    {
        SimResolverSavedSizing? sizing = _solve.ToSavedSizing(Name);
        if (sizing is null)
        {
            return;
        }

        _store.Save(sizing);
        var saved = ToItem(sizing);
        // IsNamed trims the new name and ignores case, so saving "deep" over a kept "Deep"
        // replaces that item at its index instead of adding a second one.
        SavedSizingItemViewModel? existing = Saved.FirstOrDefault(kept => IsNamed(kept, sizing.Name));
        if (existing is null)
        {
            Saved.Add(saved);
        }
        else
        {
            Saved[Saved.IndexOf(existing)] = saved;
        }
        // Clearing Name refreshes SaveText and disables Save until a new name is typed.
        Name = "";
        // HasSaved is computed from Saved, so its change is raised by hand.
        OnPropertyChanged(nameof(HasSaved));
    }

    /// <summary>Applies a saved configuration: the dialog closes with it, and the caller loads it.</summary>
    private Task Load(SavedSizingItemViewModel item)
    {
        _toLoad = item.Sizing;
        return TryClose();
    }

    private void Delete(SavedSizingItemViewModel item)
    {
        _store.Delete(item.Sizing.Name);
        _ = Saved.Remove(item);
        OnPropertyChanged(nameof(HasSaved));
        // A removed name may have been the typed one, turning "Replace" back into "Save".
        OnPropertyChanged(nameof(SaveText));
    }

    /// <summary>
    /// The items call back into this dialog's Load and Delete.
    /// </summary>
    private SavedSizingItemViewModel ToItem(SimResolverSavedSizing sizing) => new(sizing, Load, Delete);

    private static bool IsNamed(SavedSizingItemViewModel item, string name) =>
        string.Equals(item.Sizing.Name, name.Trim(), StringComparison.OrdinalIgnoreCase);

    public override SimResolverSavedSizing ProduceResult() => _toLoad!;
}

/// <summary>One saved sizing in the dialog.</summary>
public sealed partial class SavedSizingItemViewModel(
    SimResolverSavedSizing sizing,
    Func<SavedSizingItemViewModel, Task> load,
    Action<SavedSizingItemViewModel> delete)
{
    public SimResolverSavedSizing Sizing { get; } = sizing;

    public string Name => Sizing.Name;

    /// <summary>
    /// Values other than Flop or Turn show as "River".
    /// </summary>
    public string Streets => Sizing.StartStreet switch
    {
        Street.Flop => "Flop, turn and river",
        Street.Turn => "Turn and river",
        _ => "River",
    };

    [RelayCommand]
    private Task Load() => load(this);

    [RelayCommand]
    private void Delete() => delete(this);
}
