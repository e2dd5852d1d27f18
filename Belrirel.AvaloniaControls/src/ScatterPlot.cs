/*
 * Plots scatter points by normalising each coordinate into the model's data bounds and handing
 * that fraction to the base class's pixel mapping. RenderAxes takes its ticks from the part of the
 * data range the viewport shows. From them it draws grid lines, tick marks, tick labels, the left
 * and bottom axis lines and the axis titles. RenderSeries draws the points in two passes split by
 * IsActive, and then the rings.
 */
using Avalonia;
using Avalonia.Media;
using Belrirel.AvaloniaControls.Plots;

namespace Belrirel.AvaloniaControls;

/// <summary>Renders a <see cref="ScatterPlotModel"/>: scatterplots, pair plots and PCA biplots.</summary>
public sealed class ScatterPlot : PlotControlBase
{
    protected override Point Project(int index, Rect plot)
    {
        // Out-of-range indices, a different model type and non-finite coordinates all yield NaN,
        // which RenderSeries skips.
        if (Model is not ScatterPlotModel model || index < 0 || index >= model.Points.Count)
        {
            return new Point(double.NaN, double.NaN);
        }

        ScatterPoint point = model.Points[index];
        if (!double.IsFinite(point.X) || !double.IsFinite(point.Y))
        {
            return new Point(double.NaN, double.NaN);
        }

        PlotBounds bounds = model.Bounds;
        // A zero range puts every point at the centre. Otherwise, MinX 10, RangeX 20 and X 15 give
        // fraction 0.25.
        double x = bounds.RangeX > 0 ? (point.X - bounds.MinX) / bounds.RangeX : 0.5;
        double y = bounds.RangeY > 0 ? (point.Y - bounds.MinY) / bounds.RangeY : 0.5;
        return ToPixels(x, y, plot);
    }

    protected override void RenderAxes(DrawingContext context, PlotModel plotModel, Rect plot)
    {
        if (plotModel is not ScatterPlotModel model)
        {
            return;
        }

        PlotBounds bounds = model.Bounds;
        PlotViewport viewport = Viewport;

        // A pen exists only when its brush is set, but tick labels are drawn either way.
        Pen? gridPen = GridBrush is { } gridBrush ? new Pen(gridBrush) : null;
        Pen? axisPen = AxisBrush is { } axisBrush ? new Pen(axisBrush) : null;

        // Ticks cover only the visible slice. MinX 0, RangeX 100 and a viewport of X 0.25, Width
        // 0.5 aim for five ticks between 25 and 75.
        foreach (double tick in PlotScale.Ticks(bounds.MinX + bounds.RangeX * viewport.X,
                                                bounds.MinX + bounds.RangeX * (viewport.X + viewport.Width),
                                                target: 5, minStep: FinestTickStep))
        {
            // Each tick value is turned back into a bounds fraction, so ToPixelX places it the
            // same way as a data point.
            double tx = ToPixelX((tick - bounds.MinX) / bounds.RangeX, plot);
            if (gridPen is not null)
            {
                context.DrawLine(gridPen, new Point(tx, plot.Top), new Point(tx, plot.Bottom));
            }

            if (axisPen is not null)
            {
                context.DrawLine(axisPen, new Point(tx, plot.Bottom), new Point(tx, plot.Bottom + 4));
            }

            FormattedText text = CreateText(Format(tick, model.XFormat));
            context.DrawText(text, new Point(tx - text.Width / 2, plot.Bottom + 4 + 2));
        }

        foreach (double tick in PlotScale.Ticks(bounds.MinY + bounds.RangeY * viewport.Y,
                                                bounds.MinY + bounds.RangeY * (viewport.Y + viewport.Height),
                                                target: 5, minStep: FinestTickStep))
        {
            double ty = ToPixelY((tick - bounds.MinY) / bounds.RangeY, plot);
            if (gridPen is not null)
            {
                context.DrawLine(gridPen, new Point(plot.Left, ty), new Point(plot.Right, ty));
            }

            if (axisPen is not null)
            {
                context.DrawLine(axisPen, new Point(plot.Left - 4, ty), new Point(plot.Left, ty));
            }

            FormattedText text = CreateText(Format(tick, model.YFormat));
            // Right-aligns the label 4 px left of the 4 px tick mark and centres it vertically on
            // the tick.
            context.DrawText(text, new Point(plot.Left - 4 - 4 - text.Width, ty - text.Height / 2));
        }

        if (axisPen is not null)
        {
            context.DrawLine(axisPen, new Point(plot.Left, plot.Top), new Point(plot.Left, plot.Bottom));
            context.DrawLine(axisPen, new Point(plot.Left, plot.Bottom), new Point(plot.Right, plot.Bottom));
        }

        // The control height is passed so the x title lands at the control's bottom edge.
        PlotLabels.Draw(context, this, model.XLabel, model.YLabel, plot, Bounds.Height);
    }

    protected override void RenderSeries(DrawingContext context, PlotModel plotModel, Rect plot)
    {
        if (plotModel is not ScatterPlotModel model)
        {
            return;
        }

        // Inflating the clip lets markers centred just outside the visible area still draw their
        // visible part.
        Rect clip = ContentClip(plot).Inflate(PointRadius + 4);

        // Dropped points first, so carried ones draw on top of them.
        foreach (bool dropped in new[] { false, true })
        {
            for (int i = 0; i < model.Points.Count; i++)
            {
                if (model.IsActive(i) != dropped)
                {
                    continue;
                }

                Point point = Project(i, plot);
                if (!double.IsNaN(point.X) && clip.Contains(point))
                {
                    DrawPoint(context, point, model.IsSelected(i), model.Points[i].Color, model.Points[i].Opacity, dropped);
                }
            }
        }

        DrawRings(context, model, plot);
    }
}
