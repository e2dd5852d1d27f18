using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// A small fixed-range line + soft fill sparkline for a 0..1 series.
///
/// Built on a plain <see cref="Control"/> with a custom <see cref="Control.Render"/>.
/// </summary>
public sealed class AreaSparkline : Control
{
    /// <summary>
    /// The series to plot, in day order. A <c>null</c> entry is a day with no hands and breaks
    /// the line into separate runs.
    /// </summary>
    public static readonly StyledProperty<IReadOnlyList<double?>?> ValuesProperty =
        AvaloniaProperty.Register<AreaSparkline, IReadOnlyList<double?>?>(nameof(Values));

    public static readonly StyledProperty<IBrush?> StrokeProperty =
        AvaloniaProperty.Register<AreaSparkline, IBrush?>(nameof(Stroke));

    public static readonly StyledProperty<IBrush?> FillProperty =
        AvaloniaProperty.Register<AreaSparkline, IBrush?>(nameof(Fill));

    public static readonly StyledProperty<double> StrokeThicknessProperty =
        AvaloniaProperty.Register<AreaSparkline, double>(nameof(StrokeThickness), 2d);

    static AreaSparkline()
    {
        // Any of these properties getting a new value invalidates the visual. Mutating the same
        // list in place does not.
        AffectsRender<AreaSparkline>(ValuesProperty, StrokeProperty, FillProperty, StrokeThicknessProperty);
    }

    public IReadOnlyList<double?>? Values
    {
        get => GetValue(ValuesProperty);
        set => SetValue(ValuesProperty, value);
    }

    public IBrush? Stroke
    {
        get => GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    /// <summary>Soft under-curve fill. Left unset, only the line is drawn.</summary>
    public IBrush? Fill
    {
        get => GetValue(FillProperty);
        set => SetValue(FillProperty, value);
    }

    public double StrokeThickness
    {
        get => GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);

        var values = Values;

        if (values is null || values.Count == 0)
        {
            return;
        }

        var bounds = Bounds;
        var width = bounds.Width;
        var height = bounds.Height;

        if (width <= 0 || height <= 0)
        {
            return;
        }

        var halfStroke = StrokeThickness / 2d;

        // Keep the curve clear of the top and bottom edges so its extremes aren't clipped off.
        var top = halfStroke;
        var usable = height - StrokeThickness;

        // When the stroke is at least as thick as the control is tall, the inset is dropped and
        // the full height is used.
        if (usable <= 0)
        {
            top = 0;
            usable = height;
        }

        var lastIndex = values.Count - 1;

        // A single value sits at the horizontal centre. Otherwise the points span the full width:
        // 5 values on width 200 put index 2 at x = 100.
        double XAt(int index) => lastIndex == 0 ? width / 2d : width * index / lastIndex;

        // Fixed 0..1 scale.
        double YAt(double value) => top + (1d - Clamp01(value)) * usable;

        // The gap days split the series into runs. Each run is drawn as its own connected shape,
        // so a stretch you didn't play shows as a break rather than a drop to zero.
        var run = new List<Point>();

        // Runs one step past the end. The extra step reads as null, which flushes the final run.
        for (var index = 0; index <= values.Count; index++)
        {
            var value = index < values.Count ? values[index] : null;

            if (value is double v)
            {
                run.Add(new Point(XAt(index), YAt(v)));
                continue;
            }

            // Consecutive nulls produce empty runs, which DrawRun ignores.
            DrawRun(context, run, height);
            run.Clear();
        }
    }

    private void DrawRun(DrawingContext context, List<Point> run, double height)
    {
        if (run.Count == 0)
        {
            return;
        }

        // Fill is closed down to the baseline; the stroke is just the curve.
        if (Fill is { } fill)
        {
            var geometry = new StreamGeometry();

            using (var fillCtx = geometry.Open())
            {
                // The figure starts at the bottom edge under the first point and closes at the
                // bottom under the last, so the fill reaches the baseline.
                fillCtx.BeginFigure(new Point(run[0].X, height), isFilled: true);

                foreach (var point in run)
                {
                    fillCtx.LineTo(point);
                }

                fillCtx.LineTo(new Point(run[run.Count - 1].X, height));
                fillCtx.EndFigure(isClosed: true);
            }

            context.DrawGeometry(fill, pen: null, geometry);
        }

        if (Stroke is not { } stroke)
        {
            return;
        }

        // With thickness 2 the radius is max(3, 3) = 3. With thickness 4 it is 6.
        if (run.Count == 1)
        {
            // A lone day in a stretch you didn't play can't be a line, so it becomes a dot.
            // Clamped so it never collapses to nothing when the strip is thin.
            var radius = System.Math.Max(StrokeThickness * 1.5d, 3d);
            context.DrawEllipse(stroke, pen: null, run[0], radius, radius);

            return;
        }

        var strokeGeometry = new StreamGeometry();

        using (var strokeCtx = strokeGeometry.Open())
        {
            strokeCtx.BeginFigure(run[0], isFilled: false);

            for (var index = 1; index < run.Count; index++)
            {
                strokeCtx.LineTo(run[index]);
            }

            strokeCtx.EndFigure(isClosed: false);
        }

        // Round caps and joins keep the run ends and the corners of sharp day-to-day changes from
        // looking clipped.
        context.DrawGeometry(
            null,
            new Pen(stroke, StrokeThickness, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round),
            strokeGeometry);
    }

    private static double Clamp01(double value) => value < 0 ? 0 : value > 1 ? 1 : value;
}
