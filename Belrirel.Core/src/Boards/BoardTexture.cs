using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Belrirel.Core;

namespace Belrirel.Core.Boards
{
    /// <summary>
    /// Parses a three-card postflop board into pairing / tone / connectivity labels plus
    /// normalized high / mid / low rank values. Returned as null when input is malformed.
    ///
    /// Pairing is derived from the rank-count distribution alone, tone is the suit count,
    /// and connectivity uses a rank-window heuristic with A-low wrap. High > mid > low come
    /// from sorting the three card ranks on the normalized 2..14 scale.
    /// </summary>
    public sealed record BoardTexture(
        BoardPairing Pairing,
        BoardTone Tone,
        BoardConnectivity Connectivity,
        int High,
        int Mid,
        int Low)
    {
        /// <summary>
        /// Each card must be exactly two characters so that, once joined, every rank sits at an
        /// even index and its suit at the next odd one. For example, "Ah","Kd","7c" becomes
        /// "AhKd7c".
        /// </summary>
        public static BoardTexture? TryParse(IReadOnlyList<string> cards)
        {
            if (cards is null || cards.Count != 3 || !cards.All(c => c != null && c.Length == 2))
                return null;

            return TryParse(string.Concat(cards));
        }

        /// <summary>
        /// Rank and suit letters are accepted in either case. Null comes back for a wrong length,
        /// an unknown character or a repeated card.
        /// </summary>
        public static BoardTexture? TryParse(string? board)
        {
            if (board is null || board.Length != 6)
                return null;

            Span<int> ranks = stackalloc int[3];
            Span<char> suits = stackalloc char[3];
            for (int i = 0; i < 3; i++)
            {
                int rank = RankValue(board[i * 2]);
                if (rank < 0)
                    return null; // invalid rank char

                ranks[i] = rank;
                suits[i] = char.ToLowerInvariant(board[i * 2 + 1]);
                if (suits[i] is not ('c' or 'd' or 'h' or 's'))
                    return null; // invalid suit char

                // Reject duplicate cards (same rank + suit) early.
                for (int j = 0; j < i; j++)
                {
                    if (ranks[j] == rank && suits[j] == suits[i])
                        return null;
                }
            }

            // Sorting must come after the duplicate check because it breaks the index link between
            // ranks and suits. Tone afterwards needs only how many distinct suits there are, not
            // which card holds them.
            ranks.Sort();

            // Example: 7-7-K has two distinct ranks, so it is Paired.
            BoardPairing pairing = DistinctCount(ranks) switch
            {
                1 => BoardPairing.Trips,
                2 => BoardPairing.Paired,
                _ => BoardPairing.Unpaired,
            };

            BoardTone tone = DistinctCount(suits) switch
            {
                1 => BoardTone.Monotone,
                2 => BoardTone.TwoTone,
                _ => BoardTone.Rainbow,
            };

            BoardConnectivity connectivity = ClassifyConnectivity(ranks);

            // On paired or trips boards two or all three of High, Mid and Low are equal; 7-7-K
            // gives High 13, Mid 7, Low 7.
            return new BoardTexture(pairing, tone, connectivity, High: ranks[2], Mid: ranks[1], Low: ranks[0]);
        }

        /// <summary>
        /// Renders a normalized rank value back to its display string ("T", "J", "Q", "K", "A",
        /// or the plain digit for 2..9). Inverse of <see cref="RankValue(string)"/> for that
        /// canonicalized 2..14 scale.
        /// </summary>
        public static string RankLabel(int rankValue) => rankValue switch
        {
            10 => "T",
            11 => "J",
            12 => "Q",
            13 => "K",
            14 => "A",
            _ => rankValue.ToString(),
        };

        /// <summary>
        /// Maps a single rank character to its normalized 2..14 value (ace high). Returns -1
        /// for unrecognized chars or labels that are not exactly one character long.
        /// </summary>
        public static int RankValue(string label)
        {
            if (label.Length != 1)
                return -1;

            return RankValue(label[0]);
        }

        /// <summary>
        /// ToUpperInvariant makes lower-case "t" or "a" map the same as "T" or "A".
        /// </summary>
        static int RankValue(char rank) => char.ToUpperInvariant(rank) switch
        {
            '2' => 2, '3' => 3, '4' => 4, '5' => 5, '6' => 6, '7' => 7, '8' => 8, '9' => 9,
            'T' => 10, 'J' => 11, 'Q' => 12, 'K' => 13, 'A' => 14,
            _ => -1,
        };

        /// <summary>
        /// Connectivity heuristic over ascending ranks (A counted both as 14 and as 1).
        /// Connected: 3 distinct ranks fall inside one 5-wide window.
        /// SemiConnected: some gap of 3 or less between consecutive distinct ranks.
        /// Disconnected: every gap between consecutive distinct ranks is 4 or more.
        /// </summary>
        static BoardConnectivity ClassifyConnectivity(ReadOnlySpan<int> ascendingRanks)
        {
            // Build a set of present ranks (with A wrap-around treated as both 1 and 14).
            SortedSet<int> present = new();
            // The ace also enters as 1 so wheel boards such as A-2-3 count as Connected. Since 1
            // and 14 are 13 apart, one window never counts the ace twice.
            foreach (int r in ascendingRanks)
            {
                present.Add(r);
                if (r == 14)
                    present.Add(1);
            }

            // Connected: any window [w, w+4] containing >= 3 present ranks.
            for (int window = 1; window <= 10; window++)
            {
                int hits = 0;
                foreach (int r in present)
                {
                    if (r >= window && r <= window + 4)
                        hits++;
                }
                // Windows run from [1,5] to [10,14]. Example: 9-8-6 puts 6, 8 and 9 in [5,9], so
                // it is Connected. A paired board never has three distinct ranks in one window, so
                // it is never Connected.
                if (hits >= 3)
                    return BoardConnectivity.Connected;
            }

            // SemiConnected: any consecutive gap <= 3.
            // Disconnected: otherwise.
            int prev = int.MinValue;
            // The set iterates in ascending order, so each gap is between neighbouring ranks.
            // Example: 9-7-4 has gaps 3 and 2, so it is SemiConnected; K-8-3 has gaps 5 and 5, so
            // it is Disconnected.
            foreach (int rank in present)
            {
                // int.MinValue marks the first element; present ranks are 1..14, so it never
                // matches a real rank.
                if (prev != int.MinValue)
                {
                    int gap = rank - prev;
                    if (gap <= 3)
                        return BoardConnectivity.SemiConnected;
                }
                prev = rank;
            }

            // Trips always end here: there is no gap at all, or for aces the only gap is 13.
            return BoardConnectivity.Disconnected;
        }

        /// <summary>
        /// Works on unsorted input too, because the third value is checked against both others;
        /// 7,K,7 gives 2.
        /// </summary>
        static int DistinctCount(ReadOnlySpan<int> values) =>
            1 + (values[1] != values[0] ? 1 : 0) + (values[2] != values[1] && values[2] != values[0] ? 1 : 0);

        /// <summary>
        /// Same count for suits; h,s,h gives 2, which is TwoTone.
        /// </summary>
        static int DistinctCount(ReadOnlySpan<char> values) =>
            1 + (values[1] != values[0] ? 1 : 0) + (values[2] != values[1] && values[2] != values[0] ? 1 : 0);
    }

    /// <summary>
    /// Suit-blind rank-count tier.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter<BoardPairing>))]
    public enum BoardPairing
    {
        /// <summary>
        /// These strings are the JSON form. Renaming a member keeps the JSON, but changing a string
        /// changes what is written and what is read back.
        /// </summary>
        [JsonStringEnumMemberName("unpaired")] Unpaired,
        [JsonStringEnumMemberName("paired")] Paired,
        [JsonStringEnumMemberName("trips")] Trips,
    }

    [JsonConverter(typeof(JsonStringEnumConverter<BoardTone>))]
    public enum BoardTone
    {
        [JsonStringEnumMemberName("rainbow")] Rainbow,
        [JsonStringEnumMemberName("two-tone")] TwoTone,
        [JsonStringEnumMemberName("monotone")] Monotone,
    }

    [JsonConverter(typeof(JsonStringEnumConverter<BoardConnectivity>))]
    public enum BoardConnectivity
    {
        [JsonStringEnumMemberName("connected")] Connected,
        [JsonStringEnumMemberName("semi-connected")] SemiConnected,
        [JsonStringEnumMemberName("disconnected")] Disconnected,
    }
}
