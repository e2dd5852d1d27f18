namespace Belrirel.AvaloniaControls.Plots;

/// <summary>The arithmetic every functor shares: tick placement, padding.</summary>
internal static class PlotScale
{
  /// <summary>
  /// Room either side of a range: four percent of its span. Degenerate (every
  /// value equal): a tenth of the value, at least half a unit.
  /// </summary>
  public static double Pad(double min, double max)
  {
    double span = max - min;
    // For 10 to 20 the pad is 0.4. A degenerate 3 to 3 gives max(0.3, 0.5) = 0.5, and 20 to 20
    // gives 2.
    return span > 0 ? span * 0.04 : Math.Max(Math.Abs(max) * 0.1, 0.5);
  }

  /// <summary>
  /// "Nice" intervals: the classic 1/2/5 ladder scaled to the range's order of
  /// magnitude. Values are returned in data coordinates.
  ///
  /// <para>
  /// <paramref name="minStep"/> floors the step: an integer axis never ticks
  /// 0.5, however much the range would allow.
  /// </para>
  /// </summary>
  public static IEnumerable<double> Ticks(double min, double max, int target, double minStep = 0)
  {
    // An empty, reversed or non-finite range yields no ticks at all.
    if (!double.IsFinite(min) || !double.IsFinite(max) || max <= min)
      yield break;

    double raw = (max - min) / target;
    double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
    double residual = raw / magnitude;
    // For 0 to 97 with target 5, raw is 19.4, magnitude 10, residual 1.94, factor 2, step 20. That
    // gives ticks 0, 20, 40, 60 and 80.
    int factor = residual < 1.5 ? 1 : residual < 3.5 ? 2 : residual < 7.5 ? 5 : 10;
    double step = Math.Max(factor * magnitude, minStep);

    // The boundary is measured in steps so floating-point error cannot elect
    // a tick outside the drawn range.
    double epsilon = step * 1e-9;
    // Ticks are whole multiples of the step, so they align to zero, not to min.
    long first = (long)Math.Ceiling((min - epsilon) / step);
    long last = (long)Math.Floor((max + epsilon) / step);
    for (long i = first; i <= last; i++)
      yield return i * step;
  }
}
