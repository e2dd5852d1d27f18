using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// Adapter turning the read-only <see cref="TurnHandClassRow"/> into the
/// <see cref="IHandClassRow"/> contract the hand-class matrix builds its stacked-bar cells from —
/// <see cref="StrategyFrequencies"/>/<see cref="StrategyBrushes"/> expose this row's
/// <see cref="TurnHeatmapSegment"/> split directly. <see cref="IsSelected"/> is UI-only state,
/// reported back through the selection callback whenever it changes.
/// </summary>
public sealed partial class TurnHandClassRowViewModel : ObservableObject, IHandClassRow
{
    private readonly Action<TurnHandClassRowViewModel> _selectionChanged;

    [ObservableProperty]
    private bool _isSelected;

    /// <param name="row">The already-built row whose segments this cell draws.</param>
    /// <param name="isSelected">Initial selection state; setting it does not raise the callback.</param>
    /// <param name="selectionChanged">Invoked with this row whenever <see cref="IsSelected"/> changes.</param>
    public TurnHandClassRowViewModel(
        TurnHandClassRow row,
        bool isSelected,
        Action<TurnHandClassRowViewModel> selectionChanged)
    {
        Row = row;
        // Writing the field, not the property, raises neither PropertyChanged nor the selection
        // callback during construction.
        _isSelected = isSelected;
        _selectionChanged = selectionChanged;
        // Snapshot the segments up front rather than re-reading Row.Segments on every binding
        // evaluation.
        TextBrush = TurnHeatmapFormat.MatrixTextBrush;
        // Both lists come from the same segment order, so index i of the frequencies matches index
        // i of the brushes.
        StrategyFrequencies = row.Segments.Select(segment => (float)segment.Weight).ToList();
        StrategyBrushes = row.Segments.Select(segment => segment.Brush).ToList();
    }

    /// <summary>
    /// Label, CombosCount and PercentOfRange read through Row on each access instead of being
    /// snapshotted.
    /// </summary>
    public TurnHandClassRow Row { get; }

    /// <inheritdoc />
    public string Label => Row.Label;

    /// <inheritdoc />
    public IBrush TextBrush { get; }

    /// <inheritdoc />
    public IList<float> StrategyFrequencies { get; }

    /// <inheritdoc />
    public IList<IBrush> StrategyBrushes { get; }

    /// <inheritdoc />
    public float CombosCount => (float)Row.Combos;

    /// <inheritdoc />
    public float PercentOfRange => (float)Row.PercentOfRange;

    /// <summary>
    /// The generated setter only reaches here when the value actually differs, so setting the same
    /// value again never invokes the callback.
    /// </summary>
    partial void OnIsSelectedChanged(bool value) => _selectionChanged(this);
}
