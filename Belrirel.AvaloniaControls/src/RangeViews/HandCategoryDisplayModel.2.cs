/*
 * Init-only display data for one hand category: its name, sort priority, combo count and share of
 * the range. It also holds parallel per-strategy lists of frequencies, colors and brushes, plus a
 * matrix text brush that defaults to white.
 */
using System.Collections.Generic;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls.RangeViews;

public class HandCategoryDisplayModel
{
    public string HandCategoryName { get; init; } = "";
    public int OrderPriority { get; init; }
    public float CombosCount { get; init; }
    public float PercentOfRange { get; init; }
    public IList<float> StrategyFrequencies { get; init; } = new List<float>();
    public IList<Color> StrategyColors { get; init; } = new List<Color>();
    public IList<IBrush> StrategyBrushes { get; init; } = new List<IBrush>();
    public IBrush MatrixTextBrush { get; init; } = Brushes.White;
}
