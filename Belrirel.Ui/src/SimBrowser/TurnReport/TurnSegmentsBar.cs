using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// Paints a turn card's action mix as a proportional bar. It uses the strategy-weighted actions
/// when any are set and falls back to the option-hint segments otherwise.
/// </summary>
public sealed class TurnSegmentsBar : Control
{
  public static readonly StyledProperty<IReadOnlyList<TurnHeatmapSegment>> SegmentsProperty
    = AvaloniaProperty.Register<TurnSegmentsBar, IReadOnlyList<TurnHeatmapSegment>>(nameof(Segments));

  public static readonly StyledProperty<IReadOnlyList<TurnHeatmapLegendAction>> ActionsProperty
    = AvaloniaProperty.Register<TurnSegmentsBar, IReadOnlyList<TurnHeatmapLegendAction>>(nameof(Actions));

  /// <summary>
  /// Changing either list invalidates the visual, so the bar repaints without a layout pass.
  /// </summary>
  static TurnSegmentsBar()
    => AffectsRender<TurnSegmentsBar>(SegmentsProperty, ActionsProperty);

  /// <summary>Option-hint fallback mix, painted while <see cref="Actions"/> is null or empty.</summary>
  public IReadOnlyList<TurnHeatmapSegment> Segments
  {
    get => GetValue(SegmentsProperty);
    set => SetValue(SegmentsProperty, value);
  }

  /// <summary>Strategy-weighted action partition; supersedes <see cref="Segments"/> when it holds any action.</summary>
  public IReadOnlyList<TurnHeatmapLegendAction> Actions
  {
    get => GetValue(ActionsProperty);
    set => SetValue(ActionsProperty, value);
  }

  public override void Render(DrawingContext context)
  {
    // A non-empty Actions list wins, but an empty one falls back to Segments, and null Segments
    // paint nothing.
    var shares = Actions is { Count: > 0 } actions
        ? actions.Select(action => ((IBrush)action.Brush, action.BarWeight)).ToList()
        : (Segments ?? Array.Empty<TurnHeatmapSegment>()).Select(segment => ((IBrush)segment.Brush, segment.Weight)).ToList();
    Fill(context, shares, new Rect(Bounds.Size));
  }

  /// <summary>
  /// Paints weight-proportional runs across <paramref name="bounds"/>. Each run's width grows by
  /// a half pixel so adjacent runs hide any sub-pixel seam. Shares without positive weight draw
  /// nothing, and nothing is drawn when the total weight or the bounds are not positive.
  /// </summary>
  internal static void Fill(DrawingContext context, IReadOnlyList<(IBrush Brush, double Weight)> shares, Rect bounds)
  {
    var total = shares.Sum(share => share.Weight);
    // This guards the division below against a zero total and skips drawing into empty or negative
    // bounds.
    if (total <= 0 || bounds.Width <= 0 || bounds.Height <= 0)
      return;
    var x = bounds.X;
    foreach (var (brush, weight) in shares)
    {
      // A skipped share neither paints nor advances x, so the runs that follow stay contiguous.
      if (weight <= 0)
        continue;
      // Example: width 200 with weights 1 and 3 gives runs of 50 and 150.
      var cellWidth = bounds.Width * weight / total;
      // The extra half pixel overlaps the next run, and x advances by the unpadded width, so the
      // last run can overhang the bounds by 0.5.
      context.FillRectangle(brush, new Rect(x, bounds.Y, cellWidth + 0.5, bounds.Height));
      x += cellWidth;
    }
  }
}
