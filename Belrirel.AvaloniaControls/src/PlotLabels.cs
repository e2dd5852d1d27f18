/*
 * Draws a plot's axis titles and skips empty ones: the x title is centred along the control's
 * bottom edge, and the y title is turned on its side at the left.
 */
using Avalonia;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

internal static class PlotLabels
{
    public static void Draw(DrawingContext context, PlotControlBase owner, string xLabel, string yLabel, Rect plot, double height)
    {
        if (xLabel.Length > 0)
        {
            FormattedText text = owner.CreateText(xLabel);
            context.DrawText(text, new Point(plot.Left + (plot.Width - text.Width) / 2,
                                             height - text.Height));
        }

        if (yLabel.Length > 0)
        {
            FormattedText text = owner.CreateText(yLabel);
            // The rotated text runs vertically over text.Width, so its origin sits half that width
            // below the plot's middle, which centres it.
            Matrix transform = Matrix.CreateRotation(-Math.PI / 2) * Matrix.CreateTranslation(2, plot.Top + (plot.Height + text.Width) / 2);
            using DrawingContext.PushedState state = context.PushTransform(transform);
            context.DrawText(text, new Point(0, 0));
        }
    }
}
