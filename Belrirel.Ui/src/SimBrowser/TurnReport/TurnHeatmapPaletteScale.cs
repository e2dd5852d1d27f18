using Avalonia.Media;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public static partial class TurnHeatmapPalette
{
    /// <summary>
    /// The scale's colour at <paramref name="t"/> (0 = low, 1 = high), clamped; the in-position side is darkened.
    /// </summary>
    public static Color GetColor(double t, bool isOop)
    {
        t = Math.Clamp(t, 0, 1);
        var color = Color.FromRgb(Lerp(Low.R, High.R, t), Lerp(Low.G, High.G, t), Lerp(Low.B, High.B, t));
        return isOop ? color : Darken(color, IpDarkening);
    }
}
