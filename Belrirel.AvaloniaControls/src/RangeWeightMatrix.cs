using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia.Data;
using Avalonia.Input;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The 13×13 hand grid of a range: one weight (0–1) per hand in <see cref="PokerHelper.ComboGroupOrder"/>
/// order, pairs on the diagonal, suited hands above it and offsuit below. Each cell fills from the
/// bottom by its weight. Where hit-testing is on, pressing and dragging paints cells with BrushWeight
/// (or clears them, when the first cell already holds that weight) and writes a new Weights list.
/// </summary>
public class RangeWeightMatrix : Control
{
    private const int Size13 = 13;

    public static readonly StyledProperty<IReadOnlyList<double>?> WeightsProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, IReadOnlyList<double>?>(nameof(Weights), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<double> BrushWeightProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, double>(nameof(BrushWeight), 1);

    public static readonly StyledProperty<IBrush?> CellBrushProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, IBrush?>(nameof(CellBrush), Brushes.Gray);

    public static readonly StyledProperty<IBrush?> PairCellBrushProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, IBrush?>(nameof(PairCellBrush));

    public static readonly StyledProperty<IBrush?> FillBrushProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, IBrush?>(nameof(FillBrush), Brushes.Gold);

    public static readonly StyledProperty<double> CellGapProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, double>(nameof(CellGap), 2);

    public static readonly StyledProperty<double> CellRadiusProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, double>(nameof(CellRadius), 2);

    public static readonly StyledProperty<bool> ShowLabelsProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, bool>(nameof(ShowLabels), true);

    public static readonly StyledProperty<double> MaxAspectRatioProperty =
        AvaloniaProperty.Register<RangeWeightMatrix, double>(nameof(MaxAspectRatio), 1);

    private double? _paintWeight;

    static RangeWeightMatrix()
    {
        AffectsRender<RangeWeightMatrix>(WeightsProperty, CellBrushProperty, PairCellBrushProperty, FillBrushProperty,
            CellGapProperty, CellRadiusProperty, ShowLabelsProperty);
        AffectsMeasure<RangeWeightMatrix>(MaxAspectRatioProperty);
    }

    public IReadOnlyList<double>? Weights { get => GetValue(WeightsProperty); set => SetValue(WeightsProperty, value); }
    public double BrushWeight { get => GetValue(BrushWeightProperty); set => SetValue(BrushWeightProperty, value); }
    public IBrush? CellBrush { get => GetValue(CellBrushProperty); set => SetValue(CellBrushProperty, value); }
    /// <summary>Background of the diagonal (pair) cells; CellBrush when unset.</summary>
    public IBrush? PairCellBrush { get => GetValue(PairCellBrushProperty); set => SetValue(PairCellBrushProperty, value); }
    public IBrush? FillBrush { get => GetValue(FillBrushProperty); set => SetValue(FillBrushProperty, value); }
    public double CellGap { get => GetValue(CellGapProperty); set => SetValue(CellGapProperty, value); }
    public double CellRadius { get => GetValue(CellRadiusProperty); set => SetValue(CellRadiusProperty, value); }
    public bool ShowLabels { get => GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
    /// <summary>The widest the grid may be relative to its height; 1 keeps it square.</summary>
    public double MaxAspectRatio { get => GetValue(MaxAspectRatioProperty); set => SetValue(MaxAspectRatioProperty, value); }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Unbounded on one side, the grid takes the other side's length; unbounded on both, 13 px cells.
        var height = double.IsInfinity(availableSize.Height)
            ? (double.IsInfinity(availableSize.Width) ? Size13 * 13 : availableSize.Width)
            : availableSize.Height;
        var width = double.IsInfinity(availableSize.Width) ? height : availableSize.Width;
        width = Math.Min(width, height * MaxAspectRatio);
        height = Math.Min(height, width);
        return new Size(width, height);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        var cellWidth = Bounds.Width / Size13;
        var cellHeight = Bounds.Height / Size13;
        var hands = PokerHelper.ComboGroupOrder;
        for (var i = 0; i < hands.Count; i++)
        {
            int row = i / Size13, column = i % Size13;
            var cell = new Rect(column * cellWidth, row * cellHeight, cellWidth, cellHeight).Deflate(CellGap / 2);
            var background = row == column ? PairCellBrush ?? CellBrush : CellBrush;
            context.DrawRectangle(background, null, cell, CellRadius, CellRadius);

            var weight = Weights != null && i < Weights.Count ? Math.Clamp(Weights[i], 0, 1) : 0;
            if (weight > 0)
            {
                var filled = new Rect(cell.X, cell.Bottom - cell.Height * weight, cell.Width, cell.Height * weight);
                context.DrawRectangle(FillBrush, null, filled, CellRadius, CellRadius);
            }

            if (ShowLabels)
            {
                var text = new FormattedText(hands[i], CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    Typeface.Default, Math.Max(6, cell.Height * 0.35), Brushes.White);
                context.DrawText(text, new Point(cell.X + (cell.Width - text.Width) / 2, cell.Y + (cell.Height - text.Height) / 2));
            }
        }
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        var index = CellAt(e.GetPosition(this));
        if (index < 0) return;
        // The first cell decides the stroke: one already at the brush weight starts an erase.
        _paintWeight = Weights != null && index < Weights.Count && Weights[index] == BrushWeight ? 0 : BrushWeight;
        e.Pointer.Capture(this);
        Paint(index);
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        if (_paintWeight != null) Paint(CellAt(e.GetPosition(this)));
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        _paintWeight = null;
        e.Pointer.Capture(null);
    }

    private int CellAt(Point point)
    {
        if (point.X < 0 || point.Y < 0 || point.X >= Bounds.Width || point.Y >= Bounds.Height) return -1;
        return (int)(point.Y / (Bounds.Height / Size13)) * Size13 + (int)(point.X / (Bounds.Width / Size13));
    }

    private void Paint(int index)
    {
        if (index < 0 || _paintWeight is not double weight) return;
        var weights = Weights?.ToArray() ?? new double[Size13 * Size13];
        if (index >= weights.Length || weights[index] == weight) return;
        weights[index] = weight;
        // A new list each time, so bindings see a changed value.
        SetCurrentValue(WeightsProperty, weights);
    }
}
