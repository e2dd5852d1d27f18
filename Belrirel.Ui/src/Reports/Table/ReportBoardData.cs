using System.Linq;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// The immutable value the board axis feeds the whole grid: one dealt flop, its symmetry
/// multiplicity and the per-board series the renderer reads.
///
/// The two arities: an EVAL-mode fetch yields :eager (quantized action frequencies, the per-action
/// EV columns as centichips, the per-board OOP/IP EV scalars and 16-bit equity codes); a HAND-mode
/// fetch yields :hand_agg (the per-action frequencies as plain shares, nullable centichip EVs and
/// nullable equity codes). Both convert here into chips and 0.0..1.0 shares and carry the per-board
/// reach, root reach and matchup scalars.
/// </summary>
public sealed record ReportBoardData
{
    // The wires' fixed quantization scales.
    private const double QuantizedShare = 65535.0;
    /// <summary>
    /// Example: 250 centichips give 2.5 chips. Both scales are shared by FromEager and FromHandAgg.
    /// </summary>
    private const double CentichipsPerChip = 100.0;

    /// <summary>Runtime index in the evaluated set's order.</summary>
    public required int Index { get; init; }

    /// <summary>The dealt board as read from the boards response.</summary>
    public required string Board { get; init; }

    /// <summary>Deal multiplicity from the boards response; 1 where the response carries none.</summary>
    public required byte IsoWeight { get; init; }

    /// <summary>0.0..1.0 per model action index (the decoded 16-bit codes on :eager, the supplied
    /// shares on :hand_agg). Multiply by <see cref="GlobalReach"/> for the mass-weighted global share.</summary>
    public required double[] ActionFrequencies { get; init; }

    /// <summary>Conditional action EV in chips per model action index; null where the action's cell
    /// is absent at this board.</summary>
    public required double?[] ActionEvChips { get; init; }

    /// <summary>EV for the OOP acting seat: centichips as supplied, then /100.</summary>
    public double? EvOopChips { get; init; }

    /// <summary>EV for the IP acting seat: centichips as supplied, then /100.</summary>
    public double? EvIpChips { get; init; }

    /// <summary>Equity for the OOP acting seat, decoded from its 16-bit code.</summary>
    public double? EqOop { get; init; }

    /// <summary>Same as <see cref="EqOop"/>, for the IP acting seat.</summary>
    public double? EqIp { get; init; }

    /// <summary>Per-board OOP reach.</summary>
    public double ReachOop { get; init; }

    /// <summary>Same, for the IP seat.</summary>
    public double ReachIp { get; init; }

    /// <summary>Per-board OOP solve-root reach.</summary>
    public double RootReachOop { get; init; }

    /// <summary>Same, IP seat.</summary>
    public double RootReachIp { get; init; }

    /// <summary>Per-board OOP-vs-IP matchup reach.</summary>
    public double Matchup { get; init; }

    /// <summary>The report's global reach for one actor seat - per-board reach over the seat's
    /// solve-root reach. A zero root (a degenerate solve) reads as zero mass rather than dividing
    /// by zero.</summary>
    public double GlobalReach(bool oop)
    {
        double reach = oop ? ReachOop : ReachIp;
        double root = oop ? RootReachOop : RootReachIp;

        // Any non-positive root reads as zero mass, not only exact zero. Example: reach 0.12 over
        // root 0.48 gives 0.25.
        return root > 0 ? reach / root : 0;
    }

    /// <summary>Whether the board carries live mass: under a hand selection either seat's reach
    /// must be positive; otherwise the matchup reach must be positive.</summary>
    public bool HasMass(bool isHandSelection) => isHandSelection
        ? ReachOop > 0 || ReachIp > 0
        : Matchup > 0;

    /// <summary>
    /// Out-of-range action index reads as zero frequency rather than throwing. Example: reach 0.3
    /// over root 0.6 gives global reach 0.5; a frequency of 0.4 then yields 0.2.
    /// </summary>
    public double GlobalActionFrequency(int actionIndex, bool actorIsOop)
        => GlobalReach(actorIsOop) * (actionIndex < ActionFrequencies.Length ? ActionFrequencies[actionIndex] : 0);

