/*
 * Renders a radviz chart on the shared plot base, with anchors lying on a unit circle.
 * UnitToPixels maps circle units into the plot rectangle without stretching. RenderSeries draws
 * the spokes, the outline and the anchor labels first, then the points in two passes split by
 * IsActive, and then the rings. Each later layer covers the earlier ones.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Media;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

/// <summary>Renders a <see cref="RadVizPlotModel"/>: the radviz polygon and its anchors.</summary>
public sealed class RadVizPlot : PlotControlBase
{
    /// <summary>
    /// Pixel distance between an anchor's spot on the circle and its label.
    /// </summary>
    private const double LabelGap = 10;

    public static readonly StyledProperty<IBrush?> OutlineBrushProperty =
        AvaloniaProperty.Register<RadVizPlot, IBrush?>(nameof(OutlineBrush));

    public static readonly StyledProperty<IBrush?> SpokeBrushProperty =
        AvaloniaProperty.Register<RadVizPlot, IBrush?>(nameof(SpokeBrush));

    public static readonly StyledProperty<double> AnchorFontSizeProperty =
        AvaloniaProperty.Register<RadVizPlot, double>(nameof(AnchorFontSize), 11);

    private static readonly Typeface AnchorTypeface =
        new(GlobalFonts.Montserrat, FontStyle.Normal, FontWeight.SemiBold, FontStretch.Normal);

    /// <summary>
    /// Registering these properties makes any change to them trigger a redraw.
    /// </summary>
    static RadVizPlot()
    {
        AffectsRender<RadVizPlot>(OutlineBrushProperty, SpokeBrushProperty, AnchorFontSizeProperty);
    }

    public IBrush? OutlineBrush { get => GetValue(OutlineBrushProperty); set => SetValue(OutlineBrushProperty, value); }
    public IBrush? SpokeBrush { get => GetValue(SpokeBrushProperty); set => SetValue(SpokeBrushProperty, value); }
    public double AnchorFontSize { get => GetValue(AnchorFontSizeProperty); set => SetValue(AnchorFontSizeProperty, value); }

    protected override Thickness PlotPadding
    {
        get
        {
            // Anchor labels scale with their font; keep the circle inside the control.
            double scale = Math.Max(1, AnchorFontSize / 11);
            // A font size of 22 gives scale 2 and padding of 140, 60, 140, 60. Sizes below 11 keep
            // the base padding, because scale never drops under 1.
            return new Thickness(70 * scale, 30 * scale, 70 * scale, 30 * scale);
        }
    }

    /// <summary>
    /// Points are clipped to the whole control rather than to the plot rectangle, so markers may
    /// spill into the padding.
    /// </summary>
    protected override Rect ContentClip(Rect plot) => new(Bounds.Size);

    /// <summary>
    /// Returns NaN when the model is not a radviz model or gives no position for the index.
    /// RenderSeries tests for NaN to skip that point.
    /// </summary>
    protected override Point Project(int index, Rect plot)
        => (Model as RadVizPlotModel)?.Project(index) is { } p
            ? UnitToPixels(p, plot)
            : new Point(double.NaN, double.NaN);

    protected override void RenderSeries(DrawingContext context, PlotModel plotModel, Rect plot)
    {
        if (plotModel is not RadVizPlotModel model || model.Anchors.Count == 0)
        {
            return;
        }

        DrawPolygon(context, model, plot);

        // Inflating by the marker radius plus 4 keeps markers centred just past the edge partly
        // visible.
        Rect clip = ContentClip(plot).Inflate(PointRadius + 4);
        foreach (bool dropped in new[] { false, true })
        {
            for (int i = 0; i < model.Count; i++)
            {
                if (model.IsActive(i) != dropped)
                {
                    continue;
                }

                Point point = Project(i, plot);
                if (!double.IsNaN(point.X) && clip.Contains(point))
                {
                    DrawPoint(context, point, model.IsSelected(i), model.ColorOf(i), model.OpacityOf(i), dropped);
                }
            }
        }

        DrawRings(context, model, plot);
    }

    private void DrawPolygon(DrawingContext context, RadVizPlotModel model, Rect plot)
    {
        // Spokes from the centre to each anchor.
        IBrush? spokeBrush = SpokeBrush;
        if (spokeBrush is not null)
        {
            Pen spokePen = new(spokeBrush, 1);
            Point center = UnitToPixels(new Point(0, 0), plot);
            for (int a = 0; a < model.Anchors.Count; a++)
            {
                context.DrawLine(spokePen, center, UnitToPixels(model.AnchorPosition(a), plot));
            }
        }

        // The outline falls back to the grid brush and then to the axis brush. It needs at least
        // three anchors to form a polygon.
        IBrush? outline = OutlineBrush ?? GridBrush ?? AxisBrush;
        if (outline is not null && model.Anchors.Count > 2)
        {
            StreamGeometry geometry = new();
            using (StreamGeometryContext c = geometry.Open())
            {
                c.BeginFigure(UnitToPixels(model.AnchorPosition(0), plot), false);
                for (int a = 1; a < model.Anchors.Count; a++)
                {
                    c.LineTo(UnitToPixels(model.AnchorPosition(a), plot));
                }

                c.EndFigure(isClosed: true);
            }

            context.DrawGeometry(null, new Pen(outline, 1), geometry);
        }

        // Anchor labels sit outside the circle, aligned away from its centre.
        for (int a = 0; a < model.Anchors.Count; a++)
        {
            PlotAnchor anchor = model.Anchors[a];
            Point direction = model.AnchorPosition(a);
            Point centre = UnitToPixels(direction, plot);

            FormattedText text = new(anchor.Label, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                                     AnchorTypeface, AnchorFontSize, new SolidColorBrush(anchor.Color));

            // A label left of centre (X below -0.3) ends at its anchor, one right of 0.3 starts
            // there, and the rest are centred. For example, an anchor at (-1, 0) puts the label's
            // right edge 10 px left of it.
            double x = centre.X + direction.X * LabelGap - text.Width * (direction.X < -0.3 ? 1 : direction.X > 0.3 ? 0 : 0.5);
            // Y is subtracted, so a positive Y pushes the label up the screen. Above 0.3, the
            // label sits wholly above that point.
            double y = centre.Y - direction.Y * LabelGap - text.Height * (direction.Y < -0.3 ? 0 : direction.Y > 0.3 ? 1 : 0.5);
            context.DrawText(text, new Point(x, y));
        }
    }

    /// <summary>Maps a point in -1..1 circle units onto the plot, preserving the circle's shape.</summary>
    private Point UnitToPixels(Point unit, Rect plot)
    {
        if (double.IsNaN(unit.X) || double.IsNaN(unit.Y))
        {
            return new Point(double.NaN, double.NaN);
        }

        // The smaller side sets one scale for both axes. On a 400 by 200 plot the radius is 100,
        // so unit X 1 becomes fraction 0.75 and unit Y 1 becomes fraction 1.0, each 100 px from
        // the centre.
        double radius = Math.Min(plot.Width, plot.Height) / 2;
        return ToPixels(0.5 + unit.X * radius / plot.Width, 0.5 + unit.Y * radius / plot.Height, plot);
    }
}
