using System.Globalization;

using Avalonia;
using Avalonia.Media;

using Belrirel.AvaloniaControls.Plots;

namespace Belrirel.AvaloniaControls;

/// <summary>A line plot with an optional filled area and a reference line.</summary>
public sealed class LinePlot : PlotControlBase
{
    /// <summary>The fill between the curve and <see cref="LinePlotModel.Baseline"/>, over the active stretches.</summary>
    public static readonly StyledProperty<IBrush?> AreaBrushProperty = AvaloniaProperty.Register<LinePlot, IBrush?>(nameof(AreaBrush));

    /// <summary>The fill used where the curve falls below <see cref="LinePlotModel.Baseline"/>. Falls back to <see cref="AreaBrushProperty"/> when unset.</summary>
    public static readonly StyledProperty<IBrush?> NegativeAreaBrushProperty =
        AvaloniaProperty.Register<LinePlot, IBrush?>(nameof(NegativeAreaBrush));

    /// <summary>The brush of the drawn reference line.</summary>
    public static readonly StyledProperty<IBrush?> ReferenceBrushProperty = AvaloniaProperty.Register<LinePlot, IBrush?>(nameof(ReferenceBrush));

    static LinePlot()
    {
        AffectsRender<LinePlot>(AreaBrushProperty, NegativeAreaBrushProperty, ReferenceBrushProperty);
    }

    /// <summary>The fill between the curve and the baseline, over the active stretches.</summary>
    public IBrush? AreaBrush
    {
        get => GetValue(AreaBrushProperty);
        set => SetValue(AreaBrushProperty, value);
    }

    /// <summary>The fill used where the curve falls below the baseline. Falls back to <see cref="AreaBrush"/> when unset.</summary>
    public IBrush? NegativeAreaBrush
    {
        get => GetValue(NegativeAreaBrushProperty);
        set => SetValue(NegativeAreaBrushProperty, value);
    }

    /// <summary>The brush of the drawn reference line.</summary>
    public IBrush? ReferenceBrush
    {
        get => GetValue(ReferenceBrushProperty);
        set => SetValue(ReferenceBrushProperty, value);
    }

    /// <summary>Projects the point for <paramref name="index"/> into the plot area.</summary>
    /// <returns>The index over the x-axis, the value over the y-axis; or a NaN point for an unobserved value.</returns>
    protected override Point Project(int index, Rect plot)
    {
        if (Model is not LinePlotModel line || index < 0 || index >= line.Values.Count)
            return new Point(double.NaN, double.NaN);

        double? value = line.Values[index];

        return value is { } observed && double.IsFinite(observed)
            ? new Point(X(line, plot, index), Y(line, plot, observed))
            : new Point(double.NaN, double.NaN);
    }

    /// <inheritdoc />
    protected override int Pick(PlotModel plotModel, Point position)
    {
        if (plotModel is not LinePlotModel line || line.Values.Count == 0)
            return -1;

        Rect plot = PlotArea();

        // Positions within PickRadius beyond either edge still pick, clamped to the first or last
        // index.
        if ((position.X < plot.Left - PickRadius) || (position.X > plot.Right + PickRadius))
            return -1;

        // With a single value, last stays 1, and clamping maps every pick to index 0.
        int last = Math.Max(1, line.Values.Count - 1);

        // With 11 values, last is 10, and a fraction of 0.34 rounds 3.4 to index 3. A zero-width
        // plot picks index 0.
        return Math.Clamp((int)Math.Round((plot.Width > 0 ? ToFraction(position, plot).X : 0) * last), 0, line.Values.Count - 1);
    }

    // A line's extent is one X, so a selection spans the full height of the plot.
    /// <inheritdoc />
    protected override Rect SelectionRegion(Rect drag, Rect plot) => new(drag.Left, plot.Top, drag.Width, plot.Height);

    /// <inheritdoc />
    protected override void RenderAxes(DrawingContext context, PlotModel plotModel, Rect plot)
    {
        if (plotModel is not LinePlotModel line) return;

        PlotBounds bounds = line.Bounds;
        PlotViewport viewport = Viewport;
        Pen? gridPen = GridBrush is { } grid ? new Pen(grid) : null;
        Pen? axisPen = AxisBrush is { } axis ? new Pen(axis) : null;

        // Here an empty or single-value series gives last 0, so every tick collapses to 1.
        int last = Math.Max(0, line.Values.Count - 1);

        // Ticks count from 1 while indices count from 0, so the next line subtracts one. A finest
        // step of 1 keeps every tick on a whole index.
        foreach (double index in PlotScale.Ticks(1 + (viewport.X * last), 1 + ((viewport.X + viewport.Width) * last), 5, 1d))
        {
            double x = X(line, plot, (int)Math.Round(index) - 1);

            if (gridPen is not null) context.DrawLine(gridPen, new Point(x, plot.Top), new Point(x, plot.Bottom));

            FormattedText label = CreateText(index.ToString("N0", CultureInfo.InvariantCulture));

            context.DrawText(label, new Point(x - (label.Width / 2), plot.Bottom + 4d + 2d));
        }

        // Only the vertical slice the viewport shows gets ticks, for example MinY 0, RangeY 100, Y
        // 0.2 and Height 0.5 give 20 to 70.
        foreach (double value in PlotScale.Ticks(bounds.MinY + (bounds.RangeY * viewport.Y), bounds.MinY + (bounds.RangeY * (viewport.Y + viewport.Height)), 5, FinestTickStep))
        {
            double y = Y(line, plot, value);

            if (gridPen is not null) context.DrawLine(gridPen, new Point(plot.Left, y), new Point(plot.Right, y));

            FormattedText text = CreateText(Format(value, line.ValueFormat));

            context.DrawText(text, new Point(plot.Left - 4d - 4d - text.Width, y - (text.Height / 2)));
        }

        if (axisPen is not null)
        {
            context.DrawLine(axisPen, new Point(plot.Left, plot.Top), new Point(plot.Left, plot.Bottom));
            context.DrawLine(axisPen, new Point(plot.Left, plot.Bottom), new Point(plot.Right, plot.Bottom));
        }

        PlotLabels.Draw(context, this, line.XLabel, line.YLabel, plot, Bounds.Height);
    }

