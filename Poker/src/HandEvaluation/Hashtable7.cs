using System.Numerics;

namespace Poker.HandEvaluation;

/// <summary>
/// Lookup tables for five to seven cards, built at start-up from Rank's list of hand classes.
/// </summary>
public partial class Hashtable7 {
    /// <summary>
    /// Best flush or straight flush by the 13-bit rank mask of one suit; 0 under five ranks.
    /// </summary>
    internal static readonly short[] Flush = new short[1 << 13];

    /// <summary>
    /// Best hand without a flush, keyed by the rank counts written in base 5, deuce lowest.
    /// </summary>
    internal static readonly Dictionary<int, short> NoFlush = [];

    internal static readonly int[] Pow5 = [.. Enumerable.Range(0, 13).Select(r => (int)Math.Pow(5, r))];

    static Hashtable7()
    {
        for (short rank = 1; rank < Rank.Descriptions.Length; rank++)
        {
            RankDesc desc = Rank.Descriptions[rank];
            int[] ranks = [.. desc.SampleHand.Select(c => "23456789TJQKA".IndexOf(c))];
            if (desc.Category is Category.StraightFlush or Category.Flush)
                Flush[ranks.Sum(r => 1 << r)] = rank;
            else
                NoFlush[ranks.Sum(r => Pow5[r])] = rank;
        }

        // A wider mask is never below a narrower one, so each takes the best of its masks with one
        // rank fewer, which are all filled already.
        for (int mask = 0; mask < Flush.Length; mask++)
        {
            if (BitOperations.PopCount((uint)mask) <= 5)
                continue;
            short best = short.MaxValue;
            for (int r = 0; r < 13; r++)
                if ((mask & (1 << r)) != 0)
                    best = Math.Min(best, Flush[mask & ~(1 << r)]);
            Flush[mask] = best;
        }

        // Six cards take the best of their five-card subsets, then seven the best of their six.
        AddWithCards(6);
        AddWithCards(7);
    }

    private static void AddWithCards(int cardCount)
    {
        int[] counts = new int[13];
        void Fill(int rank, int left)
        {
            if (rank == 13)
            {
                if (left > 0)
                    return;
                int key = 0;
                for (int r = 0; r < 13; r++)
                    key += counts[r] * Pow5[r];
                short best = short.MaxValue;
                for (int r = 0; r < 13; r++)
                    if (counts[r] > 0)
                        best = Math.Min(best, NoFlush[key - Pow5[r]]);
                NoFlush[key] = best;
                return;
            }
            for (int c = 0; c <= Math.Min(4, left); c++)
            {
                counts[rank] = c;
                Fill(rank + 1, left - c);
            }
            counts[rank] = 0;
        }
        Fill(0, cardCount);
    }
}
