using System.Globalization;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>Draws a row's strategy bar: its slices side by side over the track, each labelled when wide enough.</summary>
public static class ReportStrategyPainter
{
    private static readonly CornerRadius TrackRadius = new(3);

    public static void Draw(
        DrawingContext context,
        IReadOnlyList<ReportStrategySegment> strategy,
        Rect track,
        IBrush? background,
        IBrush? foreground,
        double labelFontSize,
        double minLabelFraction)
    {
        if (background is not null)
            context.DrawRectangle(background, null, new RoundedRect(track, TrackRadius));

        using var clip = context.PushClip(new RoundedRect(track, TrackRadius));
        var x = track.X;
        foreach (var segment in strategy)
        {
            var width = track.Width * Math.Clamp(segment.Fraction, 0, 1);
            if (width <= 0)
                continue;

            var slice = new Rect(x, track.Y, width, track.Height);
            context.FillRectangle(new ImmutableSolidColorBrush(segment.Color), slice);
            if (segment.Fraction >= minLabelFraction && segment.Label.Length > 0)
            {
                var text = new FormattedText(segment.Label, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    new Typeface(GlobalFonts.Montserrat, FontStyle.Normal, FontWeight.SemiBold, FontStretch.Normal),
                    labelFontSize, foreground ?? Brushes.White);
                context.DrawText(text, new Point(slice.Center.X - text.Width / 2, slice.Center.Y - text.Height / 2));
            }

            x += width;
        }
    }
}