    /// <inheritdoc />
    protected override void RenderSeries(DrawingContext context, PlotModel plotModel, Rect plot)
    {
        if (plotModel is not LinePlotModel line) return;

        // The baseline goes first so every series layer covers it. An empty series still shows the
        // baseline and the reference.
        DrawBaseline(context, line, plot);

        if (line.Values.Count == 0)
        {
            DrawReference(context, line, plot);
            return;
        }

        DrawArea(context, line, plot);
        DrawReference(context, line, plot);
        DrawCurve(context, line, plot);
        DrawSelectionSpan(context, line, plot);
        DrawMarkers(context, line, plot);
        // Focus and crosshair come last so they sit above every other layer.
        DrawFocus(context, line, plot);
        DrawCrosshair(context, line, plot);
    }

    // The baseline, drawn as a rule across the panel.
    private void DrawBaseline(DrawingContext context, LinePlotModel model, Rect plot)
    {
        if (model.Baseline is not { } baseline || AxisBrush is not { } brush)
            return;

        double y = Y(model, plot, baseline);

        context.DrawLine(new Pen(brush), new Point(plot.Left, y), new Point(plot.Right, y));
    }

    // Each segment falls into one of two geometries by its endpoints' average, so the two never overlap and the
    // translucent fills do not stack where they share an edge.
    private void DrawArea(DrawingContext context, LinePlotModel model, Rect plot)
    {
        IBrush? positive = AreaBrush;
        IBrush? negative = NegativeAreaBrush ?? AreaBrush;

        if (positive is null && negative is null)
            return;

        // Two filled bands, each closed against the baseline or, without one, the observed floor.
        double baseline = Y(model, plot, model.Baseline ?? model.Bounds.MinY);
        Rect clip = ContentClip(plot);
        var above = new StreamGeometry();
        var below = new StreamGeometry();

        using (StreamGeometryContext above_fill = above.Open())
        using (StreamGeometryContext below_fill = below.Open())
        {
            for (int index = 0; index < model.Values.Count - 1; index++)
            {
                Point start = Project(index, plot);
                Point end = Project(index + 1, plot);

                // Segments with an unobserved end, or lying wholly left or right of the clip, are
                // not filled.
                if (double.IsNaN(start.X) || double.IsNaN(end.X) || end.X < clip.Left || start.X > clip.Right)
                    continue;

                // A segment is filled when at least one of its ends is active.
                if (!model.IsActive(index) && !model.IsActive(index + 1))
                    continue;

                // Pixel Y grows downward, so a smaller average means higher values. With ends at
                // 40 and 60 and the baseline at 55, the average is 50, so the segment goes to the
                // above band. A segment that crosses the baseline is filled whole by one brush.
                StreamGeometryContext fill = (start.Y + end.Y) / 2 <= baseline ? above_fill : below_fill;

                fill.BeginFigure(new Point(start.X, baseline), isFilled: true);
                fill.LineTo(start);
                fill.LineTo(end);
                fill.LineTo(new Point(end.X, baseline));
                fill.EndFigure(isClosed: true);
            }
        }

        if (positive is not null) context.DrawGeometry(positive, null, above);
        if (negative is not null) context.DrawGeometry(negative, null, below);
    }

    // The reference series is spread over the full width by its own length.
    private void DrawReference(DrawingContext context, LinePlotModel model, Rect plot)
    {
        if (model.ReferenceValues is not { Count: > 0 } values || ReferenceBrush is not { } brush)
            return;

        // With one value, last is 1 and the single point sits at the left edge.
        int last = Math.Max(1, values.Count - 1);
        var geometry = new StreamGeometry();

        using (StreamGeometryContext figure = geometry.Open())
        {
            bool started = false;

            for (int index = 0; index < values.Count; index++)
            {
                // A null or non-finite value ends the open figure, so the line never bridges the
                // gap.
                if (values[index] is not { } value || !double.IsFinite(value))
                {
                    if (started) figure.EndFigure(isClosed: false);

                    started = false;

                    continue;
                }

                var point = new Point(ToPixelX((double)index / last, plot), Y(model, plot, value));

                if (started)
                {
                    figure.LineTo(point);
                }
                else
                {
                    figure.BeginFigure(point, isFilled: false);

                    started = true;
                }
            }

            if (started) figure.EndFigure(isClosed: false);
        }

        context.DrawGeometry(null, new Pen(brush, 1.5d) { LineJoin = PenLineJoin.Round }, geometry);
    }

