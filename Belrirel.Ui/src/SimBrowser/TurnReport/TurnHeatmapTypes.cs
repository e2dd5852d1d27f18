using Avalonia.Media;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// One proportional slice of a card's wedge — e.g. a single action's share of that
/// card's plays (or draws). The colour is baked to an immutable <see cref="IBrush"/>
/// once, so the many <c>Path</c> controls that reference it share a single instance.
/// </summary>
public sealed record TurnHeatmapSegment(Color Color, double Weight)
{
    /// <summary>
    /// Built once when the record is constructed; a with-expression copies this brush unchanged,
    /// even when it gives a new Color.
    /// </summary>
    public IBrush Brush { get; } = new SolidColorBrush(Color, 1.0).ToImmutable();
}

/// <summary>
/// One seat's contribution to a combo's per-player heat strip: the seat, whether it
/// is out of position, its colour, the level and the displayed value it stands for,
/// and the pre-baked immutable <see cref="Brush"/>/<see cref="Foreground"/> so the band
/// in the matrix cell shares frozen instances across every redraw.
/// </summary>
public sealed record TurnHeatmapBand(
    Poker.Enums.AbsolutePosition Seat,
    bool IsOop,
    Color Color,
    double Level,
    string Value)
{
    /// <summary>
    /// Like the segment brush, fixed at construction and carried over unchanged by
    /// with-expressions.
    /// </summary>
    public IBrush Brush { get; } = new SolidColorBrush(Color, 1.0).ToImmutable();

    public IBrush Foreground { get; } = TurnHeatmapPalette.TextFor(IsOop);
}

/// <summary>
/// One cell of the turn/river card heatmap: a single card, its status, whether it is
/// the current card, the action mix it drives (<see cref="Segments"/>), and the
/// per-seat colour bands (<see cref="Bands"/>).
/// </summary>
public sealed record TurnHeatmapCell(
    string Card,
    TurnHeatmapCellStatus Status,
    bool IsCurrent,
    IReadOnlyList<TurnHeatmapSegment> Segments,
    IReadOnlyList<TurnHeatmapBand> Bands,
    string Description,
    string TipCaption,
    IReadOnlyList<ReportHoverStat> TipStats)
{
    public bool HasSegments => Segments.Count > 0;

    public bool HasBands => Bands.Count > 0;

    /// <summary>
    /// Card is read as rank then suit; a string shorter than two characters throws here or in Suit.
    /// </summary>
    public char Rank => Card[0];

    public char Suit => Card[1];

    public bool IsDealt => Status == TurnHeatmapCellStatus.Dealt;

    /// <summary>Dealt cards cannot be chosen for this line; everything else is pickable.</summary>
    public bool IsPickable => Status != TurnHeatmapCellStatus.Dealt;

    public string IndexText => TurnHeatmapFormat.CardIndex(Card);

    /// <summary>
    /// Suit letters are matched lowercase and case-sensitively; any other suit character sets none
    /// of these flags.
    /// </summary>
    public bool IsHeart => Suit == 'h';

    public bool IsDiamond => Suit == 'd';

    public bool IsClub => Suit == 'c';
}
