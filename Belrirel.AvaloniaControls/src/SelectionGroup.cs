/*
 * Keeps a shared list of options in which one option at a time ends up selected, and tells
 * listeners when the user picks one. SetOptions replaces the list and carries the previous
 * selection over to an equal new option. The group subscribes to each option's PropertyChanged:
 * selecting an option clears the others and raises SelectionRequested, and clearing the only
 * selected option is undone. The _isSyncing flag marks changes the group makes itself, so the
 * handler ignores them. SetSelection changes the selection without raising SelectionRequested.
 */
using System.Collections.ObjectModel;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Synchronizes mutually exclusive selection across multiple option-containing elements.
/// </summary>
public sealed class SelectionGroup<T>
{
    public ObservableCollection<SelectionOption<T>> Options { get; } = [];
    private bool _isSyncing;

    public event Action<SelectionOption<T>>? SelectionRequested;

    // It's important this is a non-backed property, as it always determined dynamically based upon the current options selection state
    public SelectionOption<T>? SelectedOption => Options.FirstOrDefault(option => option.IsSelected);

    public void SetOptions(IEnumerable<SelectionOption<T>> options)
    {
        // Reuses the sequence if it is already a list, otherwise materializes it once so it can be
        // counted and indexed.
        var optionList = options as IReadOnlyList<SelectionOption<T>> ?? options.ToList();

        // If the same instances arrive in the same order, nothing changes: the selection stays and
        // Options is not cleared.
        if (AreSameInstances(optionList))
            return;

        // Read before clearing, because SelectedOption is computed from Options.
        var previousSelection = SelectedOption;

        _isSyncing = true;

        try
        {
            // Unsubscribes first, so removed options no longer drive this group.
            foreach (var option in Options)
                option.PropertyChanged -= OnOptionPropertyChanged;

            Options.Clear();

            foreach (var option in optionList)
            {
                // Equality is by value for value options and by Kind otherwise, so a new option
                // wrapping 3 becomes selected when the old selection wrapped 3.
                option.IsSelected = previousSelection is not null && option.Equals(previousSelection);
                option.PropertyChanged += OnOptionPropertyChanged;
                Options.Add(option);
            }
        }
        finally
        {
            _isSyncing = false;
        }
    }

    public void SetOptions(IEnumerable<T> values, Func<T, string?>? displayText = null)
    {
        var valueList = values as IReadOnlyList<T> ?? values.ToList();

        if (AreSameValues(valueList))
            return;

        // New options are built only when the values differ, so equal values keep the existing
        // instances and their selection.
        SetOptions(valueList.Select(value => new SelectionOption<T>(value, displayText?.Invoke(value))));
    }

    public void SetSelection(object? value)
    {
        _isSyncing = true;

        try
        {
            foreach (var option in Options)
                option.IsSelected = value is not null && option.Equals(value);
        }
        finally
        {
            _isSyncing = false;
        }
    }

    private bool AreSameValues(IReadOnlyList<T> incoming)
    {
        if (incoming.Count != Options.Count)
            return false;

        for (var i = 0; i < incoming.Count; i++)
        {
            // Compares by position; a valueless option such as Any makes the lists differ.
            if (!Options[i].HasValue || !EqualityComparer<T>.Default.Equals(Options[i].Value!, incoming[i]))
                return false;
        }

        return true;
    }

    private bool AreSameInstances(IReadOnlyList<SelectionOption<T>> incoming)
    {
        if (incoming.Count != Options.Count)
            return false;

        for (var i = 0; i < incoming.Count; i++)
        {
            // Checks reference identity, not Equals, so equal but new instances still replace the
            // old ones.
            if (!ReferenceEquals(incoming[i], Options[i]))
                return false;
        }

        return true;
    }

    private void OnOptionPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Ignores other properties and any change made by the group itself.
        if (_isSyncing || e.PropertyName is not nameof(SelectionOption.IsSelected) || sender is not SelectionOption<T> selectedOption)
            return;

        if (selectedOption.IsSelected)
        {
            _isSyncing = true;

            try
            {
                // Each deselection raises PropertyChanged again; _isSyncing keeps those events
                // from re-entering this logic.
                foreach (var option in Options)
                {
                    if (!ReferenceEquals(option, selectedOption))
                        option.IsSelected = false;
                }
            }
            finally
            {
                _isSyncing = false;
            }

            // Raised after the flag is reset, so handlers can call SetSelection or SetOptions.
            SelectionRequested?.Invoke(selectedOption);
        }
        else if (Options.All(option => !option.IsSelected))
        {
            _isSyncing = true;

            try
            {
                // Clearing the last selected option is reverted, so the selection cannot be
                // emptied from the UI.
                selectedOption.IsSelected = true;
            }
            finally
            {
                _isSyncing = false;
            }
        }
    }
}
