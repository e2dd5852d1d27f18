using System;
using System.Linq;
using Avalonia;
using Avalonia.Media;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
///     The turn report's continuous scale between red and green endpoints, with colors darkened toward
///     black in OKLAB, and a text brush for each side.
/// </summary>
public static partial class TurnHeatmapPalette
{
    private static readonly Color Low = Color.Parse("#CE3636");
    private static readonly Color High = Color.Parse("#66CE36");

    /// <summary>How far in position is pulled toward black: 25%.</summary>
    private const double IpDarkening = 0.25;

    private static readonly IBrush OopText = new SolidColorBrush(Color.Parse("#030304")).ToImmutable();

    private static readonly IBrush IpText = new SolidColorBrush(Color.Parse("#F0F0F4")).ToImmutable();

    /// <summary>The out-of-position scale as a horizontal gradient.</summary>
    public static readonly IBrush OopGradientBrush = Gradient(true);

    /// <summary>The in-position scale as a horizontal gradient.</summary>
    public static readonly IBrush IpGradientBrush = Gradient(false);

    public static IBrush TextFor(bool isOop) => isOop ? OopText : IpText;

    /// <summary>The gradient brush for the given side.</summary>
    public static IBrush GradientFor(bool isOop) => isOop ? OopGradientBrush : IpGradientBrush;

    /// <summary>
    /// Nine stops at 0, 0.125 … 1 carry the OKLAB colors. Between stops the brush interpolates on
    /// its own, not in OKLAB.
    /// </summary>
    private static IBrush Gradient(bool isOop) => new LinearGradientBrush
    {
        StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
        EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative),
        GradientStops = [.. Enumerable.Range(0, 9).Select(i => new GradientStop(GetColor(i / 8d, isOop), i / 8d))],
    }.ToImmutable();

    private static byte Lerp(byte from, byte to, double t) => (byte)Math.Round(from + ((to - from) * t));

    /// <summary>
    ///     Pulls a color toward black in OKLAB by scaling its lightness. The hue holds, and a shade that falls
    ///     out of gamut has its chroma pulled back toward neutral until it fits.
    /// </summary>
    private static Color Darken(Color color, double amount)
    {
        var (l, a, b) = ToOklab(color);
        // Scaling only L leaves a and b alone, so the hue angle holds. An amount of 0.25 keeps 75%
        // of the lightness.
        l *= 1 - amount;
        var low = 0d;
        var high = 1d;
        if (!InGamut(l, a, b))
        {
            // Bisects the chroma scale. Low stays in gamut, since zero chroma is a gray, and 16
            // halvings narrow it to 1/65536.
            for (var i = 0; i < 16; i++)
            {
                var middle = (low + high) / 2;
                if (InGamut(l, a * middle, b * middle))
                    low = middle;
                else
                    high = middle;
            }
            (a, b) = (a * low, b * low);
        }
        var (r, g, bl) = ToLinearRgb(l, a, b);
        return Color.FromRgb(ToSrgb(r), ToSrgb(g), ToSrgb(bl));
    }

    private static bool InGamut(double l, double a, double b)
    {
        // Absorbs rounding in the matrix round trip, so colors on the gamut edge, such as white,
        // still test as inside.
        const double eps = 0.0001;
        var (r, g, bl) = ToLinearRgb(l, a, b);
        return r >= -eps && r <= 1 + eps && g >= -eps && g <= 1 + eps && bl >= -eps && bl <= 1 + eps;
    }

    private static (double L, double A, double B) ToOklab(Color color)
    {
        // The OKLAB matrices expect linear light, so sRGB bytes are decoded first.
        var (r, g, b) = (ToLinear(color.R), ToLinear(color.G), ToLinear(color.B));
        // These cube roots are undone by the cubes in ToLinearRgb.
        var (l, m, s) = (Math.Cbrt((0.4122214708 * r) + (0.5363325363 * g) + (0.0514459929 * b)), Math.Cbrt((0.2119034982 * r) + (0.6806995451 * g) + (0.1073969566 * b)), Math.Cbrt((0.0883024619 * r) + (0.2817188376 * g) + (0.6299787005 * b)));
        return (
            (0.2104542553 * l) + (0.7936177850 * m) - (0.0040720468 * s),
            (1.9779984951 * l) - (2.4285922050 * m) + (0.4505937099 * s),
            (0.0259040371 * l) + (0.7827717662 * m) - (0.8086757660 * s));
    }

    private static (double R, double G, double B) ToLinearRgb(double l, double a, double b)
    {
        var (l_, m, s) = (Math.Pow(l + (0.3963377774 * a) + (0.2158037573 * b), 3), Math.Pow(l - (0.1055613458 * a) - (0.0638541728 * b), 3), Math.Pow(l - (0.0894841775 * a) - (1.2914855480 * b), 3));
        return (
            (4.0767416621 * l_) - (3.3077115913 * m) + (0.2309699292 * s),
            -(1.2684380046 * l_) + (2.6097574011 * m) - (0.3413193965 * s),
            -(0.0041960863 * l_) - (0.7034186147 * m) + (1.7076147010 * s));
    }

    private static double ToLinear(byte channel)
    {
        var value = channel / 255.0;
        // Below 0.04045 the sRGB curve is a straight line. Above it the 2.4 power segment applies.
        return value <= 0.04045 ? value / 12.92 : Math.Pow((value + 0.055) / 1.055, 2.4);
    }

    private static byte ToSrgb(double linear)
    {
        // Clamping catches the eps overshoot the gamut test allows. A negative value would make
        // Math.Pow return NaN.
        var clamped = Math.Clamp(linear, 0, 1);
        var value = clamped <= 0.0031308 ? 12.92 * clamped : (1.055 * Math.Pow(clamped, 1 / 2.4)) - 0.055;
        return (byte)Math.Round(value * 255);
    }
}
