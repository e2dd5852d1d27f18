using System;
using Avalonia;

namespace Belrirel.AvaloniaControls.RangeViews;

internal static class MatrixMeasure
{
    // Raises finite parent-supplied sizes to the minimum. Infinite sizes resolve to the minimum.
    public static Size Constrain(Size availableSize, Size minimum)
        => new(Resolve(availableSize.Width, minimum.Width),
               Resolve(availableSize.Height, minimum.Height));

    /// <summary>
    /// Math.Max keeps larger parent sizes, so the result only floors at the minimum.
    /// </summary>
    private static double Resolve(double available, double minimum)
        => double.IsInfinity(available) ? minimum : Math.Max(available, minimum);
}