    /// <summary>The :eager->board-axis conversion: every parallel array read per board, with the
    /// quantized shares divided by 65535 and the centichips divided by 100. Missing cells fall back
    /// to neutral values.</summary>
    public static System.Collections.Generic.IReadOnlyList<ReportBoardData> FromEager(
        Belrirel.Api.Contracts.Reports.FlopReportEagerResponse eager,
        Belrirel.Api.Contracts.Reports.FlopReportBoardsResponse boards)
    {
        // The action count comes from the frequency columns alone. EV columns beyond it are never
        // read, and a missing EV column leaves that action's EV null on every board.
        int actions = eager.FreqU16.Count;
        // The row count follows eager.BoardCount, not the boards response. A shorter boards
        // response gets the fallback cards and an IsoWeight of 1. Unlike :hand_agg, missing EV and
        // equity scalars here read as 0, never null. Example: a frequency code of 65535 gives 1.0,
        // and -1250 centichips give -12.5 chips.
        return System.Linq.Enumerable.Range(0, eager.BoardCount).Select(b => new ReportBoardData
        {
            Index = b,
            Board = At(boards.Cards, b, string.Empty),
            IsoWeight = At(boards.IsoWeight, b, (byte)1),
            ActionFrequencies = System.Linq.Enumerable.Range(0, actions).Select(a => At(eager.FreqU16[a], b, (ushort)0) / QuantizedShare).ToArray(),
            ActionEvChips = System.Linq.Enumerable.Range(0, actions).Select(a => Chips(Column(eager.ActionEvCc, a), b)).ToArray(),
            EvOopChips = At(eager.EvOopCc, b, 0) / CentichipsPerChip,
            EvIpChips = At(eager.EvIpCc, b, 0) / CentichipsPerChip,
            EqOop = At(eager.EqOopU16, b, (ushort)0) / QuantizedShare,
            EqIp = At(eager.EqIpU16, b, (ushort)0) / QuantizedShare,
            ReachOop = At(eager.ReachOop, b, 0.0),
            ReachIp = At(eager.ReachIp, b, 0.0),
            RootReachOop = At(eager.RootReachOop, b, 0.0),
            RootReachIp = At(eager.RootReachIp, b, 0.0),
            Matchup = At(eager.Matchup, b, 0.0)
        }).ToList();
    }

    /// <summary>The :hand_agg->board-axis conversion: per-action frequencies are taken as supplied
    /// (no quantization division); the EVs are nullable centichips and the equities nullable 16-bit
    /// codes, with absence propagating as null.</summary>
    public static System.Collections.Generic.IReadOnlyList<ReportBoardData> FromHandAgg(
        Belrirel.Api.Contracts.Reports.FlopReportHandAggResponse handAgg,
        Belrirel.Api.Contracts.Reports.FlopReportBoardsResponse boards)
    {
        // The action count comes from Freq. Its values are already shares, so they are not divided
        // by 65535.
        int actions = handAgg.Freq.Count;
        // Row count follows handAgg.BoardCount. Missing EV and equity cells stay null here instead
        // of becoming 0, so the two arities differ on absent scalars.
        return System.Linq.Enumerable.Range(0, handAgg.BoardCount).Select(b => new ReportBoardData
        {
            Index = b,
            Board = At(boards.Cards, b, string.Empty),
            IsoWeight = At(boards.IsoWeight, b, (byte)1),
            ActionFrequencies = System.Linq.Enumerable.Range(0, actions).Select(a => At(handAgg.Freq[a], b, 0.0)).ToArray(),
            ActionEvChips = System.Linq.Enumerable.Range(0, actions).Select(a => Chips(At(Column(handAgg.ActionEvCc, a), b, null))).ToArray(),
            EvOopChips = Chips(At(handAgg.EvOopCc, b, null)),
            EvIpChips = Chips(At(handAgg.EvIpCc, b, null)),
            EqOop = Share(At(handAgg.EqOopU16, b, null)),
            EqIp = Share(At(handAgg.EqIpU16, b, null)),
            ReachOop = At(handAgg.ReachOop, b, 0.0),
            ReachIp = At(handAgg.ReachIp, b, 0.0),
            RootReachOop = At(handAgg.RootReachOop, b, 0.0),
            RootReachIp = At(handAgg.RootReachIp, b, 0.0),
            Matchup = At(handAgg.Matchup, b, 0.0)
        }).ToList();
    }

    /// <summary>Centichips -> chips; absence propagates (a scalar/cell the producer left null).</summary>
    private static double? Chips(int? centichips) => centichips is { } c ? c / CentichipsPerChip : null;

    /// <summary>16-bit hand_agg share code -> 0.0..1.0 share; absence propagates.</summary>
    private static double? Share(ushort? quantized) => quantized is { } q ? q / QuantizedShare : null;

    /// <summary>One board cell of a per-action EV column - centichips->chips; null where the index
    /// is out of range.</summary>
    private static double? Chips(System.Collections.Generic.IReadOnlyList<int> centichips, int index)
        => index >= 0 && index < centichips.Count ? centichips[index] / CentichipsPerChip : null;

    /// <summary>Per-action column; empty where the action index is out of range.</summary>
    private static System.Collections.Generic.IReadOnlyList<T> Column<T>(
        System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<T>> columns, int action)
        => action >= 0 && action < columns.Count ? columns[action] : System.Array.Empty<T>();

    /// <summary>Per-board parallel array read; an out-of-range index yields the fallback.</summary>
    private static T At<T>(System.Collections.Generic.IReadOnlyList<T> values, int index, T fallback)
        => index >= 0 && index < values.Count ? values[index] : fallback;
}
