using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>Edit a simulation's bet or trigger size list from the dialog's list view: one tile per size, an "Add" tile
/// that opens an editor with a button for each kind of size, then "Done" or "Add" to apply the edit. Every change
/// applies immediately.</summary>
public sealed partial class SizeListDialogViewModel : RequestViewModelBase<bool>
{
    private readonly SizeListKind _list;
    private readonly Action<string> _apply;
    private int? _editingIndex; // the size being edited, or null while adding a new one

    public SizeListDialogViewModel(string title, SizeListKind list, string sizes, Action<string> apply)
    {
        Title = title;
        _list = list;
        _apply = apply;

        // Kinds must yield at least one kind, or First throws.
        _selectedKind = SizeListText.Kinds(list).First();
        Kinds = SizeListText.Kinds(list).Select(kind => new SizeKindOption(kind)).ToList();

        SetSizes(SizeListText.Parse(sizes));
    }

    /// <summary>The dialog applies the sizes itself, through the callback.</summary>
    public override bool ProduceResult() => true;

    /// <summary>The tiles the dialog shows: one per size, and an "Add" tile after them unless the cap is reached.</summary>
    public IReadOnlyList<object> Tiles
    {
        get
        {
            // A new list is built on each read, so it only refreshes when Tiles is raised by hand.
            return IsFull ? [.. Sizes] : [.. Sizes, AddSizeTile.Instance];
        }
    }

    /// <summary>The editor's size-kind buttons.</summary>
    public IReadOnlyList<SizeKindOption> Kinds { get; }

    /// <summary>The list's sizes, one tile each.</summary>
    public ObservableCollection<SizeChip> Sizes { get; } = [];

    /// <summary>True while the list has no sizes at all.</summary>
    public bool HasNoSizes => Sizes.Count == 0;

    /// <summary>True once the list has the cap's worth of sizes, so the "Add" tile is gone.</summary>
    public bool IsFull => Sizes.Count >= SizeListText.MaxSizes(_list);

    /// <summary>The note under a full list: why there is no "Add" tile to reach.</summary>
    public string FullNote => $"At most {SizeListText.MaxSizes(_list)} sizes, so delete one to add another.";

    /// <summary>True while the editor opened on an "Add" tile rather than one of the sizes.</summary>
    public bool IsNew => _editingIndex is null;

    /// <summary>The label on the editor's apply button: "Add" for a new size, "Done" for an existing one.</summary>
    public string SaveText => IsNew ? "Add" : "Done";

    /// <summary>True unless the selected kind is all-in, which needs no amount.</summary>
    public bool HasAmount => !SelectedKind.IsAllIn;

    /// <summary>What the amount is in, shown next to the box.</summary>
    public string Unit => SelectedKind.Unit;

    /// <summary>Why the list can't be applied — the whole list's problem once this size is in it, or, while the amount is
    /// still being typed, that the amount is wrong. Null when nothing's wrong.</summary>
    public string? Problem
    {
        get
        {
            if (EditedSize is not { } size)
            {
                // A blank box shows no notice, and all-in never does, since it has no amount to
                // get wrong.
                return HasAmount && !string.IsNullOrWhiteSpace(Amount) ? "Enter a number above 0." : null;
            }

            // The whole list is checked with this size in place, so a size that is fine alone can
            // still be refused, for example if it pushes the list past a limit.
            return SizeListText.Problem(string.Join(", ", ListWith(size)), _list);
        }
    }

    /// <summary>True when there is a <see cref="Problem"/> to show.</summary>
    public bool HasProblem => Problem is not null;

    private string? EditedSize => SizeListText.SizeFor(SelectedKind, Amount, _list);

    private bool CanAddSize() => !IsFull;

    [RelayCommand(CanExecute = nameof(CanAddSize))]
    private void AddSize()
    {
        _editingIndex = null;
        OpenEditor(SizeListText.Kinds(_list).First(), "");
    }

    [RelayCommand]
    private void OpenSize(SizeChip size)
    {
        _editingIndex = Sizes.IndexOf(size);
        var (kind, amount) = SizeListText.Describe(size.Size, _list);
        OpenEditor(kind, amount);
    }