    // A segment uses the active pen when both its ends are active, and the inactive pen otherwise.
    private void DrawCurve(DrawingContext context, LinePlotModel model, Rect plot)
    {
        IBrush? active = PointBrush;

        // Without PointBrush nothing is drawn, not even isolated points.
        if (active is null)
            return;

        var activePen = new Pen(active, 1.5d);
        var inactivePen = new Pen(InactivePointBrush ?? active, 1.5d);

        Point? previous = null;

        for (int index = 0; index < model.Values.Count; index++)
        {
            Point point = Project(index, plot);

            // An unobserved point breaks the stroke; the next observation starts a new run.
            if (double.IsNaN(point.X))
            {
                previous = null;

                continue;
            }

            if (previous is { } start)
                context.DrawLine(model.IsActive(index - 1) && model.IsActive(index) ? activePen : inactivePen, start, point);
            else if (index + 1 >= model.Values.Count || double.IsNaN(Project(index + 1, plot).X))
                DrawPoint(context, point, model.IsSelected(index), null, 1.0d, model.IsActive(index));

            previous = point;
        }
    }

    // The selected span is the run of segments whose two ends are both selected.
    private void DrawSelectionSpan(DrawingContext context, LinePlotModel model, Rect plot)
    {
        if (!model.HasSelection || SelectedPointBrush is not { } brush)
            return;

        var activePen = new Pen(brush, 2d);
        var inactivePen = new Pen(InactivePointBrush ?? brush, 2d);
        Point? previous = null;
        bool previousSelected = false;

        for (int index = 0; index < model.Values.Count; index++)
        {
            Point point = Project(index, plot);
            bool selected = model.IsSelected(index);

            // A segment is drawn when both its ends are selected; its pen follows the curve's active-pair rule.
            if (!double.IsNaN(point.X) && previous is { } start && selected && previousSelected)
                context.DrawLine(model.IsActive(index - 1) && model.IsActive(index) ? activePen : inactivePen, start, point);

            // An unobserved point resets the run, so a span never bridges a gap. Its selection
            // still counts for the next point.
            previous = double.IsNaN(point.X) ? null : point;

            previousSelected = selected;
        }
    }

    // Markers are drawn only when some points are inactive, for each active or selected point near the content.
    private void DrawMarkers(DrawingContext context, LinePlotModel model, Rect plot)
    {
        // When every point is active the markers are skipped, leaving only the line.
        if (model.InactiveCount == 0)
            return;

        // The margin keeps points whose marker only partly overlaps the content.
        Rect content = ContentClip(plot).Inflate(PointRadius + 4);

        for (int index = 0; index < model.Values.Count; index++)
        {
            bool active = model.IsActive(index);
            bool selected = model.IsSelected(index);

            if (!active && !selected)
                continue;

            Point point = Project(index, plot);

            if (!double.IsNaN(point.X) && content.Contains(point))
                DrawPoint(context, point, selected, null, 1.0d, active);
        }
    }

    private void DrawFocus(DrawingContext context, LinePlotModel model, Rect plot)
    {
        if (model.FocusedIndex < 0)
            return;

        Point point = Project(model.FocusedIndex, plot);

        if (double.IsNaN(point.X))
            return;

        bool active = model.IsActive(model.FocusedIndex);

        DrawPoint(context, point, active, null, 1.0d, active);
        DrawFocusRing(context, point);
    }

    private void DrawCrosshair(DrawingContext context, LinePlotModel model, Rect plot)
    {
        if (model.HoveredIndex < 0 || AxisBrush is not { } brush)
            return;

        Point point = Project(model.HoveredIndex, plot);

        if (double.IsNaN(point.X))
            return;

        context.DrawLine(new Pen(brush, 1.0d, new DashStyle(new double[] { 3d, 3d }, 0d)), new Point(point.X, plot.Top), new Point(point.X, plot.Bottom));
        DrawHoverRing(context, point);
    }

    private double X(LinePlotModel model, Rect plot, int index)
    {
        // The first index sits at the left edge and the last at the right.
        int last = Math.Max(1, model.Values.Count - 1);

        // With 5 values, index 2 gives 2 / 4 = 0.5, the middle of the width.
        return ToPixelX((double)index / last, plot);
    }

    private double Y(LinePlotModel model, Rect plot, double value)
    {
        PlotBounds bounds = model.Bounds;
        // Flat data with zero range places every value at mid-height.
        double fraction = bounds.RangeY > 0 ? (value - bounds.MinY) / bounds.RangeY : 0.5d;

        return ToPixelY(fraction, plot);
    }
}
