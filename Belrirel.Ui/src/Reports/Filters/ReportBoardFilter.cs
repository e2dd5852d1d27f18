namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>
/// The board-texture filter axes - pairing, suit tone, and straight connectivity - plus a per-card axis per board rank (High/Mid/Low of the
/// flop), AND'd across axes and union within an axis.
/// </summary>
public sealed record ReportBoardFilterState
{
    /// <summary>The no-op filter - nothing selected anywhere.</summary>
    public static readonly ReportBoardFilterState Empty = new();

    /// <summary>
    /// Every axis defaults to an empty set, so a fresh instance equals Empty and GroupCount needs
    /// no null checks.
    /// </summary>
    public IReadOnlySet<ReportBoardPairing> Pairing { get; init; } = new HashSet<ReportBoardPairing>();

    public IReadOnlySet<ReportBoardTone> Tone { get; init; } = new HashSet<ReportBoardTone>();

    public IReadOnlySet<ReportBoardConnectivity> Connectivity { get; init; } = new HashSet<ReportBoardConnectivity>();

    /// <remarks>
    /// These three axes record the set of numeric rank values chosen for each board position (see <see cref="ReportBoardTexture.High"/>,
    /// <see cref="ReportBoardTexture.Mid"/> and <see cref="ReportBoardTexture.Low"/>).
    /// </remarks>
    public IReadOnlySet<int> HighCards { get; init; } = new HashSet<int>();

    public IReadOnlySet<int> MidCards { get; init; } = new HashSet<int>();

    public IReadOnlySet<int> LowCards { get; init; } = new HashSet<int>();

    /// <summary><see cref="Empty"/>-equivalent - nothing selected anywhere.</summary>
    public bool IsEmpty => GroupCount == 0;

    /// <summary>How many of the six axes (pairing, tone, connectivity, High, Mid, Low) currently have a selection.</summary>
    public int GroupCount =>
        (Pairing.Count > 0 ? 1 : 0) + (Tone.Count > 0 ? 1 : 0) + (Connectivity.Count > 0 ? 1 : 0)
        + (HighCards.Count > 0 ? 1 : 0) + (MidCards.Count > 0 ? 1 : 0) + (LowCards.Count > 0 ? 1 : 0);

    /// <summary>
    /// Value equality is overridden (rather than left to the record's default, which is reference equality on collections) so a fresh-but-equal-content
    /// state still compares equal. Compares only the sets' contents.
    /// </summary>
    public bool Equals (ReportBoardFilterState? other) =>
        other is not null
        && Pairing.SetEquals(other.Pairing)
        && Tone.SetEquals(other.Tone)
        && Connectivity.SetEquals(other.Connectivity)
        && HighCards.SetEquals(other.HighCards)
        && MidCards.SetEquals(other.MidCards)
        && LowCards.SetEquals(other.LowCards);

    /// <summary>See <see cref="Equals(ReportBoardFilterState?)"/> - hashes only collection <em>counts</em>, which is enough to be consistent with equality (equal content means equal count) without needing a content-sensitive hash per set.</summary>
    public override int GetHashCode () => HashCode.Combine(Pairing.Count, Tone.Count, Connectivity.Count, HighCards.Count, MidCards.Count, LowCards.Count);
}

/// <summary>
/// The three non-rank axis labels. Index i of each array corresponds to
/// <see cref="ReportBoardPairing"/>/<see cref="ReportBoardTone"/>/<see cref="ReportBoardConnectivity"/> label i.
/// </summary>
public static class ReportBoardTextureLabels
{
    public static readonly string[] Pairing = ["Unpaired", "Paired", "Trips"];
    public static readonly string[] Tone = ["Rainbow", "Two tone", "Monotone"];
    public static readonly string[] Connectivity = ["Connected", "Semi-connected", "Disconnected"];
}

