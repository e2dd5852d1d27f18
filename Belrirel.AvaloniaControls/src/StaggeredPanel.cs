namespace Belrirel.AvaloniaControls;

/// <summary>
/// Lays children out in <see cref="Columns"/> columns of <see cref="ColumnWidth"/>, each child
/// going to the currently shortest column (a masonry layout), so items of different heights
/// pack without gaps.
/// </summary>
public class StaggeredPanel : Panel
{
    public static readonly StyledProperty<int> ColumnsProperty =
        AvaloniaProperty.Register<StaggeredPanel, int>(nameof(Columns), 1);

    public static readonly StyledProperty<double> ColumnWidthProperty =
        AvaloniaProperty.Register<StaggeredPanel, double>(nameof(ColumnWidth), double.NaN);

    public static readonly StyledProperty<double> ColumnSpacingProperty =
        AvaloniaProperty.Register<StaggeredPanel, double>(nameof(ColumnSpacing));

    public static readonly StyledProperty<double> RowSpacingProperty =
        AvaloniaProperty.Register<StaggeredPanel, double>(nameof(RowSpacing));

    static StaggeredPanel()
    {
        AffectsMeasure<StaggeredPanel>(ColumnsProperty, ColumnWidthProperty, ColumnSpacingProperty, RowSpacingProperty);
    }

    public int Columns { get => GetValue(ColumnsProperty); set => SetValue(ColumnsProperty, value); }

    /// <summary>Width of every column; NaN shares the available width between the columns.</summary>
    public double ColumnWidth { get => GetValue(ColumnWidthProperty); set => SetValue(ColumnWidthProperty, value); }

    public double ColumnSpacing { get => GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

    public double RowSpacing { get => GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }

    protected override Size MeasureOverride(Size availableSize)
    {
        var columns = Math.Max(1, Columns);
        var width = GetColumnWidth(availableSize.Width, columns);
        var heights = Layout(width, columns, measure: true);
        return new Size(columns * width + (columns - 1) * ColumnSpacing, heights.Max());
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var columns = Math.Max(1, Columns);
        Layout(GetColumnWidth(finalSize.Width, columns), columns, measure: false);
        return finalSize;
    }

    private double GetColumnWidth(double available, int columns) =>
        !double.IsNaN(ColumnWidth) ? ColumnWidth
        : double.IsInfinity(available) ? Children.Select(c => { c.Measure(Size.Infinity); return c.DesiredSize.Width; }).DefaultIfEmpty(0).Max()
        : Math.Max(0, (available - (columns - 1) * ColumnSpacing) / columns);

    /// <summary>Places each visible child in the shortest column; returns the column heights.</summary>
    private double[] Layout(double columnWidth, int columns, bool measure)
    {
        var heights = new double[columns];
        foreach (var child in Children.Where(c => c.IsVisible))
        {
            if (measure)
            {
                child.Measure(new Size(columnWidth, double.PositiveInfinity));
            }

            var column = Array.IndexOf(heights, heights.Min());
            var top = heights[column] > 0 ? heights[column] + RowSpacing : 0;
            if (!measure)
            {
                child.Arrange(new Rect(column * (columnWidth + ColumnSpacing), top, columnWidth, child.DesiredSize.Height));
            }

            heights[column] = top + child.DesiredSize.Height;
        }

        return heights;
    }
}
