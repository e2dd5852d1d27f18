using System;
using System.Linq;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Ui.Shared.RangeViews;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The combos of the active hand group (6 for a pair, 4 suited, 12 offsuit), each drawn as the
/// <see cref="ComboGroupMatrix"/> draws a group: its name over a bar of its range weight split by
/// its action frequencies. Nothing shows without an active group.
/// </summary>
public class ComboMatrix : Control
{
    private const double MinCellWidth = 48;
    private const double CellHeight = 36;

    public static readonly StyledProperty<PlayerRangeDisplayModel?> RangeDisplayProperty =
        AvaloniaProperty.Register<ComboMatrix, PlayerRangeDisplayModel?>(nameof(RangeDisplay));

    public static readonly StyledProperty<string?> ActiveComboGroupProperty =
        AvaloniaProperty.Register<ComboMatrix, string?>(nameof(ActiveComboGroup));

    public static readonly StyledProperty<RangeDisplayHeight> RangeDisplayHeightProperty =
        AvaloniaProperty.Register<ComboMatrix, RangeDisplayHeight>(nameof(RangeDisplayHeight), RangeDisplayHeight.FullHeight);

    static ComboMatrix()
    {
        AffectsRender<ComboMatrix>(RangeDisplayProperty, ActiveComboGroupProperty, RangeDisplayHeightProperty);
        AffectsMeasure<ComboMatrix>(ActiveComboGroupProperty);
    }

    public PlayerRangeDisplayModel? RangeDisplay { get => GetValue(RangeDisplayProperty); set => SetValue(RangeDisplayProperty, value); }
    public string? ActiveComboGroup { get => GetValue(ActiveComboGroupProperty); set => SetValue(ActiveComboGroupProperty, value); }
    public RangeDisplayHeight RangeDisplayHeight { get => GetValue(RangeDisplayHeightProperty); set => SetValue(RangeDisplayHeightProperty, value); }

    private string[] Combos => ActiveComboGroup is { } group ? PokerHelper.GetCombosFromComboGroup(group).ToArray() : [];

    // Pairs' six combos sit in two rows of three, the others in rows of four.
    private static int ColumnsFor(int count) => count == 6 ? 3 : 4;

    protected override Size MeasureOverride(Size availableSize)
    {
        var count = Combos.Length;
        var columns = ColumnsFor(count);
        var rows = (count + columns - 1) / columns;
        return MatrixMeasure.Constrain(availableSize, new Size(count == 0 ? 0 : columns * MinCellWidth, rows * CellHeight));
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        var combos = Combos;
        if (RangeDisplay is not { } model || combos.Length == 0) return;

        var weights = RangeDisplayHeight == RangeDisplayHeight.Normalized
            ? model.GetNormalizedComboRangeWeights()
            : model.ComboRangeWeights;
        var columns = ColumnsFor(combos.Length);
        var rows = (combos.Length + columns - 1) / columns;
        var cellWidth = Bounds.Width / columns;
        var cellHeight = Bounds.Height / rows;
        for (var i = 0; i < combos.Length; i++)
        {
            var combo = combos[i];
            var cell = new Rect(i % columns * cellWidth, i / columns * cellHeight, cellWidth, cellHeight);
            ComboGroupMatrix.DrawCell(context, cell, combo, ComboGroupMatrix.BarHeight(RangeDisplayHeight, weights.GetValueOrDefault(combo)),
                model.Strategy?.Select(action => action.ComboFrequencies.GetValueOrDefault(combo)).ToList(),
                model.StrategyBrushes, model.MatrixTextBrush);
        }
    }
}
