using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls.Plots;

/// <summary>
/// A run of numbers read in order: x is the index, so the model owns no
/// abscissa to own wrongly.
///
/// <para>
/// A <c>null</c> value breaks the line rather than bridging it: a missing
/// lag is not a lag of zero. The range ignores breaks for the same reason.
/// </para>
/// </summary>
public sealed partial class LinePlotModel(IReadOnlyList<double?> values) : PlotModel
{
  public IReadOnlyList<double?> Values { get; } = values;

  /// <summary>
  /// A further series on the same axes, such as an autocorrelation plot's
  /// confidence band, which a reader judges the values against.
  /// </summary>
  public IReadOnlyList<double?>? ReferenceValues
  {
    get; init;
  }

  /// <summary>How the values themselves are written: a lag as <c>12</c>, a p-value as <c>0.21</c>.</summary>
  [ObservableProperty] private PlotAxisFormat? _valueFormat;

  /// <summary>The x axis caption.</summary>
  [ObservableProperty] private string _xLabel = string.Empty;

  /// <summary>The values' axis caption.</summary>
  [ObservableProperty] private string _yLabel = string.Empty;

  /// <summary>
  /// The number the values are measured from, such as an autocorrelation
  /// plot's zero line; the range always includes it. <c>null</c> when the
  /// consumer states none.
  /// </summary>
  [ObservableProperty]
  private double? _baseline;

  /// <summary>
  /// A null value means the bounds are measured on the next read.
  /// </summary>
  private PlotBounds? _bounds;

  public override int Count => Values.Count;

  /// <summary>Measured on first read, and again after the baseline changes.</summary>
  public PlotBounds Bounds => _bounds ??= Measure();

  /// <summary>
  /// Baseline is the only input here that changes after construction, so it is the only one that
  /// clears the cache.
  /// </summary>
  partial void OnBaselineChanged(double? value) => _bounds = null;

  private PlotBounds Measure()
  {
    // These sentinels leave min above max when no finite value is seen.
    double min = double.MaxValue, max = double.MinValue;
    foreach (double? value in Values)
      Include(value, ref min, ref max);

    if (ReferenceValues is { } reference)
      foreach (double? value in reference)
        Include(value, ref min, ref max);

    // With no finite value the plot gets a unit box, and the baseline is not applied.
    if (min > max)
      return new PlotBounds(0, 1, 0, 1);

    if (Baseline is { } baseline)
    {
      min = Math.Min(min, baseline);
      max = Math.Max(max, baseline);
    }

    double pad = PlotScale.Pad(min, max);
    // The x range runs to Count − 1 but spans at least 1, so empty and single-value series still
    // have width. Values from −0.2 to 0.8 with baseline 0 give span 1, pad 0.04, y from −0.24 to
    // 0.84.
    return new PlotBounds(0, Math.Max(1, Values.Count - 1), min - pad, max + pad);
  }

  private static void Include(double? value, ref double min, ref double max)
  {
    // Nulls, NaN and infinities never widen the range.
    if (value is not { } v || !double.IsFinite(v))
      return;
    min = Math.Min(min, v);
    max = Math.Max(max, v);
  }
}
