/*
 * Draws a card back as a gray rounded tile with a white 2.5-unit frame inset by half the pen
 * thickness.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Single = System.Single;
using StringComparison = System.StringComparison;

namespace Belrirel.AvaloniaControls;

internal static class ClassicCardBackRenderer
{
    // Classic back — a gray shell with a white frame, no watermark.
    private const double _penThickness = 2.5;
    private const double _aaMargin = 0.5;
    private static readonly ImmutablePen _cardBackPen = new ImmutablePen(Brushes.White, _penThickness);

    public static void Render(DrawingContext context, PokerCardSize size, double width, double height, double? cornerRadius = null)
    {
        // The drawing shrinks by 1 and shifts by half a unit, leaving a half-unit margin on every
        // side so antialiased edges are not cut off at the bounds.
        width -= 1;
        height -= 1;

        using (context.PushTransform(Matrix.CreateTranslation(_aaMargin, _aaMargin)))
        {
            // A null radius falls back to the default corner radius for the card size.
            var r = cornerRadius ?? PokerCardSizes.CornerSize[size];
            var halfPen = _penThickness / 2;
            var innerR = r > halfPen ? r - halfPen : 0;
            context.DrawRectangle(
                Brushes.Gray, null,
                new Rect(0, 0, width, height), r, r);
            context.DrawRectangle(
                null, _cardBackPen,
                new Rect(halfPen, halfPen, width - _penThickness, height - _penThickness), innerR, innerR);
        }
    }
}
