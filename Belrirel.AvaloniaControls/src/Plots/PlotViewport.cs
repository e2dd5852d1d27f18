using Avalonia;

namespace Belrirel.AvaloniaControls.Plots;

/// <summary>
/// The visible part of a plot: a rectangle of the plot's natural coordinates, as
/// fractions of its extents, origin at the bottom left. The whole plot is
/// <c>X=0 Y=0 Width=1 Height=1</c>; zooming along an axis shrinks the extent,
/// panning along it moves the origin.
///
/// <para>
/// A record struct because zoom and pan are the same value of different
/// arguments: every plot's transform, hit test and axis labelling reads the
/// viewport as four numbers. Fractions rather than data coordinates because
/// the axes' kinds differ.
/// </para>
/// </summary>
/// <param name="X">The left edge, as a fraction of the plot's width.</param>
/// <param name="Y">The bottom edge, as a fraction of its height.</param>
/// <param name="Width">The visible width: <c>1</c> when showing it all.</param>
/// <param name="Height">The visible height.</param>
public readonly record struct PlotViewport(double X, double Y, double Width, double Height)
{
  /// <summary>The whole plot.</summary>
  public static readonly PlotViewport Full = new(0, 0, 1, 1);

  /// <summary>
  /// Largest magnification: fifty times in each direction, which is a region
  /// a fiftieth of the plot's width.
  /// </summary>
  public const double MaxZoom = 50;

  /// <summary>The floating-point slack under which a width counts as the whole.</summary>
  private const double Epsilon = 1e-9;

  /// <summary>
  /// Whether the viewport shows the whole plot, in both directions: the state
  /// the maximise affordance commands and every plot's initial one.
  /// </summary>
  /// <remarks>
  /// <see cref="Anchored"/> snaps a near-full width to exactly one, so a
  /// viewport it builds over the whole plot reads as full.
  /// </remarks>
  public bool IsFull => Width > 1 - Epsilon && Height > 1 - Epsilon;

  /// <summary>
  /// Magnification: how many times the plot fits in the viewport along its
  /// tighter direction; <c>1</c> for a degenerate viewport.
  /// </summary>
  public double Zoom => Width > 0 && Height > 0 ? Math.Max(1 / Width, 1 / Height) : 1;

  /// <summary>
  /// The viewport this zoom and pan describe: a rectangle <paramref name="width"/>
  /// by <paramref name="height"/> whose point at fraction
  /// <paramref name="screen"/> of it is the plot's point at
  /// <paramref name="natural"/>: they stay together as it grows or shrinks,
  /// unless fitting it into the plot takes precedence.
  ///
  /// <para>
  /// The fixed points are the caret's screen position and its coordinates on
  /// the axes: holding the caret steady while it zooms toward it is the
  /// gesture's whole contract. Any NaN argument yields <see cref="Full"/>.
  /// </para>
  /// </summary>
  public static PlotViewport Anchored(Point natural, Point screen, double width, double height)
  {
    // Only NaN is caught. Infinite sizes are bounded by the clamps below.
    if (double.IsNaN(natural.X) || double.IsNaN(natural.Y)
      || double.IsNaN(screen.X) || double.IsNaN(screen.Y)
      || double.IsNaN(width) || double.IsNaN(height))
      return Full;

    // Snapped to exactly whole rather than left fractionally under: a width
    // 1e-16 short of one is the entire plot to every reader of it, and should
    // say so.
    width = Snap(Math.Clamp(width, 0.02, 1));
    // The 0.02 floor is 1 / MaxZoom: the smallest region is a fiftieth of the plot in each
    // direction.
    height = Snap(Math.Clamp(height, 0.02, 1));
    // Solves natural = x + screen · width for x. The clamp keeps the viewport inside the plot and
    // overrides the anchor near an edge. For natural 0.9, screen 0.5 and width 0.4, x would be 0.7
    // but is clamped to 0.6. The anchored point then sits at screen fraction 0.75.
    double x = Math.Clamp(natural.X - screen.X * width, 0, 1 - width);
    double y = Math.Clamp(natural.Y - screen.Y * height, 0, 1 - height);
    return new PlotViewport(x, y, width, height);
  }

  /// <summary>
  /// Only values within Epsilon below one are rounded up; the clamp has already capped sizes at
  /// one.
  /// </summary>
  private static double Snap(double size) => size > 1 - Epsilon ? 1 : size;
}
