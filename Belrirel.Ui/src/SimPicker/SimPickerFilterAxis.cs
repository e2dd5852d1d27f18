using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belrirel.Ui.Features.SimPicker;

/// <summary>
/// One axis of the picker's filter strip: owns its header, its available options (an "Any"
/// sentinel always first, then one <see cref="SelectionOption{T}"/> per value
/// <see cref="SetValues"/> is given), and its current selection.
/// </summary>
public sealed class SimPickerFilterAxis<T> : ObservableObject, ISimPickerFilterAxis
{
    /// <summary>
    /// Options are cached per value and never evicted. A value that returns reuses its original
    /// instance and its first display text, so unchanged positions raise no notifications.
    /// </summary>
    private readonly Dictionary<T, SelectionOption<T>> _optionCache = [];
    private readonly SelectionOption<T> _anyOption;
    private readonly Func<string, string> _formatCrumb;
    private SelectionOption<T> _selected;
    private bool _isSyncing;
    private bool _isReassertPending;
    private bool _isReasserting;

    public ObservableCollection<SelectionOption<T>> Options { get; } = [];

    public SimPickerFilterAxis(string header, Func<string, string>? formatCrumb = null)
    {
        Header = header;
        // Default formatter: crumb text equals the option's own display text.
        _formatCrumb = formatCrumb ?? (text => text);
        // "Any" starts selected, so exactly one option is selected from construction on.
        _anyOption = new SelectionOption<T>(SelectionOptionKind.Any, null) { IsSelected = true };
        _selected = _anyOption;
        Options.Add(_anyOption);
    }

    public string Header { get; }

    /// <summary>
    /// Raised when the selection changes outside a programmatic sync, never when
    /// <see cref="SetQuietly"/>/<see cref="Reset"/>/<see cref="Select"/>/<see cref="SetValues"/>
    /// moves the selection.
    /// </summary>
    public event Action? SelectionChanged;

    /// <summary>
    /// The single selected option (always exactly one; "Any" when nothing is filtering).
    /// </summary>
    public SelectionOption<T> Current => _selected;

    /// <summary>
    /// Whether a real (non-default) value is currently selected.
    /// </summary>
    public bool IsFiltering => !_selected.IsAny;

    /// <summary>
    /// This axis's crumb text (the formatted display text of the selection), or null while
    /// nothing real is selected.
    /// </summary>
    public string? CrumbText => IsFiltering ? _formatCrumb(_selected.DisplayText) : null;

    /// <summary>
    /// Whether the axis holds more than one real value besides the "Any" sentinel.
    /// </summary>
    public bool HasChoices => Options.Count > 2;

    System.Collections.IEnumerable ISimPickerFilterAxis.Options => Options;

    public object? Selected
    {
        // Reads null during a reassert so bound controls pick the real selection up again.
        get => _isReasserting ? null : _selected;
        set
        {
            // While options are being swapped, a bound control may write null. The selection is
            // kept, and the real value is pushed back once the sync ends.
            if (value is null && _isSyncing)
            {
                _isReassertPending = true;
                return;
            }

            // A null or foreign object written outside a sync resolves to "Any".
            var option = value as SelectionOption<T> ?? _anyOption;
            if (ReferenceEquals(_selected, option))
            {
                // A null write that resolves to the current selection pushes it back to the control.
                if (value is null) ReassertSelection();
                return;
            }

            // The old option is cleared before the new one is set, so only one option is ever
            // marked selected.
            _selected.IsSelected = false;
            option.IsSelected = true;
            _selected = option;

            OnPropertyChanged(nameof(Selected));
            OnPropertyChanged(nameof(IsFiltering));
            OnPropertyChanged(nameof(CrumbText));

            // Programmatic changes stay silent.
            if (!_isSyncing)
                SelectionChanged?.Invoke();
        }
    }

    /// <summary>
    /// Replaces the displayed options with the given values (display text from
    /// <paramref name="displayText"/> when given) and falls back to "Any" when the current
    /// selection is no longer among them.
    /// </summary>
    public void SetValues(IEnumerable<T> values, Func<T, string>? displayText = null)
    {
        // "Any" is always at index 0, so the sync never removes or moves it.
        var desired = new List<SelectionOption<T>> { _anyOption };
        foreach (var value in values)
        {
            if (!_optionCache.TryGetValue(value, out var option))
            {
                option = new SelectionOption<T>(value, displayText?.Invoke(value));
                _optionCache[value] = option;
            }
            desired.Add(option);
        }

        // The flag stays set through the fallback below, so neither the sync nor the reset to
        // "Any" raises SelectionChanged.
        _isSyncing = true;
        try
        {
            ObservableCollectionSync.Apply(Options, desired);

            // Reset when the currently-selected value is no longer among the new options.
            if (!Options.Contains(_selected))
            {
                // The move to "Any" already publishes Selected, so any pending reassert is
                // dropped.
                _isReassertPending = false;
                Selected = _anyOption;
            }
        }
        finally
        {
            _isSyncing = false;
        }

        // A control cleared its selection while the options were replaced: push the real one back.
        if (_isReassertPending)
        {
            _isReassertPending = false;
            ReassertSelection();
        }

        // This is raised on every call because the option count may have changed.
        OnPropertyChanged(nameof(HasChoices));
    }

    /// <summary>
    /// Re-publishes the current selection: raises the change once while the getter reads null,
    /// then once more with the real value, so bound controls re-read it.
    /// </summary>
    private void ReassertSelection()
    {
        // The order matters. The null read first, then the real one, presents bound controls with
        // an actual change, so they re-read the value.
        _isReasserting = true;
        OnPropertyChanged(nameof(Selected));
        _isReasserting = false;
        OnPropertyChanged(nameof(Selected));
    }

    /// <summary>
    /// Silently snaps the selection back to "Any" without raising <see cref="SelectionChanged"/>.
    /// </summary>
    public void Reset()
    {
        SetQuietly(_anyOption);
    }

    /// <summary>
    /// Silently selects the option matching the given value; leaves the selection unchanged when
    /// nothing matches.
    /// </summary>
    public void Select(T value)
    {
        var option = Options.FirstOrDefault(option => option.Equals(value));
        if (option is not null)
        {
            SetQuietly(option);
        }
    }

    /// <summary>
    /// The silent selection primitive shared by <see cref="Reset"/> and <see cref="Select"/>.
    /// </summary>
    private void SetQuietly(SelectionOption<T> option)
    {
        // The flag is cleared in finally, so a throwing handler cannot leave the axis permanently
        // silent.
        _isSyncing = true;
        try
        {
            Selected = option;
        }
        finally
        {
            _isSyncing = false;
        }
    }
}
