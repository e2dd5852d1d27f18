/*
 * Paints one row of a daily history list, or its column header, straight onto a drawing context
 * from a TeltetecDayRowViewModel. Render picks the Regular or Compact metrics, draws either the
 * header labels or the row's cells, and stores where the play/view link landed in _viewLinkRect.
 * The pointer-move and tap handlers hit-test against that stored rect to switch the hover colour
 * and to raise the bubbling OpenRequested event, so a link can only be hit after a paint has
 * placed it. Constant label text goes through a small static FormattedText cache that all
 * instances share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.PlayerInsights.Teltetec;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>
/// One row of the Teltetec History list: a ruled line across the top of the row, the date,
/// a score ring with its score number in the centre, the attempt result, and the rating chip.
/// The play/view link is drawn on days that have one; days with no teltetec record carry none.
/// </summary>
/// <remarks>
/// Painted in code rather than composed out of <c>Border</c>s: static label text is cached,
/// and the link is hit-tested in code instead of hosting a button.
/// </remarks>
public sealed class TeltetecDayRowControl : Avalonia.Controls.Control
{
    /// <summary>
    /// A fixed layout set. The X values are the left edges of the columns, measured from the row's
    /// left side, and the Size values are font sizes. IsCompact chooses between the two presets on
    /// every paint.
    /// </summary>
    private readonly struct Metrics
    {
        public static readonly Metrics Regular = new()
        {
            RowPad = 24,
            DayX = 24,
            ScoreX = 190,
            ResultX = 300,
            RatingX = 430,
            DaySize = 16,
            SubSize = 12,
            ResultSize = 18,
            LinkSize = 16,
            HeaderSize = 14,
            RingDiameter = 48,
            RingThickness = 3,
            RingScoreSize = 16
        };

        public static readonly Metrics Compact = new()
        {
            RowPad = 4,
            DayX = 4,
            ScoreX = 88,
            ResultX = 148,
            RatingX = 210,
            DaySize = 12,
            SubSize = 12,
            ResultSize = 12,
            LinkSize = 14,
            HeaderSize = 12,
            RingDiameter = 28,
            RingThickness = 2,
            RingScoreSize = 11
        };

        /// <summary>
        /// RowPad is read only as the right inset for the link. In both presets the left inset is
        /// DayX, which holds the same value.
        /// </summary>
        public required double RowPad { get; init; }
        public required double DayX { get; init; }
        public required double ScoreX { get; init; }
        public required double ResultX { get; init; }
        public required double RatingX { get; init; }
        public required double DaySize { get; init; }
        public required double SubSize { get; init; }
        public required double ResultSize { get; init; }
        public required double LinkSize { get; init; }
        public required double HeaderSize { get; init; }
        /// <summary>
        /// RingDiameter is the ring's outer size, stroke included. DrawScoreRing subtracts
        /// RingThickness to get the path radius.
        /// </summary>
        public required double RingDiameter { get; init; }
        public required double RingThickness { get; init; }
        public required double RingScoreSize { get; init; }
    }

    // Resolved once so the draw path does no resource lookups.
    private static readonly ImmutableSolidColorBrush TextPrimary = Brush("#F0F0F4");
    private static readonly ImmutableSolidColorBrush TextMuted = Brush("#717193");
    private static readonly ImmutableSolidColorBrush Result = Brush("#C7C7D6");
    private static readonly ImmutableSolidColorBrush EmDash = Brush("#5A5A77");
    private static readonly ImmutableSolidColorBrush Separator = Brush("#252531");
    private static readonly ImmutableSolidColorBrush RingTrack = Brush("#2E2E3D");
    /// <summary>
    /// Render swaps Link and LinkHover according to _viewHover.
    /// </summary>
    private static readonly ImmutableSolidColorBrush Link = Brush("#893C95");
    private static readonly ImmutableSolidColorBrush LinkHover = Brush("#A564B8");

    private static readonly Typeface Medium = new(
        GlobalFonts.Montserrat,
        FontStyle.Normal,
        FontWeight.Medium);

    private static readonly Typeface SemiBold = new(
        GlobalFonts.Montserrat,
        FontStyle.Normal,
        FontWeight.SemiBold);

    private static readonly Cursor HandCursor = new(StandardCursorType.Hand);

    #region Formatted text cache

    /// <summary>
    /// Caps the number of cached entries. Once the cap is reached, nothing is evicted; Build just
    /// stops storing new keys.
    /// </summary>
    private const int CacheCapacity = 64;

    /// <summary>
    /// The key holds the typeface, size and brush along with the string, because the same text
    /// drawn in a different style needs its own FormattedText. Every cached call passes one of the
    /// static brush fields.
    /// </summary>
    private static readonly Dictionary<(string, Typeface, double, IBrush), FormattedText> FormattedTextCache = new();

    #endregion

    /// <summary>
    /// A change to Row only repaints and never re-measures, because the height depends only on
    /// IsCompact and IsHeader.
    /// </summary>
    public static readonly StyledProperty<TeltetecDayRowViewModel?> RowProperty =
        AvaloniaProperty.Register<TeltetecDayRowControl, TeltetecDayRowViewModel?>(nameof(Row));

    public static readonly StyledProperty<bool> IsCompactProperty =
        AvaloniaProperty.Register<TeltetecDayRowControl, bool>(nameof(IsCompact));

    public static readonly StyledProperty<bool> IsHeaderProperty =
        AvaloniaProperty.Register<TeltetecDayRowControl, bool>(nameof(IsHeader));

    /// <summary>
    /// The event bubbles, so one handler on a list container can serve taps from every row.
    /// </summary>
    public static readonly RoutedEvent<RoutedEventArgs> OpenRequestedEvent =
        RoutedEvent.Register<TeltetecDayRowControl, RoutedEventArgs>(
            nameof(OpenRequested),
            RoutingStrategies.Bubble);

    /// <summary>
    /// This is the link's hit rect from the last paint, in this control's coordinates. It is a
    /// default empty rect whenever no link was drawn.
    /// </summary>
    private Rect _viewLinkRect;
    /// <summary>
    /// Tracks whether the pointer is over the link. The next paint reads it to pick the link brush.
    /// </summary>
    private bool _viewHover;

    public TeltetecDayRowViewModel? Row
    {
        get => GetValue(RowProperty);
        set => SetValue(RowProperty, value);
    }

    public bool IsCompact
    {
        get => GetValue(IsCompactProperty);
        set => SetValue(IsCompactProperty, value);
    }

    public bool IsHeader
    {
        get => GetValue(IsHeaderProperty);
        set => SetValue(IsHeaderProperty, value);
    }

    /// <summary>
    /// Raised when the play/view link is tapped. Only rows that carry a link raise it.
    /// </summary>
    public event EventHandler<RoutedEventArgs> OpenRequested
    {
        add => AddHandler(OpenRequestedEvent, value);
        remove => RemoveHandler(OpenRequestedEvent, value);
    }

    static TeltetecDayRowControl()
    {
        // Any of these three properties changes what gets painted.
        AffectsRender<TeltetecDayRowControl>(
            RowProperty, IsCompactProperty, IsHeaderProperty);

        // Row is left out here because the measured size never depends on it.
        AffectsMeasure<TeltetecDayRowControl>(
            IsCompactProperty, IsHeaderProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // With unbounded width, as in a horizontal scroller, the width falls back to 320. The
        // height is fixed: a header is 32 in compact mode and 80 otherwise, and a row is 36
        // compact and 80 otherwise.
        var width = double.IsInfinity(availableSize.Width) ? 320 : availableSize.Width;
        var height = IsHeader
            ? IsCompact ? 32d : 80
            : IsCompact ? 36d : 80;
        return new Size(width, height);
    }

    public override void Render(DrawingContext context)
    {
        // Reset first, so a header or an empty row keeps no stale hit rect from the content
        // painted before.
        _viewLinkRect = default;

        var metrics = IsCompact ? Metrics.Compact : Metrics.Regular;

        if (IsHeader)
        {
            RenderHeader(context, metrics);
            return;
        }

        // With no view model the row paints nothing, and the rect stays empty.
        if (Row is not { } row)
        {
            return;
        }

        _viewLinkRect = RenderRow(context, row, metrics);
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);

        // Headers and rows without link text never count as hovering, even if the empty rect test
        // would somehow pass.
        var onLink = !IsHeader && Row?.LinkText is not null
            && _viewLinkRect.Contains(e.GetPosition(this));

        Cursor = onLink ? HandCursor : null;

        // Repaint only when the hover state flips, not on every pointer move.
        if (onLink != _viewHover)
        {
            _viewHover = onLink;
            InvalidateVisual();
        }
    }

    protected override void OnPointerExited(PointerEventArgs e)
    {
        base.OnPointerExited(e);

        // Leaving the control clears the hover colour that the last move may have set.
        if (_viewHover)
        {
            _viewHover = false;
            InvalidateVisual();
        }
    }

    public TeltetecDayRowControl()
    {
        // The tap handler is registered through ScrollCoasting.AddTappedHandler rather than by
        // overriding a tap method.
        ScrollCoasting.AddTappedHandler(this, OnTapped);
    }

    private void OnTapped(object? sender, TappedEventArgs e)
    {
        // Uses the same guard as hovering: no header, and only rows that carry link text.
        if (IsHeader || Row?.LinkText is null)
        {
            return;
        }

        if (_viewLinkRect.Contains(e.GetPosition(this)))
        {
            RaiseEvent(new RoutedEventArgs(OpenRequestedEvent));
            // Marking the tap handled keeps it from reaching other handlers once the link has
            // consumed it.
            e.Handled = true;
        }
    }

    private void RenderHeader(DrawingContext ctx, Metrics m)
    {
        // Header labels are centred vertically and use the cache, since these four strings never
        // change.
        var yHeader = Bounds.Height / 2d;
        DrawText(ctx, "Day", m.DayX, yHeader, Medium, m.HeaderSize, TextMuted, cache: true);
        DrawText(ctx, "Score", m.ScoreX, yHeader, Medium, m.HeaderSize, TextMuted, cache: true);
        DrawText(ctx, "Result", m.ResultX, yHeader, Medium, m.HeaderSize, TextMuted, cache: true);
        DrawText(ctx, "Rating", m.RatingX, yHeader, Medium, m.HeaderSize, TextMuted, cache: true);
    }

    /// <returns>The play/view link's hit rect in this row's coordinates, or an empty rect
    /// when the row carries no link.</returns>
    private Rect RenderRow(DrawingContext ctx, TeltetecDayRowViewModel row, Metrics m)
    {
        var width = Bounds.Width;
        // Every cell is drawn centred on this Y.
        var centreY = Bounds.Height / 2d;

        // The separator spans the whole row so empty days read as a timeline, not as absent rows.
        ctx.DrawLine(
            new ImmutablePen(Separator, 1),
            new Point(0, 0.5),
            new Point(width, 0.5));

        // A day without activity draws the same cells at half opacity, so the columns still line
        // up.
        if (row.HasActivity)
        {
            RenderCells(ctx, row, m, centreY);
        }
        else
        {
            using (ctx.PushOpacity(0.5))
            {
                RenderCells(ctx, row, m, centreY);
            }
        }

        // No link text means an empty hit rect is returned, so taps and hover ignore the row.
        if (row.LinkText is not { } linkText)
        {
            return default;
        }

        var link = Build(linkText, Medium, m.LinkSize, _viewHover ? LinkHover : Link, cache: true);
        // The link is right-aligned. For example, with a width of 600, RowPad 24 and a link 50
        // wide, origin.X is 526, and the text is centred on centreY.
        var origin = new Point(width - m.RowPad - link.Width, centreY - (link.Height / 2d));
        ctx.DrawText(link, origin);

        // Generous hit area: 16px text alone is a miserable touch target.
        return new Rect(origin, new Size(link.Width, link.Height)).Inflate(new Thickness(6, 8));
    }

    private static void RenderCells(DrawingContext ctx, TeltetecDayRowViewModel row, Metrics m, double cy)
    {
        // The date label leads the row.
        DrawText(ctx, row.DateLabel, m.DayX, cy, Medium, m.DaySize, TextPrimary);

        // A day nobody scored at reads as an empty dash, never a "Missed" chip:
        // the ring and rating chip appear only once a day carries a score.
        if (row.HasActivity)
        {
            // The ring's left edge sits at ScoreX. Its centre is half a diameter to the right of
            // that.
            DrawScoreRing(ctx, row, m.ScoreX, cy, m);
        }
        else
        {
            // The empty-score dash is constant text, so it can be cached.
            DrawText(ctx, "—", m.ScoreX, cy, Medium, m.SubSize, EmDash, cache: true);
        }

        // ResultText is either the correct/total hands fraction or "Incomplete" or "Missed". It is
        // built fresh because it varies per row.
        DrawText(ctx, row.ResultText, m.ResultX, cy, Medium, m.ResultSize, Result);

        if (row.HasActivity)
        {
            // The chip reuses SubSize as its font size.
            DrawRatingChip(ctx, row, m.RatingX, cy, m.SubSize);
        }
    }

    /// <summary>
    /// The score ring: a track circle plus a progress arc stroked from 12
    /// o'clock around to <see cref="TeltetecDayRowViewModel.ScoreProgress"/>. Zero draws the
    /// bare track.
    /// </summary>
    private static void DrawScoreRing(
        DrawingContext ctx,
        TeltetecDayRowViewModel row,
        double x,
        double cy,
        Metrics m)
    {
        var diameter = m.RingDiameter;
        var thickness = m.RingThickness;
        // The stroke straddles the path, so the radius is taken to the stroke's middle. For
        // Regular, (48 − 3) / 2 = 22.5, which puts the outer edge at 24, exactly half the
        // diameter.
        var radius = (diameter - thickness) / 2d;
        var centre = new Point(x + diameter / 2d, cy);

        ctx.DrawEllipse(
            null,
            new ImmutablePen(RingTrack, thickness),
            centre,
            radius,
            radius);

        var stroke = RingStroke(row.ActivityTone);
        // Clamping keeps a score outside 0–100 from over- or under-drawing the arc.
        var progress = Math.Clamp(row.ScoreProgress, 0d, 1d);

        if (progress > 0d)
        {
            var arcPen = new ImmutablePen(stroke, thickness, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);

            // A full score is drawn as a whole ellipse, because an arc whose end point equals its
            // start point draws nothing.
            if (progress >= 1d)
            {
                ctx.DrawEllipse(null, arcPen, centre, radius, radius);
            }
            else
            {
                ctx.DrawGeometry(null, arcPen, BuildArc(centre, radius, progress));
            }
        }

        var scoreText = Build(row.ScoreText, SemiBold, m.RingScoreSize, TextPrimary);

        // Shrink rather than clip if a score string ever runs wider than the hole.
        var available = diameter - (thickness * 2) - 4;
        if (scoreText.Width > available)
        {
            // The font is scaled by available/width. For example, a Compact score 25 wide at size
            // 11 is rebuilt at 11 × 20 / 25 = 8.8.
            scoreText = Build(
                row.ScoreText,
                SemiBold,
                m.RingScoreSize * (available / scoreText.Width),
                TextPrimary);
        }

        // The score text is centred on the ring's centre on both axes.
        ctx.DrawText(scoreText, new Point(
            centre.X - (scoreText.Width / 2d),
            centre.Y - (scoreText.Height / 2d)));
    }

    private static void DrawRatingChip(DrawingContext ctx, TeltetecDayRowViewModel row, double x, double cy, double fontSize)
    {
        // Chip colours come from fixed hex values here, not the theme keys used by
        // TeltetecHistoryInsightsConverters, so changing one does not change the other.
        var label = Build(row.RatingLabel, Medium, fontSize, ChipForeground(row.ActivityTone));

        // The chip is 2 taller than its label and 16 wider, which gives 8 of padding on each side
        // to match the x + 8 text offset below. A corner radius of half the height makes it
        // pill-shaped.
        var chipHeight = label.Height + 2;
        var chipWidth = label.Width + 16;
        var chipRect = new Rect(x, cy - (chipHeight / 2d), chipWidth, chipHeight);
        var roundRect = new RoundedRect(chipRect, chipHeight / 2d);

        ctx.DrawRectangle(
            ChipBackground(row.ActivityTone),
            new ImmutablePen(ChipBorder(row.ActivityTone)),
            roundRect);

        ctx.DrawText(label, new Point(x + 8, cy - (label.Height / 2d)));
    }

    /// <summary>
    /// An untoned score falls back to the dash colour.
    /// </summary>
    private static ImmutableSolidColorBrush RingStroke(TeltetecActivityTone activityTone) => activityTone switch
    {
        TeltetecActivityTone.Perfect => Brush("#89E691"),
        TeltetecActivityTone.Good => Brush("#25B131"),
        TeltetecActivityTone.Fair => Brush("#EB9C00"),
        TeltetecActivityTone.Poor => Brush("#CE3636"),
        _ => EmDash
    };

    /// <summary>
    /// Good and Perfect share every chip colour, so their chips differ only in the label text.
    /// </summary>
    private static ImmutableSolidColorBrush ChipBackground(TeltetecActivityTone activityTone) => activityTone switch
    {
        TeltetecActivityTone.Good or TeltetecActivityTone.Perfect => Brush("#0B330E"),
        TeltetecActivityTone.Fair => Brush("#3D2900"),
        TeltetecActivityTone.Poor => Brush("#210808"),
        _ => Brush("#1F1F29")
    };

    private static ImmutableSolidColorBrush ChipBorder(TeltetecActivityTone activityTone) => activityTone switch
    {
        TeltetecActivityTone.Good or TeltetecActivityTone.Perfect => Brush("#5FDD6A"),
        TeltetecActivityTone.Fair => Brush("#FFB41F"),
        TeltetecActivityTone.Poor => Brush("#AA2929"),
        _ => Brush("#44445A")
    };

    /// <summary>
    /// Each call parses and allocates a new brush. None of these chip brushes is a static field.
    /// </summary>
    private static ImmutableSolidColorBrush ChipForeground(TeltetecActivityTone activityTone) => activityTone switch
    {
        TeltetecActivityTone.Good or TeltetecActivityTone.Perfect => Brush("#A5E288"),
        TeltetecActivityTone.Fair => Brush("#FFD685"),
        TeltetecActivityTone.Poor => Brush("#E28888"),
        _ => Brush("#AAAAC0")
    };

    /// <summary>
    /// Arc path spanning <paramref name="progress"/> × 360° starting at 12 o'clock
    /// and moving clockwise. Uses <see cref="SweepDirection.Clockwise"/> because screen Y
    /// points down.
    /// </summary>
    private static StreamGeometry BuildArc(Point center, double radius, double progress)
    {
        // The angle is in radians, measured from 12 o'clock. For example, progress 0.25 gives π/2,
        // and the end point works out to (cx + r, cy), which is 3 o'clock.
        var angle = progress * 2 * Math.PI;
        var start = new Point(center.X, center.Y - radius);
        var end = new Point(
            center.X + (radius * Math.Sin(angle)),
            center.Y - (radius * Math.Cos(angle)));

        var geometry = new StreamGeometry();
        using (var g = geometry.Open())
        {
            // The figure is unfilled and left open, so only the stroke is drawn and both round
            // caps show.
            g.BeginFigure(start, false);
            // isLargeArc turns on beyond half progress. At 0.75 the end point is 9 o'clock, and
            // only the large arc runs clockwise through 3 and 6 o'clock to reach it.
            g.ArcTo(
                end,
                new Size(radius, radius),
                rotationAngle: 0,
                isLargeArc: progress > 0.5,
                sweepDirection: SweepDirection.Clockwise);
            g.EndFigure(false);
        }

        return geometry;
    }

    private static void DrawText(
        DrawingContext ctx,
        string text,
        double x,
        double cy,
        Typeface tf,
        double size,
        IBrush brush,
        bool cache = false)
    {
        var fmt = Build(text, tf, size, brush, cache);
        // cy is the vertical centre, so the text's top is moved up by half its height.
        ctx.DrawText(fmt, new Point(x, cy - (fmt.Height / 2d)));
    }

    /// <remarks>
    /// Only static labels are cached; per-row text is built fresh each paint. The cache
    /// stops taking new entries once it holds <see cref="CacheCapacity"/> of them.
    /// </remarks>
    private static FormattedText Build(string text, Typeface tf, double size, IBrush brush, bool cache = false)
    {
        // Per-row text skips the cache and is built on every paint.
        if (!cache)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, tf, size, brush);
        }

        var key = (text, tf, size, brush);

        if (FormattedTextCache.TryGetValue(key, out var cached))
        {
            return cached;
        }

        var built = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, tf, size, brush);

        // Once the cache is full, new keys are still built and returned but are not stored.
        if (FormattedTextCache.Count < CacheCapacity)
        {
            FormattedTextCache[key] = built;
        }

        return built;
    }

    /// <summary>
    /// Each call parses the hex string and returns a new brush.
    /// </summary>
    private static ImmutableSolidColorBrush Brush(string hex) =>
        new(Avalonia.Media.Color.Parse(hex));
}
