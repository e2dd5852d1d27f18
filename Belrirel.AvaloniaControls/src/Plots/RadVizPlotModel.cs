using Avalonia;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls.Plots;

/// <summary>
/// One point per row, placed inside a circle of <see cref="Anchors"/> by the
/// row's weights toward each anchor.
///
/// <para>
/// <see cref="ItemColors"/> and <see cref="ItemOpacities"/> are optional
/// per-point maps; a point they do not cover has no colour and full opacity.
/// </para>
/// </summary>
public sealed class RadVizPlotModel : PlotModel
{
  /// <summary>
  /// The anchor count sets the angular spacing of every anchor, and so where every projected point
  /// lands.
  /// </summary>
  public IReadOnlyList<PlotAnchor> Anchors { get; }

  /// <summary>
  /// Each row's weights toward the anchors, parallel to <see cref="Anchors"/>.
  /// </summary>
  public IReadOnlyList<IReadOnlyList<double>> Weights { get; }

  /// <summary>
  /// Per-point colours, <c>null</c> where none was assigned.
  /// </summary>
  public IReadOnlyList<Color?> ItemColors { get; init; } = [];

  /// <summary>A point's colour, or <c>null</c> where none was assigned.</summary>
  public Color? ColorOf(int index) =>
    (uint)index < (uint)ItemColors.Count ? ItemColors[index] : null;

  /// <summary>Per-point opacities.</summary>
  public IReadOnlyList<double> ItemOpacities { get; init; } = [];

  /// <summary>
  /// A point past the end of the map is drawn fully opaque.
  /// </summary>
  public double OpacityOf(int index) =>
    (uint)index < (uint)ItemOpacities.Count ? ItemOpacities[index] : 1;

  /// <summary>
  /// Count follows Weights. A row may hold more or fewer weights than there are anchors, and
  /// Project uses only the overlap.
  /// </summary>
  public RadVizPlotModel(IReadOnlyList<PlotAnchor> anchors, IReadOnlyList<IReadOnlyList<double>> weights)
  {
    Anchors = anchors;
    Weights = weights;
  }

  public override int Count => Weights.Count;

  /// <summary>
  /// Anchor positions on the unit circle, unit vectors at
  /// <c>270° − 180° / n + i · 360° / n</c>, so the first and last anchors
  /// straddle the top.
  /// </summary>
  /// <remarks>
  /// A formula rather than a layout pass: logical coordinates, a pure
  /// function of <c>n</c>. <see cref="Project"/> applies the same function, so a
  /// point and the anchors it came from can never disagree about where
  /// an anchor is.
  /// </remarks>
  public Point AnchorPosition(int index)
  {
    // With no anchors there is no spacing to divide by, so every anchor sits at the origin.
    if (Anchors.Count == 0)
      return new Point(0, 0);
    // For four anchors this gives 225°, 315°, 45° and 135°.
    double degrees = 270 - 180.0 / Anchors.Count + index * 360.0 / Anchors.Count;
    double radians = degrees * Math.PI / 180;
    return new Point(Math.Cos(radians), Math.Sin(radians));
  }

  /// <summary>
  /// The mean of the anchor positions weighted by the row's positive weights.
  /// Non-positive and NaN weights are skipped; NaN must be tested as one,
  /// since <c>NaN &lt;= 0</c> is false. A row without a positive weight lands
  /// at the centre; an index outside the model yields NaN.
  /// </summary>
  public Point Project(int index)
  {
    if (index < 0 || index >= Weights.Count)
      return new Point(double.NaN, double.NaN);

    IReadOnlyList<double> weights = Weights[index];
    double x = 0, y = 0, sum = 0;
    // Stops at the shorter of the two lists; extra weights or extra anchors are ignored.
    for (int i = 0; i < Anchors.Count && i < weights.Count; i++)
    {
      double w = weights[i];
      if (w <= 0 || double.IsNaN(w))
        continue;
      Point anchor = AnchorPosition(i);
      x += anchor.X * w;
      y += anchor.Y * w;
      sum += w;
    }
    if (sum <= 0)
      return new Point(0, 0);

    // With four anchors and weights 1, 1, 0, 0, the anchors at 225° and 315° average to (0,
    // −0.707).
    return new Point(x / sum, y / sum);
  }
}