/// <summary>
/// A decoded board texture - pairing, suit tone, connectivity and the flop's High/Mid/Low rank values, computed client-side.
/// <see cref="TryParse"/> decodes a flop string into one.
/// </summary>
public sealed record ReportBoardTexture (
    ReportBoardPairing Pairing,
    ReportBoardTone Tone,
    ReportBoardConnectivity Connectivity,
    int High,
    int Mid,
    int Low)
{
    /// <summary>
    /// Only single characters map, so '1' and '0' give -1 and a ten is written 'T'. Case is
    /// ignored, so 't' also gives 10. Callers treat any negative as invalid.
    /// </summary>
    private static int RankValue (char rank) => char.ToUpperInvariant(rank) switch
    {
        >= '2' and <= '9' => rank - '0',
        'T' => 10,
        'J' => 11,
        'Q' => 12,
        'K' => 13,
        'A' => 14,
        _ => -1,
    };

    /// <summary>
    /// The display label for a rank value - T/J/Q/K/A for the face cards, the plain number otherwise.
    /// </summary>
    public static string RankLabel (int rankValue) => rankValue switch
    {
        10 => "T",
        11 => "J",
        12 => "Q",
        13 => "K",
        14 => "A",
        _ => rankValue.ToString(),
    };

    /// <summary>Decodes a single-character rank label back into its numeric rank value, or -1 if it isn't one.</summary>
    public static int RankValue (string label) => label.Length == 1 ? RankValue(label[0]) : -1;

    /// <summary>Short axis-chip label ("Rainbow · Disc · Paired"-style); trips boards omit the connectivity part.</summary>
    public string ShortLabel
    {
        get
        {
            // Any tone not listed, including Rainbow, takes the default arm. The same holds for
            // connectivity (Disc) and pairing (unpaired form) below.
            string tone = Tone switch
            {
                ReportBoardTone.TwoTone => "Two tone",
                ReportBoardTone.Monotone => "Mono",
                _ => "Rainbow"
            };
            string connectivity = Connectivity switch
            {
                ReportBoardConnectivity.Connected => "Conn",
                ReportBoardConnectivity.SemiConnected => "Semi",
                _ => "Disc"
            };
            return Pairing switch
            {
                ReportBoardPairing.Paired => tone + " · " + connectivity + " · Paired",
                ReportBoardPairing.Trips => tone + " · Trips",
                _ => tone + " · " + connectivity
            };
        }
    }

    /// <summary>
    /// Decodes a flop string (three concatenated two-character cards, e.g. "AhKd6c") into its pairing/tone/connectivity axes: <c>Pairing</c> is trips when
    /// all three ranks are equal, paired when exactly two are, unpaired when all three differ; <c>Tone</c> is monotone/two tone/rainbow off the distinct-suit
    /// count; <c>Connectivity</c> is connected when any five-rank window contains at least three present ranks, else semi-connected when some rank pair is at
    /// most 3 apart, else disconnected - the ace counts both high and low. Returns null when the string isn't a valid three-card flop.
    /// </summary>
    public static ReportBoardTexture? TryParse (string board)
    {
        // Each card is exactly a rank character plus a suit character. Anything else, such as
        // spaced cards or a "10" rank, is rejected before the loop indexes i * 2 + 1.
        if (board.Length != 6)
            return null;

        Span<int> ranks = stackalloc int[3];
        Span<char> suits = stackalloc char[3];
        for (int i = 0; i < 3; i++)
        {
            int rv = RankValue(board[i * 2]);
            if (rv < 0)
                return null;

            ranks[i] = rv;
            // Suits are lowercased so that 'H' and 'h' count as the same suit in the tone count.
            suits[i] = char.ToLowerInvariant(board[i * 2 + 1]);
            if (suits[i] is not ('c' or 'd' or 'h' or 's'))
                return null;
        }

        // ClassifyConnectivity expects ascending ranks, and the High/Mid/Low slots are read by
        // position.
        ranks.Sort();

        // Example: "KhKdQs" has two distinct ranks, so it is Paired.
        ReportBoardPairing pairing = DistinctCount(ranks) switch
        {
            1 => ReportBoardPairing.Trips,
            2 => ReportBoardPairing.Paired,
            _ => ReportBoardPairing.Unpaired,
        };

        ReportBoardTone tone = DistinctCount(suits) switch
        {
            1 => ReportBoardTone.Monotone,
            2 => ReportBoardTone.TwoTone,
            _ => ReportBoardTone.Rainbow,
        };

        // High/Mid/Low come from the sorted ranks, so "6cAhKd" gives High 14, Mid 13 and Low 6
        // whatever the card order.
        return new ReportBoardTexture(pairing, tone, ClassifyConnectivity(ranks), ranks[2], ranks[1], ranks[0]);
    }

    /// <remarks>
    /// Wheel handling: an ace also counts as rank 1 so a board such as <c>A23</c> reads as connected.
    /// </remarks>
    private static ReportBoardConnectivity ClassifyConnectivity (ReadOnlySpan<int> ascendingRanks)
    {
        // The set drops a paired rank and keeps ascending order for the gap scan. The extra ace
        // value 1 sorts first.
        var distinct = new SortedSet<int>();
        foreach (int r in ascendingRanks)
        {
            distinct.Add(r);
            if (r == 14)
                distinct.Add(1); // ace counts high and low
        }

        // Windows run from 1-5 (the wheel) through 10-14 (broadway). A paired board has only two
        // distinct ranks, so it can never reach three here.
        for (int lo = 1; lo <= 10; lo++)
        {
            int present = 0;
            foreach (int r in distinct)
                if (r >= lo && r <= lo + 4)
                    present++;
            if (present >= 3)
                return ReportBoardConnectivity.Connected;
        }

        // int.MinValue marks "no previous rank"; real values are at least 1, so it cannot collide.
        int prev = int.MinValue;
        foreach (int r in distinct)
        {
            // Example: A-4-9 becomes {1, 4, 9, 14}. No window holds three ranks, but 4 - 1 = 3, so
            // it is semi-connected. Trips aces give {1, 14} and end up disconnected.
            if (prev != int.MinValue && (r - prev) <= 3)
                return ReportBoardConnectivity.SemiConnected;
            prev = r;
        }

        return ReportBoardConnectivity.Disconnected;
    }

    /// <summary>
    /// Distinct-count helper for a three-element span. Reports 1 (all equal - trips/monotone), 2 (exactly two equal - paired/two-tone), or 3 (distinct).
    /// </summary>
    private static int DistinctCount (ReadOnlySpan<int> values) =>
        1 + (values[1] != values[0] ? 1 : 0)
          + ((values[2] != values[1] && values[2] != values[0]) ? 1 : 0);

    /// <summary>
    /// The formula is order-independent, so the unsorted suits give correct counts. For example,
    /// a-b-a yields 2.
    /// </summary>
    private static int DistinctCount (ReadOnlySpan<char> values) =>
        1 + (values[1] != values[0] ? 1 : 0)
          + ((values[2] != values[1] && values[2] != values[0]) ? 1 : 0);
}
