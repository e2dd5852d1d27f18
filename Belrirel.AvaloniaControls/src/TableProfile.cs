using Avalonia;
using Avalonia.Controls;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Per-seat adjustment of a profile's defaults — the designer's escape hatch
/// for positions parametric geometry can't express. Any <c>null</c> field
/// keeps the computed position.
/// </summary>
public sealed class TableSeatOverride
{
    /// <summary>Seat count (the table's total, ME included) this applies to.</summary>
    public int SeatCount { get; set; }

    /// <summary>Seat index within that count; &lt; 0 = every seat at the count.</summary>
    public int Seat { get; set; } = -1;

    public Point? Pod { get; set; }
    public Point? Chips { get; set; }
    public Point? Button { get; set; }   // the dealer disc's own center
    public Dock? ChipsDock { get; set; }
    /// <summary>
    /// Unlike ButtonScale on the profile, this scales the pod, the chips and the button together.
    /// </summary>
    public double? Scale { get; set; }   // whole seat: pod, chips + button metrics

    /// <summary>
    /// SeatCount must equal the table's total exactly. A negative Seat matches every seat index at
    /// that count. Otherwise only the one index matches.
    /// </summary>
    internal bool Applies(int seatIndex, int seatCount) =>
        SeatCount == seatCount && (Seat < 0 || Seat == seatIndex);

    internal TableSeat ApplyTo(TableSeat seat)
    {
        // A set Scale replaces the seat's computed scale rather than multiplying it, so
        // distance-based parking no longer affects that seat. A null Scale keeps the computed
        // value.
        if (Scale is { } s) seat = seat with { Scale = s };
        // Override points replace the computed centers outright rather than being added as
        // offsets, so a point tuned for one seat count does not carry over to another.
        return seat with
        {
            PodCenter = Pod ?? seat.PodCenter,
            ChipsCenter = Chips ?? seat.ChipsCenter,
            ButtonCenter = Button ?? seat.ButtonCenter,
            ChipsDock = ChipsDock ?? seat.ChipsDock,
        };
    }
}

/// <summary>
/// Where the seats go for a table size, and how big the parts are. Pure
/// geometry data.
/// </summary>
public sealed class TableSeatProfile
{
    /// <summary>Felt ellipse center in client coordinates.</summary>
    public Point FeltCenter { get; set; }

    /// <summary>Felt ellipse semi axes.</summary>
    public Size FeltRadii { get; set; }

    public double DensityBias { get; set; }

    /// <summary>Points of the seat curve; the profile's content.</summary>
    [Content]
    public IList<Point> SeatCurve { get; } = [];

    /// <summary>Pod card outer size at scale 1.</summary>
    public Size PodSize { get; set; } = new(113.0, 158.0);

    /// <summary>Chips patch outer size, single VPP row.</summary>
    public Size ChipsSize { get; set; } = new(89.0, 35.0);

    /// <summary>Chips patch outer size with two VPP rows (Expert mode).</summary>
    public Size ChipsStackedSize { get; set; } = new(55.0, 69.0);

    /// <summary>Distance of the stack's VPP row from its pod card.</summary>
    public double ChipDistance { get; set; } = 130.0;

    /// <summary>Blend of a seat's radial and circular (tangent) component:
    /// 0 = radial, 0.5 = bisector, 1 = tangent.</summary>
    public double NormalBias { get; set; } = 0.5;

    public Size ButtonSize { get; set; } = new(20.0, 20.0);
    public double ButtonScale { get; set; } = 1.0;   // disc-only multiplier
    public double ButtonGap { get; set; } = 6.0;

    /// <summary>Minimum space between a chips patch's bar and its own pod.</summary>
    public double ChipPodGap { get; set; } = 4.0;

    /// <summary>
    /// Scale for the seats farthest from the hero's position. 1 = no parking.
    /// </summary>
    public double FarScale { get; set; } = 0.85;

    /// <summary>
    /// Scale for seats closest to the hero's position. 1 = no near parking.
    /// </summary>
    public double NearScale { get; set; } = 0.95;

    /// <summary>Exponent on the distance weight of the seat scaling: 1 = linear.</summary>
    public double ScaleGamma { get; set; } = 1.0;

    /// <summary>Scale for the bottom seat. NaN = no parking.</summary>
    public double BottomSeatScale { get; set; } = double.NaN;

    /// <summary>
    /// Rectangles (felt space, parent local) the seats must not overlap.
    /// </summary>
    public IList<Rect> Reserved { get; } = [];

    /// <summary>Per seat-count (and optionally seat) position tweaks.</summary>
    public IList<TableSeatOverride> Overrides { get; } = [];
}
