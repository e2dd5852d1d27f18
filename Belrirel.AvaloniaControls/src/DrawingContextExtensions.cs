using System.Globalization;
using Avalonia;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

public static class DrawingContextExtensions
{
    /// <summary>
    /// Draws text with a stroke outline behind the fill. The fill and outline are both
    /// built as path geometry, so the stroke joins the fill's actual shape with no
    /// mirrored-glyph offset.
    /// </summary>
    public static void DrawOutlinedText(
        this DrawingContext context,
        string text,
        Point origin,
        Typeface typeface,
        double fontSize,
        IBrush fillBrush,
        IBrush strokeBrush,
        double strokeThickness,
        PenLineJoin strokeJoin = PenLineJoin.Round)
    {
        var geometry = new FormattedText(
            text,
            CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight,
            typeface,
            fontSize,
            fillBrush)
            .BuildGeometry(origin);

        // No geometry means there is nothing to draw.
        if (geometry is null)
            return;

        if (strokeThickness > 0)
        {
            // The pen is centred on the glyph outline, so double width leaves strokeThickness
            // showing outside. For example, thickness 2 becomes a 4-wide pen, with 2 outside the
            // glyph.
            var stroke = new Pen(strokeBrush, strokeThickness * 2, lineJoin: strokeJoin);
            var strokedGeometry = geometry.GetWidenedGeometry(stroke);
            context.DrawGeometry(strokeBrush, null, strokedGeometry);
        }

        // Drawn after the stroke so the fill covers the inner half of the pen.
        context.DrawGeometry(fillBrush, null, geometry);
    }

    public static Size MeasureOutlinedText(string text, Typeface typeface, double fontSize, double strokeThickness)
    {
        var formatted = new FormattedText(
            text,
            CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight,
            typeface,
            fontSize,
            Brushes.Transparent);

        var padding = strokeThickness * 2;
        // Padded by strokeThickness on each side. For example, text 100 wide with thickness 2
        // measures 104.
        return new Size(formatted.Width + padding, formatted.Height + padding);
    }
}
