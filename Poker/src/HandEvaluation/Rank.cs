namespace Poker.HandEvaluation;

/// <summary>
/// Strongest category first, the same order as rank values.
/// </summary>
public enum Category
{
    StraightFlush,
    FourOfAKind,
    FullHouse,
    Flush,
    Straight,
    ThreeOfAKind,
    TwoPair,
    OnePair,
    HighCard,
}

/// <summary>
/// Rank values run from 1, the royal flush, to 7462, 7-5-4-3-2 high; a lower value is a stronger
/// hand. Each value is one class of five-card hands, listed here strongest first.
/// </summary>
public static class Rank
{
    private const string RankChars = "23456789TJQKA";
    private static readonly string[] _names = ["Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace"];
    private static readonly string[] _plurals = ["Twos", "Threes", "Fours", "Fives", "Sixes", "Sevens", "Eights", "Nines", "Tens", "Jacks", "Queens", "Kings", "Aces"];

    /// <summary>
    /// Indexed by rank value; entry 0 is unused.
    /// </summary>
    internal static readonly RankDesc[] Descriptions = BuildDescriptions();

    public static Category GetCategory(int rank) => Descriptions[rank].Category;

    public static string DescribeRank(int rank) => Descriptions[rank].Description;

    public static string DescribeRankShort(int rank) => Descriptions[rank].SampleHand;

    private static RankDesc[] BuildDescriptions()
    {
        List<RankDesc> result = [new RankDesc()];
        void Add(Category category, string description, params int[] ranks)
            => result.Add(new RankDesc { Category = category, Description = description, SampleHand = new string(ranks.Select(r => RankChars[r]).ToArray()) });

        // Straights by top card, ace high down to the wheel, whose ace plays low.
        List<int[]> straights = [];
        for (int top = 12; top >= 4; top--)
            straights.Add([top, top - 1, top - 2, top - 3, top - 4]);
        straights.Add([3, 2, 1, 0, 12]);
        // Five distinct ranks that are no straight, highest card first and then the next.
        List<int[]> unpaired = Descending(Enumerable.Range(0, 13).ToArray(), 5)
            .Where(h => !straights.Any(s => s.Order().SequenceEqual(h.Order())))
            .ToList();

        foreach (int[] s in straights)
            Add(Category.StraightFlush, s[0] == 12 ? "Royal Flush" : $"{_names[s[0]]}-High Straight Flush", s);
        foreach (int q in Down())
            foreach (int k in Down().Where(k => k != q))
                Add(Category.FourOfAKind, $"Four {_plurals[q]}", q, q, q, q, k);
        foreach (int t in Down())
            foreach (int p in Down().Where(p => p != t))
                Add(Category.FullHouse, $"{_plurals[t]} Full over {_plurals[p]}", t, t, t, p, p);
        foreach (int[] h in unpaired)
            Add(Category.Flush, $"{_names[h[0]]}-High Flush", h);
        foreach (int[] s in straights)
            Add(Category.Straight, $"{_names[s[0]]}-High Straight", s);
        foreach (int t in Down())
            foreach (int[] k in Descending(Down().Where(r => r != t).ToArray(), 2))
                Add(Category.ThreeOfAKind, $"Three {_plurals[t]}", [t, t, t, .. k]);
        foreach (int[] p in Descending(Down().ToArray(), 2))
            foreach (int k in Down().Where(k => !p.Contains(k)))
                Add(Category.TwoPair, $"{_plurals[p[0]]} and {_plurals[p[1]]}", p[0], p[0], p[1], p[1], k);
        foreach (int p in Down())
            foreach (int[] k in Descending(Down().Where(r => r != p).ToArray(), 3))
                Add(Category.OnePair, $"Pair of {_plurals[p]}", [p, p, .. k]);
        foreach (int[] h in unpaired)
            Add(Category.HighCard, $"{_names[h[0]]} High", h);

        return [.. result];
    }

    private static IEnumerable<int> Down() => Enumerable.Range(0, 13).Reverse();

    /// <summary>
    /// Every choice of count ranks from the given ones, each highest first, in descending order.
    /// </summary>
    private static IEnumerable<int[]> Descending(int[] ranks, int count)
    {
        int[] sorted = [.. ranks.OrderDescending()];
        if (count == 0)
        {
            yield return [];
            yield break;
        }
        for (int i = 0; i <= sorted.Length - count; i++)
            foreach (int[] rest in Descending(sorted[(i + 1)..], count - 1))
                yield return [sorted[i], .. rest];
    }
}
