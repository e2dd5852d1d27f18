/*
 * Draws an Avalonia bar chart with one bar per cell, split into runs of four cells when grouped by
 * rank and thirteen when grouped by suit. Measure and Render both use Gaps to fit the runs, so the
 * measured size and the drawn layout agree. Render walks the cells along a single axis, advancing
 * a running position. For each bar it draws the card label, then either band value bars or
 * weighted stacked segments, then any rings, and registers a hover slot with the base class.
 * IsTransposed switches between vertical bars with labels underneath and horizontal bars with
 * labels to the left.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// One bar per entry in <c>Cells</c>, grouped by suit or by rank. A cell with
/// <see cref="TurnHeatmapCell.Bands"/> draws one value bar per band side by side, each as long as
/// its band's level; otherwise its segments are stacked along the bar by weight.
/// </summary>
public sealed class TurnHeatmapChart : TurnCellsControl
{
    private const double LabelBand = 22d;
    private const double RankBand = 18d;
    private const double DefaultBarLength = 260d;
    private const double MinChartBarLength = 120d;
    private const double DefaultBarThickness = 16d;
    private const double TransposedBarThickness = 17d;
    private const double GroupGap = 10d;
    private const double BarGap = 3d;
    private const double PairGap = 1d;
    private const double MinValueLength = 3d;
    private const double LabelFontSize = 13d;
    private const double DealtLabelOpacity = 0.4d;
    private const double InspectedRingOpacity = 0.55d;

    private static readonly Typeface LabelTypeface = new(GlobalFonts.Montserrat, weight: FontWeight.SemiBold);

    private static readonly CornerRadius BarRadius = new(2);

    public static readonly StyledProperty<TurnHeatmapChartGrouping> GroupingProperty =
        AvaloniaProperty.Register<TurnHeatmapChart, TurnHeatmapChartGrouping>(nameof(Grouping), TurnHeatmapChartGrouping.Suits);

    public static readonly StyledProperty<bool> IsTransposedProperty =
        AvaloniaProperty.Register<TurnHeatmapChart, bool>(nameof(IsTransposed));

    public static readonly StyledProperty<string?> InspectedCardProperty =
        AvaloniaProperty.Register<TurnHeatmapChart, string?>(nameof(InspectedCard));

    public static readonly StyledProperty<IBrush?> HeaderForegroundProperty =
        AvaloniaProperty.Register<TurnHeatmapChart, IBrush?>(nameof(HeaderForeground));

    static TurnHeatmapChart()
    {
        AffectsRender<TurnHeatmapChart>(GroupingProperty, IsTransposedProperty, InspectedCardProperty, HeaderForegroundProperty);
        // Only grouping and orientation change the group size, label band depth and bar thickness,
        // so only these two trigger a new measure. The inspected card and header brush only need a
        // redraw.
        AffectsMeasure<TurnHeatmapChart>(GroupingProperty, IsTransposedProperty);
    }

    public TurnHeatmapChartGrouping Grouping
    {
        get => GetValue(GroupingProperty);
        set => SetValue(GroupingProperty, value);
    }

    public bool IsTransposed
    {
        get => GetValue(IsTransposedProperty);
        set => SetValue(IsTransposedProperty, value);
    }

    /// <summary>
    /// Card ringed at reduced opacity when it is not the current one. Null when none.
    /// </summary>
    public string? InspectedCard
    {
        get => GetValue(InspectedCardProperty);
        set => SetValue(InspectedCardProperty, value);
    }

    public IBrush? HeaderForeground
    {
        get => GetValue(HeaderForegroundProperty);
        set => SetValue(HeaderForegroundProperty, value);
    }

    /// <summary>
    /// The base class reads this flag, and here it simply follows the orientation.
    /// </summary>
    protected override bool PlacesTipBelow => IsTransposed;

    private bool IsByRank => Grouping == TurnHeatmapChartGrouping.Ranks;

    private int GroupSize => IsByRank ? "shdc".Length : "23456789TJQKA".Length;

    /// <summary>
    /// Rank grouping adds a second band beyond the card labels for the per-group rank text, so the
    /// total is 40 instead of 22.
    /// </summary>
    private double LabelsSize => IsByRank ? RankBand + LabelBand : LabelBand;

    private int SlotCount => Cells?.Count ?? 0;

    /// <summary>
    /// Horizontal bars have a fixed 17px thickness per slot, so the height is exact and the width
    /// fills what is offered. Vertical bars take the offered width. Their height is at least 120px
    /// of bar plus the labels, or 260px plus labels when the space is unbounded.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        if (IsTransposed)
        {
            return new Size(
                double.IsInfinity(availableSize.Width) ? LabelsSize + DefaultBarLength : availableSize.Width,
                SlotCount * TransposedBarThickness + Gaps());
        }

        return new Size(
            double.IsInfinity(availableSize.Width) ? SlotCount * DefaultBarThickness + Gaps() : availableSize.Width,
            double.IsInfinity(availableSize.Height)
                ? DefaultBarLength + LabelsSize
                : Math.Max(availableSize.Height, MinChartBarLength + LabelsSize));
    }

    public override void Render(DrawingContext context)
    {
        // Hit targets are cleared before the empty-input exit, so hovering cannot find bars from
        // an earlier render.
        ClearHitTargets();

        var cells = Cells;
        if (cells is null || cells.Count <= 0)
        {
            return;
        }

        var length = (IsTransposed ? Bounds.Width : Bounds.Height) - LabelsSize;
        // Vertical bars share out the width left after the gaps. For example, a width of 500 with
        // 52 suit-grouped cells gives (500 - 174) / 52 ≈ 6.27px per bar.
        var thickness = IsTransposed ? TransposedBarThickness : (Bounds.Width - Gaps()) / cells.Count;
        if (length <= 0 || thickness <= 0)
        {
            return;
        }

        // A transparent fill over the whole bounds lets pointer input land on the control even
        // between bars.
        context.FillRectangle(Brushes.Transparent, new Rect(Bounds.Size));

        var ring = new Pen(RingBrush, 2);
        var ringInset = new Pen(RingInsetBrush, 1);
        var position = 0d;
        for (var start = 0; start < cells.Count; start += GroupSize)
        {
            var groupStart = position;
            var end = Math.Min(start + GroupSize, cells.Count);
            for (var i = start; i < end; i++)
            {
                var cell = cells[i];
                var bar = IsTransposed
                    ? new Rect(LabelsSize, position, length, thickness)
                    : new Rect(position, 0, thickness, length);

                DrawLabel(context, cell, bar, length);

                if (cell.Bands.Count > 0)
                {
                    DrawValueBars(context, cell.Bands, bar);
                }
                else if (cell.Segments.Count > 0)
                {
                    // The clip gives the square stacked segments the bar's rounded corners. Band
                    // bars draw their own rounded rectangles, so they need no clip.
                    using var clip = context.PushClip(new RoundedRect(bar, BarRadius));
                    DrawStack(context, cell.Segments, bar);
                }

                if (cell.IsCurrent)
                {
                    DrawRing(context, bar, ring, ringInset);
                }
                else if (cell.Card == InspectedCard)
                {
                    // An inspected card that is not current gets the same ring drawn at 55%
                    // opacity.
                    using var subdued = context.PushOpacity(InspectedRingOpacity);
                    DrawRing(context, bar, ring, ringInset);
                }

                if (cell.Card == VisibleFocusCard)
                {
                    // The focus ring sits over the 20px card label band, just beside the bar,
                    // rather than around the bar itself.
                    DrawFocusRing(
                        context,
                        IsTransposed
                            ? new Rect(LabelsSize - LabelBand + 1d, bar.Y, 20, bar.Height)
                            : new Rect(bar.X, length + 1d, bar.Width, 20));
                }

                // The 3px gap between bars becomes group separation at the group boundaries.
                var lead = i == 0 ? 0 : (i == start ? GroupGap : BarGap) / 2;
                // Each hover slot reaches halfway into the neighbouring gaps: 1.5px between bars,
                // 5px at a group boundary, and nothing past the first and last bar.
                var trail = i == cells.Count - 1 ? 0 : (i == end - 1 ? GroupGap : BarGap) / 2;
                AddHitTarget(HitSlot(bar, lead, trail), cell);
                position += thickness + BarGap;
            }

            if (IsByRank)
            {
                // The position now includes one trailing BarGap, so subtracting it gives the
                // group's true end. The group's first cell supplies the rank text.
                DrawRankLabel(context, cells[start].Rank, (groupStart + position - BarGap) / 2, length);
            }

            // This swaps the last bar's 3px gap for the 10px group gap.
            position += GroupGap - BarGap;
        }
    }

    private static void DrawRing(DrawingContext context, Rect bar, Pen ring, Pen inset)
    {
        // A 1px inset line sits on the bar's edge, with a 2px ring 2px outside it.
        context.DrawRectangle(null, inset, new RoundedRect(bar.Inflate(0.5), BarRadius));
        context.DrawRectangle(null, ring, new RoundedRect(bar.Inflate(2), BarRadius));
    }

    private void DrawStack(DrawingContext context, IReadOnlyList<TurnHeatmapSegment> segments, Rect bar)
    {
        // Segments share the bar in proportion to weight. A zero or negative total draws nothing
        // and also avoids a division by zero.
        var total = segments.Sum(static segment => segment.Weight);
        if (total <= 0)
        {
            return;
        }

        var position = 0d;
        for (var i = 0; i < segments.Count; i++)
        {
            // Vertical bars are filled top-down from the last segment, so the first one sits at the bottom.
            var index = IsTransposed ? i : segments.Count - 1 - i;
            // For example, weights 1 and 3 on a 200px vertical bar: the total is 4, so segment 1
            // fills the top 150px and segment 0 the bottom 50px. Non-positive lengths are skipped
            // without moving the position.
            var length = segments[index].Weight / total * (IsTransposed ? bar.Width : bar.Height);
            if (length <= 0)
            {
                continue;
            }

            var rect = IsTransposed
                ? new Rect(bar.X + position, bar.Y, length, bar.Height)
                : new Rect(bar.X, bar.Y + position, bar.Width, length);
            context.FillRectangle(segments[index].Brush, rect);
            position += length;
        }
    }

    private void DrawValueBars(DrawingContext context, IReadOnlyList<TurnHeatmapBand> bands, Rect slot)
    {
        var fullLength = IsTransposed ? slot.Width : slot.Height;
        // The caller only passes a non-empty band list, so the division is safe. For example, two
        // bands in a 16px slot are (16 - 1) / 2 = 7.5px each.
        var pairThickness = ((IsTransposed ? slot.Height : slot.Width) - PairGap * (bands.Count - 1)) / bands.Count;
        for (var i = 0; i < bands.Count; i++)
        {
            // Level scales the full slot length, with a minimum of 3px so a zero level still shows
            // a stub.
            var barLength = Math.Max(bands[i].Level * fullLength, MinValueLength);
            var offset = i * (pairThickness + PairGap);
            var value = IsTransposed
                ? new Rect(slot.X, slot.Y + offset, barLength, pairThickness)
                : new Rect(slot.X + offset, slot.Bottom - barLength, pairThickness, barLength);
            context.DrawRectangle(bands[i].Brush, null, new RoundedRect(value, BarRadius));
        }
    }

    private void DrawLabel(DrawingContext context, TurnHeatmapCell cell, Rect bar, double length)
    {
        // When grouped by rank, the label is the index text without its first character; when
        // grouped by suit, it is the rank character. Either way it is tinted by suit.
        var label = Build(IsByRank ? cell.IndexText[1..] : cell.Rank.ToString(), SuitBrush(cell.Suit, HeaderForeground));
        // Dealt cells have their label dimmed to 40% opacity.
        using (context.PushOpacity(cell.IsDealt ? DealtLabelOpacity : 1d))
        {
            DrawCentered(
                context,
                label,
                IsTransposed
                    ? new Point(LabelsSize - LabelBand / 2, bar.Center.Y)
                    : new Point(bar.Center.X, length + LabelBand / 2));
        }
    }

    private void DrawRankLabel(DrawingContext context, char rank, double groupCenter, double length)
    {
        var label = Build(rank.ToString(), HeaderForeground);
        DrawCentered(
            context,
            label,
            IsTransposed
                ? new Point(RankBand / 2, groupCenter)
                : new Point(groupCenter, length + LabelBand + RankBand / 2));
    }

    // Grows the hover slot over the gaps beside the bar and over its card label, so moving
    // across a gap keeps hovering this bar rather than clearing the tooltip.
    private Rect HitSlot(Rect bar, double lead, double trail)
    {
        if (!IsTransposed)
        {
            // Vertical slots extend down over the 22px label band, while horizontal slots extend
            // left over it.
            return new Rect(bar.X - lead, bar.Y, bar.Width + lead + trail, bar.Height + LabelBand);
        }

        return new Rect(bar.X - LabelBand, bar.Y - lead, bar.Width + LabelBand, bar.Height + lead + trail);
    }

    private double Gaps()
    {
        if (SlotCount == 0)
        {
            return 0;
        }

        // The group count rounds up. For example, 52 cells in runs of 13 form 4 groups, giving (52
        // - 4) × 3 + 3 × 10 = 174px. In runs of 4 they form 13 groups, giving 39 × 3 + 12 × 10 =
        // 237px.
        var groups = (SlotCount + GroupSize - 1) / GroupSize;
        return (SlotCount - groups) * BarGap + (groups - 1) * GroupGap;
    }

    private static FormattedText Build(string text, IBrush foreground) =>
        new(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, LabelTypeface, LabelFontSize, foreground);

    private static void DrawCentered(DrawingContext context, FormattedText text, Point center) =>
        context.DrawText(text, new Point(center.X - text.Width / 2, center.Y - text.Height / 2));
}
