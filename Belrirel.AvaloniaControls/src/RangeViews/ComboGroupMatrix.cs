using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia.Controls.Documents;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Ui.Shared.RangeViews;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The 13×13 matrix of a node's hand groups (<see cref="PokerHelper.ComboGroupOrder"/>: pairs on
/// the diagonal, suited above it, offsuit below). Each cell shows its group's name over a bar
/// that rises by the group's range weight, read as <see cref="RangeDisplayHeight"/> says, split
/// left to right by the action frequencies in the strategy colours. Pointing at a cell makes its
/// group the active one; clicking locks it (clicking the locked group again unlocks it), and
/// leaving the matrix returns the active group to the locked one.
/// </summary>
public class ComboGroupMatrix : Control
{
    private const int Size13 = 13;
    private const double MinCellSize = 28;
    private const double CellGap = 1;
    private const double CellRadius = 2;

    private static readonly IBrush CellBrush = new ImmutableSolidColorBrush(Color.Parse("#D9D9D9"));
    private static readonly IBrush RangeBrush = new ImmutableSolidColorBrush(Color.Parse("#8A8A8A"));

    public static readonly StyledProperty<PlayerRangeDisplayModel?> RangeDisplayModelProperty =
        AvaloniaProperty.Register<ComboGroupMatrix, PlayerRangeDisplayModel?>(nameof(RangeDisplayModel));