    private void OpenEditor(SizeMark kind, string amount)
    {
        SelectKind(kind);
        Amount = amount; // through the property, so the apply button's state and Problem notice re-evaluate
        IsEditing = true;
        // IsNew, SaveText and Problem depend on _editingIndex, which raises no change of its own.
        // If kind and amount are unchanged, their setters raise nothing either.
        OnPropertyChanged(nameof(IsNew));
        OnPropertyChanged(nameof(SaveText));
        OnPropertyChanged(nameof(Problem));
        OnPropertyChanged(nameof(HasProblem));
        SaveCommand.NotifyCanExecuteChanged();
    }

    /// <summary>Leave the size and kind buttons behind, without applying, back to the tile list.</summary>
    [RelayCommand]
    private void BackToList() => IsEditing = false;

    [RelayCommand]
    private void ChooseKind(SizeKindOption option) => SelectKind(option.Kind);

    private void SelectKind(SizeMark kind)
    {
        SelectedKind = kind;
        foreach (var option in Kinds)
        {
            option.IsSelected = option.Kind == kind;
        }
    }

    /// <summary>
    /// Both checks are needed: an amount that gives no size has no list Problem to stop it.
    /// </summary>
    private bool CanSave() => EditedSize is not null && Problem is null;

    [RelayCommand(CanExecute = nameof(CanSave))]
    private void Save() => Apply(ListWith(EditedSize!));

    private List<string> ListWith(string size)
    {
        var sizes = Sizes.Select(chip => chip.Size).ToList();
        if (_editingIndex is { } index)
        {
            sizes[index] = size;
        }
        else
        {
            sizes.Add(size);
        }

        // Replacing a size with one already in the list collapses the pair, so the list can
        // shrink. For example, setting the second of [X, Y, Z] to X gives [X, X, Z] and then [X,
        // Z]. Problem judges this collapsed list.
        return sizes.Distinct().ToList();
    }

    /// <summary>Delete the size being edited, and apply the remaining list.</summary>
    [RelayCommand]
    private void Delete()
    {
        if (_editingIndex is not { } index)
        {
            return;
        }

        // Removal is by position, so only the edited entry goes, even if an equal size sits
        // elsewhere.
        Apply(Sizes.Select(size => size.Size).Where((_, i) => i != index).ToList());
    }

    private void Apply(IReadOnlyList<string> sizes)
    {
        // Sizes parsed in the constructor are not deduplicated, so Delete can pass duplicates;
        // this removes them before the list is shown or handed on.
        var applied = sizes.Distinct().ToList();
        // The tiles are rebuilt from the same list the callback receives, joined with ", " as in
        // Problem.
        SetSizes(applied);
        _apply(string.Join(", ", applied));
        IsEditing = false;
    }

    private void SetSizes(IEnumerable<string> sizes)
    {
        Sizes.Clear();
        foreach (var size in sizes)
        {
            Sizes.Add(SizeChip.From(size));
        }

        // Changes to Sizes raise nothing for these derived members, and AddSize's state follows
        // IsFull.
        OnPropertyChanged(nameof(HasNoSizes));
        OnPropertyChanged(nameof(IsFull));
        OnPropertyChanged(nameof(Tiles));
        AddSizeCommand.NotifyCanExecuteChanged();
    }

    [ObservableProperty] private bool _isEditing;

    /// <summary>The kind whose button is selected in the editor.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Problem), nameof(HasProblem), nameof(HasAmount), nameof(Unit))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private SizeMark _selectedKind;

    /// <summary>The amount typed in the editor's box.</summary>
    [NotifyPropertyChangedFor(nameof(Problem), nameof(HasProblem))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    [ObservableProperty]
    private string _amount = "";
}

/// <summary>The tile in a size list that opens the editor for a new size.</summary>
public sealed class AddSizeTile
{
    /// <summary>
    /// The private constructor keeps Instance as the only add tile.
    /// </summary>
    private AddSizeTile()
    {
    }

    /// <summary>The tile's single instance.</summary>
    public static AddSizeTile Instance { get; } = new();
}

public sealed partial class SizeKindOption : ObservableObject
{
    public SizeKindOption(SizeMark kind) => Kind = kind;

    public SizeMark Kind { get; }

    /// <summary>True when this is the kind the size being edited uses.</summary>
    [ObservableProperty] private bool _isSelected;
}
