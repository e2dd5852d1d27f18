using Avalonia.Collections;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls.Utilities;

public static class HeatmapColors
{
    /// <summary>
    /// Stops are evenly spaced. GetColor assumes a spacing of 1/(Length-1), so the GradientBrush
    /// offsets must match: 0, 0.25, 0.5, 0.75, 1 for five stops.
    /// </summary>
    private static readonly Color[] ColorStops =
    [
        Color.Parse("#D32F2F"), // Red (bad)
        Color.Parse("#FF8F00"), // Orange
        Color.Parse("#FDD835"), // Yellow
        Color.Parse("#7CB342"), // Light Green
        Color.Parse("#2E7D32"), // Green (good)
    ];
    /// <summary>
    /// Runs left to right across the control, matching GetColor's 0-to-1 order.
    /// </summary>
    public static readonly IBrush GradientBrush = new LinearGradientBrush()
    {
        StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
        EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative),
        GradientStops = new GradientStops()
        {
            new GradientStop(ColorStops[0], 0.0),
            new GradientStop(ColorStops[1], 0.25),
            new GradientStop(ColorStops[2], 0.5),
            new GradientStop(ColorStops[3], 0.75),
            new GradientStop(ColorStops[4], 1.0),
        }
    }.ToImmutable();

    /// <summary>
    /// Interpolate a color from the gradient based on a 0-1 value.
    /// 0 = red (min/bad), 1 = green (max/good).
    /// </summary>
    public static Color GetColor(float value)
    {
        value = Math.Clamp(value, 0f, 1f);
        // Example: value 0.6 gives scaled 2.4, lower 2 (yellow), upper 3 and t 0.4.
        var scaledValue = value * (ColorStops.Length - 1);
        var lowerIndex = (int)scaledValue;
        // At value 1, lower is the last index, so upper is clamped to it and t is 0.
        var upperIndex = Math.Min(lowerIndex + 1, ColorStops.Length - 1);
        var t = scaledValue - lowerIndex;

        var c1 = ColorStops[lowerIndex];
        var c2 = ColorStops[upperIndex];

        // Alpha is always 255. The byte cast truncates fractions.
        return Color.FromRgb(
            (byte)(c1.R + (c2.R - c1.R) * t),
            (byte)(c1.G + (c2.G - c1.G) * t),
            (byte)(c1.B + (c2.B - c1.B) * t)
        );
    }

    /// <summary>
    /// Get an immutable brush for the given 0-1 value.
    /// </summary>
    public static ImmutableSolidColorBrush GetBrush(float value)
    {
        return new ImmutableSolidColorBrush(GetColor(value));
    }

    /// <summary>
    /// Normalize an EV value to the 0-1 range given the min and max EV in the strategy.
    /// </summary>
    public static float NormalizeEv(float ev, float evMin, float evMax)
    {
        float range = evMax - evMin;
        // Also catches a NaN range. A flat range maps to the middle (yellow). The result is not
        // clamped, so values outside min..max fall outside 0..1 until GetColor clamps them.
        if (!(range > 0)) return 0.5f; // All values are the same
        return (ev - evMin) / range;
    }

    /// <summary>
    /// Compute the min and max EV values from an enumerable of values.
    /// Skips NaN values safely.
    /// </summary>
    public static (float min, float max) ComputeEvRange(IEnumerable<float> values)
    {
        // These sentinels never survive: with no non-NaN value the method returns (0, 0), which
        // NormalizeEv maps to 0.5. Infinities are not skipped.
        float min = float.MaxValue;
        float max = float.MinValue;
        var hasAny = false;

        foreach (var v in values)
        {
            if (float.IsNaN(v)) continue;
            hasAny = true;
            if (v < min) min = v;
            if (v > max) max = v;
        }

        if (!hasAny) return (0, 0);
        return (min, max);
    }
}