    public static readonly StyledProperty<string?> ActiveComboGroupProperty =
        AvaloniaProperty.Register<ComboGroupMatrix, string?>(nameof(ActiveComboGroup), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<string?> LockedComboGroupProperty =
        AvaloniaProperty.Register<ComboGroupMatrix, string?>(nameof(LockedComboGroup), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<RangeDisplayHeight> RangeDisplayHeightProperty =
        AvaloniaProperty.Register<ComboGroupMatrix, RangeDisplayHeight>(nameof(RangeDisplayHeight), RangeDisplayHeight.FullHeight);

    public static readonly StyledProperty<IBrush?> ForegroundProperty =
        TextElement.ForegroundProperty.AddOwner<ComboGroupMatrix>();

    static ComboGroupMatrix()
    {
        AffectsRender<ComboGroupMatrix>(RangeDisplayModelProperty, ActiveComboGroupProperty, LockedComboGroupProperty,
            RangeDisplayHeightProperty, ForegroundProperty);
    }

    public PlayerRangeDisplayModel? RangeDisplayModel { get => GetValue(RangeDisplayModelProperty); set => SetValue(RangeDisplayModelProperty, value); }
    /// <summary>The group pointed at, or the locked one while the pointer is elsewhere.</summary>
    public string? ActiveComboGroup { get => GetValue(ActiveComboGroupProperty); set => SetValue(ActiveComboGroupProperty, value); }
    public string? LockedComboGroup { get => GetValue(LockedComboGroupProperty); set => SetValue(LockedComboGroupProperty, value); }
    public RangeDisplayHeight RangeDisplayHeight { get => GetValue(RangeDisplayHeightProperty); set => SetValue(RangeDisplayHeightProperty, value); }
    /// <summary>Outlines the active and locked cells.</summary>
    public IBrush? Foreground { get => GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }

    // A square as large as the space allows, at least 13 minimum cells wide.
    protected override Size MeasureOverride(Size availableSize)
    {
        var size = MatrixMeasure.Constrain(availableSize, new Size(Size13 * MinCellSize, Size13 * MinCellSize));
        var side = Math.Min(size.Width, size.Height);
        return new Size(side, side);
    }

    // The square the cells fill, centred across the control's width.
    private Rect Grid
    {
        get
        {
            var side = Math.Min(Bounds.Width, Bounds.Height);
            return new Rect((Bounds.Width - side) / 2, 0, side, side);
        }
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        // A transparent fill makes the gaps between cells hit-testable too.
        context.FillRectangle(Brushes.Transparent, new Rect(Bounds.Size));
        var model = RangeDisplayModel;
        if (model is null) return;

        var weights = RangeDisplayHeight == RangeDisplayHeight.Normalized
            ? model.GetNormalizedComboGroupRangeWeights()
            : model.ComboGroupRangeWeights;
        var grid = Grid;
        var cellSize = grid.Width / Size13;
        var hands = PokerHelper.ComboGroupOrder;
        for (var i = 0; i < hands.Count; i++)
        {
            var cell = new Rect(grid.X + i % Size13 * cellSize, grid.Y + i / Size13 * cellSize, cellSize, cellSize);
            var group = hands[i];
            DrawCell(context, cell, group, BarHeight(RangeDisplayHeight, weights.GetValueOrDefault(group)),
                model.Strategy?.Select(action => action.ComboGroupFrequencies.GetValueOrDefault(group)).ToList(),
                model.StrategyBrushes, model.MatrixTextBrush);
        }

        // The locked cell is outlined more strongly than the one merely pointed at.
        DrawOutline(context, grid, cellSize, ActiveComboGroup, 1);
        DrawOutline(context, grid, cellSize, LockedComboGroup, 2);
    }

    private void DrawOutline(DrawingContext context, Rect grid, double cellSize, string? group, double thickness)
    {
        var index = group is null ? -1 : PokerHelper.ComboGroupOrder.IndexOf(group);
        if (index < 0) return;
        var cell = new Rect(grid.X + index % Size13 * cellSize, grid.Y + index / Size13 * cellSize, cellSize, cellSize);
        context.DrawRectangle(null, new Pen(Foreground ?? Brushes.White, thickness), cell.Deflate(thickness / 2), CellRadius, CellRadius);
    }

    /// <summary>
    /// The share of a cell's height its bar takes: the weight itself (Actual, and Normalized, whose
    /// weights come already scaled to the largest), or the whole cell for any weight in the range.
    /// </summary>
    internal static double BarHeight(RangeDisplayHeight displayHeight, float weight) =>
        displayHeight == RangeDisplayHeight.FullHeight
            ? weight > 0 ? 1 : 0
            : Math.Clamp(weight, 0, 1);

    /// <summary>
    /// One cell: its background, a bar of the given height split left to right by the frequencies
    /// in their brushes (one plain bar without a strategy), and its label at the top.
    /// </summary>
    internal static void DrawCell(DrawingContext context, Rect cell, string label, double barHeight,
        IReadOnlyList<float>? frequencies, IReadOnlyList<IBrush>? brushes, IBrush textBrush)
    {
        cell = cell.Deflate(CellGap);
        context.DrawRectangle(CellBrush, null, cell, CellRadius, CellRadius);
        if (barHeight > 0)
        {
            var bar = new Rect(cell.X, cell.Bottom - cell.Height * barHeight, cell.Width, cell.Height * barHeight);
            if (frequencies is null || brushes is null)
            {
                context.FillRectangle(RangeBrush, bar);
            }
            else
            {
                var x = bar.X;
                for (var i = 0; i < frequencies.Count && i < brushes.Count; i++)
                {
                    var width = bar.Width * Math.Clamp(frequencies[i], 0, 1);
                    context.FillRectangle(brushes[i], new Rect(x, bar.Y, width, bar.Height));
                    x += width;
                }
            }
        }

        var text = new FormattedText(label, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
            Typeface.Default, Math.Max(7, cell.Height * 0.3), textBrush);
        context.DrawText(text, new Point(cell.X + (cell.Width - text.Width) / 2, cell.Y + 1));
    }

    private string? GroupAt(Point point)
    {
        var grid = Grid;
        if (!grid.Contains(point) || RangeDisplayModel is null) return null;
        var cellSize = grid.Width / Size13;
        var row = Math.Min(Size13 - 1, (int)((point.Y - grid.Y) / cellSize));
        var column = Math.Min(Size13 - 1, (int)((point.X - grid.X) / cellSize));
        return PokerHelper.ComboGroupOrder[row * Size13 + column];
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        if (GroupAt(e.GetPosition(this)) is { } group && group != ActiveComboGroup)
            SetCurrentValue(ActiveComboGroupProperty, group);
    }

    protected override void OnPointerExited(PointerEventArgs e)
    {
        base.OnPointerExited(e);
        SetCurrentValue(ActiveComboGroupProperty, LockedComboGroup);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (GroupAt(e.GetPosition(this)) is not { } group) return;
        SetCurrentValue(LockedComboGroupProperty, group == LockedComboGroup ? null : group);
        SetCurrentValue(ActiveComboGroupProperty, group);
        e.Handled = true;
    }
}
