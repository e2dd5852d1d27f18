/*
 * Works with cards as two-character rank-and-suit strings, building a 52-card deck ordered by rank
 * then suit and, from it, the list of all two-card combos and their suit-stripped groups. Each
 * table is built once on first use through thread-safe Lazy values, and several depend on others:
 * the index lookup and both group caches read HandOrder, which reads the deck. Per-combo float
 * vectors indexed in HandOrder order are labelled, summed or range-weighted into per-group values.
 * Flops are enumerated and classified by rank and suit pattern, and the board-similarity search
 * uses that pattern to pick a matching flop from a list and remap turn and river suits. Seat
 * helpers list positions and decide who is in position.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Poker.Enums;
using Poker.Extensions;

namespace Poker
{
    public static partial class PokerHelper
    {
        /// <summary>
        /// Random.Shared can be used from several threads, so one instance serves every caller.
        /// </summary>
        public static Random Rng { get; } = Random.Shared;

        /// <summary>
        /// Ranks run low to high, so an index works as rank strength: IndexOf("A") is 12 and
        /// IndexOf("2") is 0.
        /// </summary>
        public static readonly ReadOnlyCollection<string> RANKS = "2 3 4 5 6 7 8 9 T J Q K A".Split().AsReadOnly();
        /// <summary>
        /// Suit order also fixes deck order: a card's deck index is rank index times four plus suit
        /// index, so "Ah" sits at 12*4+2 = 50.
        /// </summary>
        public static readonly ReadOnlyCollection<string> SUITS = "c d h s".Split().AsReadOnly();

        /// <summary>
        /// Maps each HandOrder string to its position so per-combo vectors can be indexed by combo
        /// name in constant time; the factory reads HandOrder, so that list is built first.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, int>> _handOrderIndexLookup = new Lazy<ConcurrentDictionary<string, int>>(() =>
            {
                var lookup = new ConcurrentDictionary<string, int>();
                for (var i = 0; i < HandOrder.Count; i++)
                {
                    lookup.TryAdd(HandOrder[i], i);
                }
                return lookup;
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Only the exact spelling stored in HandOrder is found, for example "2d2c" but not "2c2d";
        /// any other string makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private static int GetHandOrderIndex(string hand) => _handOrderIndexLookup.Value[hand];

        /// <summary>
        /// Labels starting-hand groups: equal ranks give a pair such as "AA"; when x outranks y by
        /// RANKS index the label is suited, so x=A, y=K gives "AKs", while x=K, y=A gives "AKo".
        /// </summary>
        private static readonly Lazy<ReadOnlyCollection<string>> _comboGroupOrder = new Lazy<ReadOnlyCollection<string>>(() =>
            "A K Q J T 9 8 7 6 5 4 3 2"
                .Split().AsReadOnly()
                .Combinate(
                    (x, y) => x == y ? $"{x}{y}"
                        : RANKS.IndexOf(x) > RANKS.IndexOf(y) ? $"{x}{y}s" : $"{y}{x}o")
                .ToList().AsReadOnly(),
            LazyThreadSafetyMode.ExecutionAndPublication);
        public static ReadOnlyCollection<string> ComboGroupOrder => _comboGroupOrder.Value;

        /// <summary>
        /// Lists every two-card combo once, written higher deck index first, since a pair is kept
        /// only when r2 precedes r1 in the deck. The ascending outer loop gives "2d2c", "2h2c",
        /// "2h2d" and so on, ending with "AsAh", 52*51/2 = 1326 entries in all.
        /// </summary>
        private static readonly Lazy<ImmutableList<string>> _handOrder = new Lazy<ImmutableList<string>>(() =>
            {
                var deck = GetNewDeck();
                var handOrder = new List<string>();

                foreach (var r1 in deck)
                {
                    foreach (var r2 in deck)
                    {
                        var combo = $"{r1}{r2}";
                        var reverseCombo = $"{r2}{r1}";
                        if (!handOrder.Contains(combo) && !handOrder.Contains(reverseCombo) && deck.IndexOf(r2) < deck.IndexOf(r1))
                        {
                            handOrder.Add(combo);
                        }
                    }
                }

                return handOrder.ToImmutableList();
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        public static ImmutableList<string> HandOrder => _handOrder.Value;

        private static readonly Lazy<ReadOnlyCollection<string>> _deck = new Lazy<ReadOnlyCollection<string>>(() =>
            {
                // Rank-major order: "2c", "2d", "2h", "2s", "3c", and so on up to "As".
                var deck = new List<string>();
                foreach (var rank in RANKS)
                {
                    foreach (var suit in SUITS)
                    {
                        deck.Add($"{rank}{suit}");
                    }
                }
                return deck.AsReadOnly();
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// ToList gives each caller a new list, so removing or shuffling cards never changes the
        /// cached deck.
        /// </summary>
        public static List<string> GetNewDeck()
            => _deck.Value.ToList();

        /// <summary>
        /// Drops spaces and cuts the rest into two-character cards: "Ah Kd" gives ["Ah", "Kd"]; a
        /// trailing odd character is ignored, so "AhK" gives ["Ah"].
        /// </summary>
        public static List<string> GetCardsFromString(string cards)
        {
            var cardsSpan = cards.Replace(" ", "").ToCharArray().AsSpan();
            var count = cardsSpan.Length / 2;
            var result = new List<string>(count);

            for (var i = 0; i < cardsSpan.Length / 2; i++)
            {
                result.Add(new string(cardsSpan.Slice(i * 2, 2)));
            }

            return result;
        }

        /// <summary>
        /// Precomputes the group label of each HandOrder combo so GetComboGroupFromCombo is a
        /// single dictionary read; only HandOrder spellings become keys.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, string>> _comboGroupsByComboCache = new Lazy<ConcurrentDictionary<string, string>>(() =>
            {
                var cache = new ConcurrentDictionary<string, string>();
                foreach (var combo in HandOrder)
                {
                    var comboGroup = ConvertComboToComboGroup(combo);
                    cache[combo] = comboGroup;
                }
                return cache;
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Throws KeyNotFoundException for a combo not spelled as in HandOrder.
        /// </summary>
        public static string GetComboGroupFromCombo(string combo)
        {
            return _comboGroupsByComboCache.Value[combo];
        }

        /// <summary>
        /// Puts the higher rank first by RANKS index, adds "s" when both suits match and "o"
        /// otherwise, and no suffix for pairs: "AdKh" gives "AKo", "Th9h" gives "T9s", "5c5d" gives
        /// "55".
        /// </summary>
        private static string ConvertComboToComboGroup(string comboStr)
        {
            var combo = GetCardsFromString(comboStr);
            List<string> rankCombo = [$"{combo[0][0]}", $"{combo[1][0]}"];
            List<string> suitCombo = [$"{combo[0][1]}", $"{combo[1][1]}"];

            var rankComboStr = RANKS.IndexOf(rankCombo[0]) > RANKS.IndexOf(rankCombo[1])
                ? $"{rankCombo[0]}{rankCombo[1]}"
                : $"{rankCombo[1]}{rankCombo[0]}";

            return rankCombo[0] == rankCombo[1] ? rankComboStr
                : suitCombo[0] == suitCombo[1] ? $"{rankComboStr}s"
                    : $"{rankComboStr}o";
        }

        /// <summary>
        /// Inverts the combo-to-group map; each group's list keeps HandOrder order and holds 6
        /// combos for a pair, 4 for suited and 12 for offsuit. It reads the group cache through
        /// GetComboGroupFromCombo, so building it builds that cache first.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, ReadOnlyCollection<string>>> _combosByComboGroupCache = new Lazy<ConcurrentDictionary<string, ReadOnlyCollection<string>>>(() =>
            {
                var cache = new ConcurrentDictionary<string, List<string>>();
                foreach (var combo in HandOrder)
                {
                    var comboGroup = GetComboGroupFromCombo(combo);
                    if (!cache.TryGetValue(comboGroup, out var c))
                    {
                        c = new List<string>();
                        cache[comboGroup] = c;
                    }

                    c.Add(combo);
                }

                var result = new ConcurrentDictionary<string, ReadOnlyCollection<string>>();
                foreach (var (comboGroup, combos) in cache)
                {
                    // Wrapping each list read-only means callers get no way to add or remove
                    // combos through the returned collection.
                    result[comboGroup] = new ReadOnlyCollection<string>(combos);
                }
                return result;
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        public static ReadOnlyCollection<string> GetCombosFromComboGroup(string comboGroup)
        {
            return _combosByComboGroupCache.Value[comboGroup];
        }

        /// <summary>
        /// floats are read in HandOrder order; Zip stops at the shorter sequence, so extra floats
        /// are dropped and a short list leaves later combos out.
        /// </summary>
        public static Dictionary<string, float> MapComboFloatsToComboNames(IList<float> floats)
        {
            return HandOrder.Zip(floats, (hand, weight) => new { hand, weight }).ToDictionary(x => x.hand, x => x.weight);
        }

        /// <summary>
        /// Same pairing against ComboGroupOrder, for vectors that already hold one value per group.
        /// </summary>
        public static Dictionary<string, float> MapComboGroupFloatsToComboGroupNames(IList<float> floats)
        {
            return ComboGroupOrder.Zip(floats, (hand, weight) => new { hand, weight })
                .ToDictionary(x => x.hand, x => x.weight);
        }

        /// <summary>
        /// Turns per-combo weights into per-group values by dividing each weight by the group's
        /// combo count and summing, giving the group's mean weight: four AKs combos at 1, 1, 0, 0
        /// give 0.25+0.25 = 0.5. weights must hold at least HandOrder.Count entries in HandOrder
        /// order.
        /// </summary>
        public static Dictionary<string, float> MapComboWeightsToComboGroupNames(IList<float> weights)
        {
            if (weights == null)
                throw new ArgumentNullException(nameof(weights));

            var comboWeights = new Dictionary<string, float>();

            for (var i = 0; i < HandOrder.Count; i++)
            {
                var combo = HandOrder[i];
                var weight = weights[i];

                var comboGroup = GetComboGroupFromCombo(combo);

                var isSuited = comboGroup.EndsWith("s", StringComparison.OrdinalIgnoreCase);
                var isOffsuit = comboGroup.EndsWith("o", StringComparison.OrdinalIgnoreCase);

                // Divisors match the group sizes: 4 suited, 12 offsuit and 6 for pairs, which
                // carry no suffix; no rank letter is s or o, so only the suffix decides.
                var combinationsPerSuitGroup = isSuited ? 4 : isOffsuit ? 12 : 6;
                var normalizedWeight = weight / combinationsPerSuitGroup;

                if (!comboWeights.TryAdd(comboGroup, normalizedWeight))
                {
                    comboWeights[comboGroup] += normalizedWeight;
                }
            }

            return comboWeights;
        }

        /// <summary>
        /// Averages each row's per-combo values over a group, weighting every combo by its range
        /// value: AKs combos with range 1, 1, 0, 0 and values 0.5, 1, x, x give (0.5+1)/2 = 0.75.
        /// Output rows follow ComboGroupOrder, while each input row and range are indexed in
        /// HandOrder order.
        /// </summary>
        public static List<List<float>> ConvertComboStrategyToComboGroups(IList<IList<float>> values, IList<float> range)
        {
            var rowCount = values.Count;
            var comboGroupCount = ComboGroupOrder.Count;
            var result = new List<List<float>>(rowCount);

            for (var r = 0; r < rowCount; r++)
            {
                var row = new List<float>(comboGroupCount);
                for (var h = 0; h < comboGroupCount; h++)
                {
                    var combos = GetCombosFromComboGroup(ComboGroupOrder[h]);
                    var total = 0f;
                    var count = 0f;
                    foreach (var combo in combos)
                    {
                        var i = GetHandOrderIndex(combo);
                        var comboRange = range[i];
                        var comboValue = values[r][i];
                        total += comboRange * comboValue;
                        count += comboRange;
                    }
                    // A group with no range weight gets 0 instead of a division by zero.
                    row.Add(count > 0 ? total / count : 0f);
                }
                result.Add(row);
            }

            return result;
        }

        /// <summary>
        /// Same range-weighted average for a single vector, except a NaN EV adds 0 to the total
        /// while its range still counts in the divisor: range 1, 1 with EVs 2 and NaN gives (2+0)/2
        /// = 1.
        /// </summary>
        public static List<float> ConvertComboEvsToComboGroups(IList<float> evs, IList<float> range)
        {
            var comboGroupCount = ComboGroupOrder.Count;
            var result = new List<float>(comboGroupCount);
            for (var h = 0; h < comboGroupCount; h++)
            {
                var combos = GetCombosFromComboGroup(ComboGroupOrder[h]);
                var total = 0f;
                var count = 0f;
                foreach (var combo in combos)
                {
                    var i = GetHandOrderIndex(combo);
                    var comboRange = range[i];
                    var comboEv = evs[i];
                    total += comboRange * (float.IsNaN(comboEv) ? 0f : comboEv);
                    count += comboRange;
                }
                result.Add(count > 0 ? total / count : 0f);
            }
            return result;
        }

        /// <summary>
        /// Maps board card count to street; 1, 2 or more than 5 cards throw.
        /// </summary>
        public static Street GetStreetFromCardCount(int count) => count switch
        {
            0 => Street.Preflop,
            3 => Street.Flop,
            4 => Street.Turn,
            5 => Street.River,
            _ => throw new Exception($"Cannot get poker street from card count {count}"),
        };

        /// <summary>
        /// Sorts by deck index descending, so higher ranks come first and equal ranks go s, h, d,
        /// c: "2c", "Ah", "Ad" becomes "Ah", "Ad", "2c". A string not in the deck gets index -1 and
        /// lands last.
        /// </summary>
        public static IList<string> SortCards(IEnumerable<string> cards)
        {
            var deck = GetNewDeck();
            return cards.OrderByDescending(c => deck.IndexOf(c)).ToArray();
        }

        public static IList<string> SortCards(string cards) => SortCards(GetCardsFromString(cards));

        /// <summary>
        /// Enumerates all C(52,3) = 22100 flops and groups them by sorted ranks plus suit pattern;
        /// the first flop seen for a key becomes its representative and the value counts the flops
        /// sharing that key. For example the four three-ace flops all have key "AAAXYZ", so
        /// representative "AhAdAc" carries weight 4.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, double>> _uniqueFlops = new Lazy<ConcurrentDictionary<string, double>>(() =>
            {
                var deck = GetNewDeck().ToArray();
                var flops = new List<string>();
                var uniqueFlops = new HashSet<string>();
                var flopWeights = new Dictionary<string, double>();
                for (int i = 0; i < deck.Length; i++)
                {
                    for (int j = i + 1; j < deck.Length; j++)
                    {
                        for (int k = j + 1; k < deck.Length; k++)
                        {
                            var card1 = deck[i];
                            var card2 = deck[j];
                            var card3 = deck[k];
                            var sortedCards = SortCards(new[] { card1, card2, card3 });
                            var cardsWithNoSuits = string.Join("", [sortedCards[0][0], sortedCards[1][0], sortedCards[2][0]]);
                            var flopSuitedness = GetFlopSuitedness(sortedCards);
                            var key = $"{cardsWithNoSuits}{flopSuitedness}";

                            // HashSet.Add returns false for a key already seen, so this branch
                            // only counts the flop; the entry exists because the first occurrence
                            // set it to 1.
                            if (!uniqueFlops.Add(key))
                            {
                                flopWeights[key] += 1.0;
                                continue;
                            }

                            flopWeights[key] = 1.0;
                            uniqueFlops.Add(key);
                            flops.Add(string.Join("", sortedCards));
                        }
                    }
                }

                // Each stored representative is paired with the count under the key at the same
                // position in the set's enumeration.
                var keys = uniqueFlops.ToArray();
                var result = new ConcurrentDictionary<string, double>();
                for (int i = 0; i < flops.Count; i++)
                {
                    result.TryAdd(flops[i], flopWeights[keys[i]]);
                }

                return result;
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Builds all 22100 flops as concatenated sorted cards such as "AsKd2c"; a ConcurrentBag
        /// keeps no order.
        /// </summary>
        private static readonly Lazy<ConcurrentBag<string>> _allFlops = new Lazy<ConcurrentBag<string>>(() =>
            {
                var deck = GetNewDeck().ToArray();
                var flops = new ConcurrentBag<string>();
                for (int i = 0; i < deck.Length; i++)
                {
                    for (int j = i + 1; j < deck.Length; j++)
                    {
                        for (int k = j + 1; k < deck.Length; k++)
                        {
                            var card1 = deck[i];
                            var card2 = deck[j];
                            var card3 = deck[k];
                            var sortedCards = SortCards(new[] { card1, card2, card3 });
                            flops.Add(string.Join("", sortedCards));
                        }
                    }
                }
                return flops;
            },
            LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Returns the one cached dictionary held by the lazy value, so every caller shares it and
        /// a change made by one is seen by all.
        /// </summary>
        public static ConcurrentDictionary<string, double> GenerateUniqueFlops()
        {
            return _uniqueFlops.Value;
        }

        /// <summary>
        /// Matches one card: a rank character then a suit character, each in either case.
        /// </summary>
        [GeneratedRegex("[AKQJTakqjt98765432][SDHCsdhc]", RegexOptions.Compiled)]
        private static partial Regex CardRegex();
        public static readonly Regex CARD_REGEX = CardRegex();

        /// <summary>
        /// Sorts first, so cards may arrive in any order, and reads only the three highest.
        /// Unpaired: all one suit is SSS, top two SSX, outer two SXS, bottom two XSS, all different
        /// XYZ. Paired boards fold: a top pair with the low card matching either pair suit is SXS
        /// (AhAd2h or AhAd2d), a bottom pair with the high card matching is SSX (Ah2h2d), no match
        /// is XYZ; trips have three suits and give XYZ.
        /// </summary>
        public static FlopSuitedness GetFlopSuitedness(IList<string> board)
        {
            board = SortCards(board);
            var suitCounts = board.Select(c => c[1]).ToArray();
            var rankCounts = board.Select(c => c[0]).ToArray();
            if (rankCounts[0] == rankCounts[1] && rankCounts[0] != rankCounts[2])
            {
                if (suitCounts[0] == suitCounts[2] || suitCounts[1] == suitCounts[2])
                {
                    return FlopSuitedness.SXS;
                }
                return FlopSuitedness.XYZ;
            }

            if (rankCounts[0] != rankCounts[1] && rankCounts[1] == rankCounts[2])
            {
                if (suitCounts[0] == suitCounts[1] || suitCounts[0] == suitCounts[2])
                {
                    return FlopSuitedness.SSX;
                }
                return FlopSuitedness.XYZ;
            }

            if (suitCounts[0] == suitCounts[1] && suitCounts[1] == suitCounts[2])
            {
                return FlopSuitedness.SSS;
            }

            if (suitCounts[0] == suitCounts[1] && suitCounts[1] != suitCounts[2])
            {
                return FlopSuitedness.SSX;
            }

            if (suitCounts[0] == suitCounts[2] && suitCounts[0] != suitCounts[1])
            {
                return FlopSuitedness.SXS;
            }

            if (suitCounts[1] == suitCounts[2] && suitCounts[1] != suitCounts[0])
            {
                return FlopSuitedness.XSS;
            }

            if (suitCounts[0] != suitCounts[1] && suitCounts[0] != suitCounts[2] && suitCounts[1] != suitCounts[2])
            {
                return FlopSuitedness.XYZ;
            }

            throw new Exception();
        }

        /// <summary>
        /// The greater AbsolutePosition value is treated as in position; equal values give OOP.
        /// </summary>
        public static RelativePosition GetPlayerRelativePositionPostflop(AbsolutePosition playerPosition, AbsolutePosition opponentPosition)
        {
            if (playerPosition > opponentPosition)
            {
                return RelativePosition.IP;
            }
            return RelativePosition.OOP;
        }

        /// <summary>
        /// Compares seats by their PreflopPositionOrder values; the hero is OOP when its value is
        /// not greater than the villain's, so equal seats give OOP.
        /// </summary>
        public static RelativePosition GetRelativePositionPreflop(AbsolutePosition heroPosition, AbsolutePosition villainPosition)
        {
            var heroPos = GetAbsolutePositionPreflopOrder(heroPosition);
            var vilPos = GetAbsolutePositionPreflopOrder(villainPosition);

            if (heroPos <= vilPos)
            {
                return RelativePosition.OOP;
            }
            return RelativePosition.IP;
        }

        /// <summary>
        /// Translates by name, so UTG becomes 9 and BB 0; an AbsolutePosition name with no
        /// PreflopPositionOrder member makes Enum.Parse throw.
        /// </summary>
        public static int GetAbsolutePositionPreflopOrder(AbsolutePosition position)
        {
            return (int)Enum.Parse(typeof(PreflopPositionOrder), position.ToString());
        }

        /// <summary>
        /// Lists seats from UTG toward BB for 2 to 10 players, adding early seats only as the table
        /// grows: 6 players give LJ, HJ, CO, BTN, SB, BB, and 2 players just SB, BB. A single
        /// straddle moves the first seat to the end, so 6 players give HJ, CO, BTN, SB, BB, LJ.
        /// </summary>
        public static List<AbsolutePosition> GetAbsolutePositions(int playersCount, StraddleType straddleType)
        {
            if (playersCount < 2 || playersCount > 10)
            {
                throw new ArgumentException($"{playersCount} must be between {2} and {10}");
            }
            var result = new List<AbsolutePosition>();

            if (playersCount > 6)
            {
                result.Add(AbsolutePosition.UTG);
            }

            if (playersCount > 7)
            {
                result.Add(AbsolutePosition.UTG1);
            }

            if (playersCount > 8)
            {
                result.Add(AbsolutePosition.UTG2);
            }

            if (playersCount > 9)
            {
                result.Add(AbsolutePosition.UTG3);
            }

            if (playersCount > 5)
            {
                result.Add(AbsolutePosition.LJ);
            }

            if (playersCount > 4)
            {
                result.Add(AbsolutePosition.HJ);
            }

            if (playersCount > 3)
            {
                result.Add(AbsolutePosition.CO);
            }

            if (playersCount > 2)
            {
                result.Add(AbsolutePosition.BTN);
            }

            result.Add(AbsolutePosition.SB);
            result.Add(AbsolutePosition.BB);

            if (straddleType == StraddleType.Single)
            {
                var utg = result.First();
                result.Remove(utg);
                result.Add(utg);
            }

            // A double straddle moves the first two seats; with two players it removes SB and BB
            // and re-adds them in the same order, leaving the list unchanged.
            if (straddleType == StraddleType.Double)
            {
                var utg = result.First();
                result.Remove(utg);
                var utg1 = result.First();
                result.Remove(utg1);
                result.Add(utg);
                result.Add(utg1);
            }

            return result;
        }

        /// <summary>
        /// Parses the board into two-character cards first.
        /// </summary>
        public static string GetSimilarBoardFromList(string board, IList<string> availableFlops)
        {
            return GetSimilarBoardFromList(GetCardsFromString(board), availableFlops);
        }

        /// <summary>
        /// Picks the first available flop whose sorted ranks equal those of the board's first three
        /// cards and whose suit pattern matches, returning it as written in the list. A three-card
        /// board, or no match, returns that flop or "" at once; turn and river keep their ranks and
        /// get suits that play the same role against the new flop. Cards after the fifth are
        /// ignored.
        /// </summary>
        public static string GetSimilarBoardFromList(IList<string> originalBoard, IList<string> availableFlops)
        {
            if (originalBoard == null)
                throw new ArgumentNullException(nameof(originalBoard));

            if (availableFlops == null)
                throw new ArgumentNullException(nameof(availableFlops));

            // Sorting lets ranks and suits be compared position by position against each sorted
            // candidate.
            var originalFlop = SortCards(originalBoard.Take(3).ToArray());
            var originalFlopSuitedness = GetFlopSuitedness(originalFlop);
            var originalFlopRanks = originalFlop.Select(c => c[0]).ToArray();
            var originalFlopSuits = originalFlop.Select(c => c[1]).ToArray();

            var sampleFlop = "";

            foreach (var flop in availableFlops)
            {
                var sortedFlop = SortCards(GetCardsFromString(flop));
                var sortedFlopRanks = sortedFlop.Select(c => c[0]).ToArray();
                if (originalFlopRanks[0] == sortedFlopRanks[0] && originalFlopRanks[1] == sortedFlopRanks[1] && originalFlopRanks[2] == sortedFlopRanks[2] && GetFlopSuitedness(sortedFlop) == originalFlopSuitedness)
                {
                    sampleFlop = flop;
                    break;
                }
            }

            if (originalBoard.Count == 3 || string.IsNullOrWhiteSpace(sampleFlop))
            {
                return sampleFlop;
            }

            // let's try to keep suits similar too
            var flopIsMonotone = originalFlopRanks[0] == originalFlopRanks[1] && originalFlopRanks[1] == originalFlopRanks[2];
            // These are rank checks: flopIsMonotone holds when all three flop ranks match,
            // isPaired when the top two do, isTricolor when the bottom two do.
            var isPaired = !flopIsMonotone && originalFlopRanks[0] == originalFlopRanks[1];
            var isTricolor = !flopIsMonotone && originalFlopRanks[1] == originalFlopRanks[2];
            // Since a paired flop classifies as SXS, SSX or XYZ, this is true only for a paired
            // flop that repeats a suit.
            var colorAlingmentIsEligibleForSimilarityCheck = (isPaired || isTricolor) && (originalFlopSuitedness == FlopSuitedness.SXS || originalFlopSuitedness == FlopSuitedness.SSX || originalFlopSuitedness == FlopSuitedness.XSS);

            var newFlopSuits = GetCardsFromString(sampleFlop).Select(c => c[1]).ToList();
            var turnCard = originalBoard[3];
            var turnRank = turnCard[0];
            var turnSuit = turnCard[1];

            char newTurnSuit;
            // A turn suit already on the flop keeps the same role on the new flop. On paired or
            // similar boards with SXS, SSX or XSS patterns it is matched by how often the suit appears
            // rather than by position. A suit not on the flop becomes the first suit missing from
            // the new flop.
            var originalTurnSuitIndexOnFlop = originalFlopSuits.ToList().IndexOf(turnSuit);
            if (originalTurnSuitIndexOnFlop != -1)
            {
                if (colorAlingmentIsEligibleForSimilarityCheck)
                {
                    var originalTurnSuitCountOnFlop = originalFlopSuits.Count(s => s == turnSuit);
                    // Example: original flop AhAd2h (SXS) with turn 5h, where h appears twice; on
                    // new flop AsAc2s the first suit seen twice is s, giving 5s.
                    newTurnSuit = newFlopSuits.First(s => newFlopSuits.Count(s2 => s2 == s) == originalTurnSuitCountOnFlop);
                }
                else
                {
                    // Otherwise the suit keeps the position it held on the sorted original flop:
                    // turn 5d on KhQd2c takes the suit of the new flop's second card.
                    newTurnSuit = newFlopSuits[originalTurnSuitIndexOnFlop];
                }
            }
            else
            {
                // A flop uses at most three suits, so some suit is absent from the new flop; the
                // first one in c, d, h, s order is taken.
                newTurnSuit = SUITS.First(s => !newFlopSuits.Contains(s[0]))[0];
            }

            var turn = $"{turnRank}{newTurnSuit}";

            // A four-card board stops after the turn.
            if (originalBoard.Count == 4)
            {
                return $"{sampleFlop}{turn}";
            }

            var riverCard = originalBoard[4];
            var riverRank = riverCard[0];
            var riverSuit = riverCard[1];

            char newRiverSuit;
            // The river follows the turn's rules, plus one more case for a river repeating an
            // off-flop turn suit.
            var originalRiverSuitIndexOnFlop = originalFlopSuits.ToList().IndexOf(riverSuit);
            if (originalRiverSuitIndexOnFlop != -1)
            {
                if (colorAlingmentIsEligibleForSimilarityCheck)
                {
                    var originalRiverSuitCountOnFlop = originalFlopSuits.Count(s => s == riverSuit);
                    newRiverSuit = newFlopSuits.First(s => newFlopSuits.Count(s2 => s2 == s) == originalRiverSuitCountOnFlop);
                }
                else
                {
                    newRiverSuit = newFlopSuits[originalRiverSuitIndexOnFlop];
                }
            }
            else if (riverSuit == turnSuit)
            {
                // A river off the flop but in the turn's suit keeps sharing the new turn suit.
                newRiverSuit = newTurnSuit;
            }
            else
            {
                // The new suit must differ from the new flop and the new turn. Matching patterns
                // give the new flop as many distinct suits as the original, and a three-suit flop
                // with an off-flop turn leaves no fourth suit for a different river, so a
                // candidate remains.
                newRiverSuit = SUITS.First(s => !newFlopSuits.Contains(s[0]) && s[0] != newTurnSuit)[0];
            }

            var river = $"{riverRank}{newRiverSuit}";

            return $"{sampleFlop}{turn}{river}";
        }
    }
}
