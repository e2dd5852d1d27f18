/*
 * Holds one hand-category row for display: its combo count, share of the range, per-strategy
 * frequencies with matching colors and brushes, and a selectable flag. It serves as an
 * IHandClassRow by mapping Label and TextBrush onto its own name and text brush. An owner can pass
 * a SelectionChanged callback to learn which row was toggled.
 */
using System.Collections.Generic;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls.RangeViews;

public partial class HandCategoryDisplayModel : ObservableObject, IHandClassRow
{
    public int OrderPriority { get; init; }
    public float CombosCount { get; init; }
    public float PercentOfRange { get; init; }
    public IList<float> StrategyFrequencies { get; init; } = [];
    public IList<Color> StrategyColors { get; init; } = [];
    public IList<IBrush> StrategyBrushes { get; init; } = [];
    public IBrush MatrixTextBrush { get; init; } = Brushes.White;
    public string HandCategoryName { get; init; } = "";

    // IHandClassRow aliases.
    string IHandClassRow.Label => HandCategoryName;
    IBrush IHandClassRow.TextBrush => MatrixTextBrush;

    // Invokes SelectionChanged on every change. CommunityToolkit.Mvvm generates the OnIsSelectedChanged partial.
    [ObservableProperty]
    public partial bool IsSelected { get; set; }

    public System.Action<HandCategoryDisplayModel>? SelectionChanged { get; init; }

    /// <summary>
    /// The generated setter calls this only when the new value differs from the old one. When no
    /// callback was supplied, selection changes raise PropertyChanged and nothing else.
    /// </summary>
    partial void OnIsSelectedChanged(bool value) => SelectionChanged?.Invoke(this);
}
