/*
 * Draws a card back into a width-by-height area. Everything is clipped to one rounded rectangle.
 * The shell and border are drawn at full size, and the panel, the optional maze and the logo are
 * drawn in an 80-by-112 design space scaled to fit.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

internal static class BelrirelCardBackRenderer
{
    public static void Render(DrawingContext context, PokerCardSize size, double width, double height, double? cornerRadius = null)
    {
        // A caller-supplied radius wins; otherwise the radius comes from the card width.
        var radius = cornerRadius ?? CardArtShell.BackCornerRadius(width);
        var bounds = new RoundedRect(new Rect(0, 0, width, height), radius, radius);
        using (context.PushClip(bounds))
        {
            CardArtShell.DrawBackShellAndBorder(context, width, height, radius);
            // The design grid is 80 by 112, so a 160-by-224 card scales both axes by 2.
            using (context.PushTransform(Matrix.CreateScale(width / 80.0, height / 112.0)))
            {
                var panel = new RoundedRect(new Rect(4.96124, 5.04541, 70.07756, 102.13659), 6.29460, 6.29460);
                context.DrawRectangle(CardArtGeometry.BackPanel, null, panel);
                // This depends on the enum order: sizes below Medium skip the maze and show only
                // the panel and logo.
                if (size >= PokerCardSize.Medium)
                {
                    using (context.PushClip(panel))
                    {
                        // The inner clip keeps the maze inside the panel's rounded corners.
                        context.DrawGeometry(CardArtGeometry.BackMazeBrush, null, CardArtGeometry.BackMaze);
                    }
                }
                context.DrawGeometry(Brushes.White, null, CardArtGeometry.BackLogo);
            }
        }
    }
}
