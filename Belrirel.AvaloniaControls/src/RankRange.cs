using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A span of poker ranks on the 13-rank strip - the one form shared by the
/// free-text filter fields and the <see cref="RankRangeModel"/> chip strip.
/// Rank indices count up from the deuce, so the ace sits at
/// <see cref="HighestIndex"/>.
/// </summary>
public readonly record struct RankRange
{
    /// <summary>The word shown and returned when no range is set.</summary>
    public const string AnyDisplayText = "Any";

    public static int LowestIndex => 0;

    public static int HighestIndex => PokerHelper.RANKS.Count - 1;

    /// <summary>
    /// Out-of-bounds ends are clamped and swapped ends are reordered, so new RankRange(9, 3) gives
    /// Low 3 and High 9.
    /// </summary>
    public RankRange(int low, int high)
    {
        low = Math.Clamp(low, LowestIndex, HighestIndex);
        high = Math.Clamp(high, LowestIndex, HighestIndex);
        Low = Math.Min(low, high);
        High = Math.Max(low, high);
    }

    public int Low { get; }

    public int High { get; }

    public bool IsSingleRank => Low == High;

    /// <summary>Every rank - the same span as no range, so it reads as one.</summary>
    public bool IsFullSpan => Low == LowestIndex && High == HighestIndex;

    public bool Contains(int rankIndex) => rankIndex >= Low && rankIndex <= High;

    /// <summary>Null when the span is full - "no range" is the same range.</summary>
    public static RankRange? Create(int low, int high)
    {
        RankRange range = new RankRange(low, high);
        // Returning null for the full span keeps a single representation of Any, so Any and the
        // full span compare equal.
        return range.IsFullSpan ? null : range;
    }

    /// <summary>Filter-string form: a single rank, "low-high", "low+" up to the top rank, or "" for Any.</summary>
    public string ToFilterString()
    {
        if (IsFullSpan)
        {
            return string.Empty;
        }

        if (IsSingleRank)
        {
            return PokerHelper.RANKS[Low];
        }

        // A span that reaches the top rank always writes as "low+", never as "low-high".
        return High == HighestIndex
            ? PokerHelper.RANKS[Low] + "+"
            : PokerHelper.RANKS[Low] + "-" + PokerHelper.RANKS[High];
    }

    /// <summary>
    /// Accepts a single rank, "low-high", or open-ended "low+", in either order.
    /// A blank filter is <see cref="AnyDisplayText"/> and parses as null.
    /// </summary>
    public static bool TryParse(string? filter, out RankRange? range)
    {
        range = null;
        // Surrounding spaces are trimmed and letters are upper-cased before lookup; null and blank
        // both mean Any.
        string text = filter?.Trim().ToUpperInvariant() ?? string.Empty;
        if (text.Length == 0)
        {
            return true;
        }

        int first = IndexOf(text[0]);
        if (first < 0)
        {
            return false;
        }

        // Only lengths 1, 2 and 3 can succeed; anything longer fails.
        switch (text.Length)
        {
            case 1:
                range = Create(first, first);
                return true;
            case 2 when text[1] == '+':
                // "low+" starting at the lowest rank is the full span, so it yields null (Any)
                // with success.
                range = Create(first, HighestIndex);
                return true;
            case 3:
                int second = IndexOf(text[2]);
                if (second < 0)
                {
                    return false;
                }

                // Create orders the ends, so high-low parses to the same range as low-high.
                range = Create(first, second);
                return true;
            default:
                return false;
        }
    }

    /// <summary>The parsed filter's canonical form, so equal ranges write one way. Unparseable passes through.</summary>
    public static string Canonicalize(string? filter)
    {
        // Unparseable text is returned unchanged, and null becomes "".
        return TryParse(filter, out RankRange? range) ? range?.ToFilterString() ?? string.Empty : filter ?? string.Empty;
    }

    /// <summary>Canonical text for any range, so every view says the same word for no range.</summary>
    public static string Describe(RankRange? range)
    {
        // A full-span range built by the constructor also writes "", so it displays as Any.
        string text = range?.ToFilterString() ?? string.Empty;
        return text.Length > 0 ? text : AnyDisplayText;
    }

    private static int IndexOf(char rank)
    {
        // Returns -1 for a character not in RANKS; TryParse treats any negative result as failure.
        return PokerHelper.RANKS.IndexOf(rank.ToString());
    }
}
