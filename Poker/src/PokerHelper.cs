using Poker.Enums;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Numerics;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Poker
{
	public static partial class PokerHelper
	{
		// Constants

		public static readonly System.Collections.ObjectModel.ReadOnlyCollection<string> RANKS = new("2 3 4 5 6 7 8 9 T J Q K A".Split());
		/// <summary>
		/// The order c, d, h, s sets the deck order and the suit tie-break in SortCards.
		/// </summary>
		public static readonly System.Collections.ObjectModel.ReadOnlyCollection<string> SUITS = new("c d h s".Split());
		public const string CARD_REGEX_STR = "[AKQJTakqjt98765432][SDHCsdhc]";
		/// <summary>
		/// The same pattern appears in the GeneratedRegex attribute at the bottom, and the two must
		/// stay equal. Deck lookups use uppercase ranks and lowercase suits only.
		/// </summary>
		public static readonly Regex CARD_REGEX = CardRegex();
		/// <summary>
		/// Equals HandOrder.Count, just as the group count below equals ComboGroupOrder.Count.
		/// </summary>
		public const int TWO_CARD_HANDS_COUNT = 1326;
		public const int NumberOfCombos = TWO_CARD_HANDS_COUNT;
		public const int TWO_CARD_COMBO_GROUP_COUNT = 169;
		public const int RIVER_BOARD_CARD_COUNT = 5;

		// Cache for HandOrderIndex from hand string
		private static readonly Lazy<ConcurrentDictionary<string, int>> _handOrderIndexLookup = new(
			() =>
			{
				var dict = new ConcurrentDictionary<string, int>();
				for (int i = 0; i < HandOrder.Count; ++i)
					dict.TryAdd(HandOrder[i], i);
				return dict;
			},
			LazyThreadSafetyMode.ExecutionAndPublication
		);

		/// <summary>
		/// Random.Shared may be used from several threads at once.
		/// </summary>
		public static Random Rng { get { return Random.Shared; } }

		private static int GetHandOrderIndex(string hand)
		{
			// Only the HandOrder spelling is a key; a combo written lower card first, such as
			// 2c2d, throws KeyNotFoundException.
			return _handOrderIndexLookup.Value[hand];
		}

		private static readonly Lazy<ReadOnlyCollection<string>> _comboGroupOrder = new(() =>
		{
			List<string> result = [];

			List<string> ranksDescending = new("A K Q J T 9 8 7 6 5 4 3 2".Split());
			List<string> ranksAscending = new("2 3 4 5 6 7 8 9 T J Q K A".Split());

			foreach (string firstRank in ranksDescending)
			{
				foreach (string secondRank in ranksDescending)
				{
					string handStr;
					// Row and column ranks both run A down to 2. Above the diagonal the row rank
					// is higher and gives a suited group; below it an offsuit group is written
					// high rank first. Row A reads AA, AKs, AQs, and row K starts AKo, KK, KQs.
					if (firstRank == secondRank)
						handStr = firstRank + secondRank;
					else if (ranksAscending.IndexOf(firstRank) > ranksAscending.IndexOf(secondRank))
						handStr = firstRank + secondRank + "s";
					else
						handStr = secondRank + firstRank + "o";

					result.Add(handStr);
				}
			}

			return result.AsReadOnly();
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		public static ReadOnlyCollection<string> ComboGroupOrder
		{
			get
			{
				return _comboGroupOrder.Value;
			}
		}

		private static readonly Lazy<ImmutableList<string>> _handOrder = new(() =>
		{
			List<string> deck = GetNewDeck();
			List<string> result = [];
			foreach (string first in deck)
				foreach (string second in deck)
				{
					string c1 = first + second;
					string c2 = second + first;
					// The index test alone keeps each unordered pair once, with the card later in
					// the deck first. This gives 1326 entries starting 2d2c, 2h2c, 2h2d.
					if (!result.Contains(c1) && !result.Contains(c2) && deck.IndexOf(second) < deck.IndexOf(first))
						result.Add(c1);
				}

			return result.ToImmutableList();
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		public static ImmutableList<string> HandOrder
		{
			get
			{
				return _handOrder.Value;
			}
		}
		
		// returns a deck from 2 to A and c,d,h,s
		private static readonly Lazy<ReadOnlyCollection<string>> _deck = new(() =>
		{
			var deck = new List<string>();
			foreach (var rank in RANKS)
				foreach (var suit in SUITS)
					deck.Add(rank + suit);
			return deck.AsReadOnly();
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		/// <summary>
		/// Returns a fresh list on each call, so callers may reorder or remove cards without
		/// touching the cached deck.
		/// </summary>
		public static List<string> GetNewDeck()
		{
			return _deck.Value.ToList();
		}

		public static List<string> GetCardsFromString(string cards)
		{
			// Spaces are dropped and the rest is cut into two-character cards without checks; an
			// odd trailing character is ignored. Example: "Ah Kd" gives Ah and Kd.
			ReadOnlySpan<char> cardsCharSpan = cards.Replace(" ", "").ToCharArray();
			List<string> result = new List<string>(cardsCharSpan.Length / 2);
			for(int i = 0; i < (cardsCharSpan.Length / 2); ++i)
				result.Add(new string(cardsCharSpan.Slice(i*2, 2)));

			return result;
		}

		// Cache for GetComboGroupFromCombo
		private static readonly Lazy<ConcurrentDictionary<string, string>> _comboGroupsByComboCache = new(() =>
		{
			ConcurrentDictionary<string, string> result = new();

			foreach(string hand in HandOrder)
			{
				string comboGroup = ConvertComboToComboGroup(hand);
				result[hand] = comboGroup;
			}

			return result;
		},LazyThreadSafetyMode.ExecutionAndPublication);
		public static string GetComboGroupFromCombo(string combo)
		{
			// Keys are HandOrder spellings only, as for GetHandOrderIndex.
			return _comboGroupsByComboCache.Value[combo];
		}

		private static string ConvertComboToComboGroup(string comboStr)
		{
			List<string> combo = GetCardsFromString(comboStr);

			var ranks = new List<string> { $"{combo[0][0]}", $"{combo[1][0]}" };
			var suits = new List<string> { $"{combo[0][1]}", $"{combo[1][1]}" };

			// The higher rank by RANKS index goes first, so KhAs and AsKh both give AKo.
			string comboGroup = RANKS.IndexOf(ranks[0]) > RANKS.IndexOf(ranks[1]) ? ranks[0] + ranks[1]: ranks[1] + ranks[0];

			if(ranks[0] == ranks[1]) // if pair
				return comboGroup;
			else if (suits[0] == suits[1]) // if suited
				return comboGroup + "s";
			else
				return comboGroup + "o";
		}
		
		// Caches
		private static readonly Lazy<ConcurrentDictionary<string, ReadOnlyCollection<string>>> _combosByComboGroupCache = new(() =>
		{
			var comboGroupDict = new ConcurrentDictionary<string, List<string>>();

			// Pair groups collect 6 combos, suited groups 4 and offsuit groups 12, each in
			// HandOrder order.
			foreach (string combo in HandOrder)
			{
				string comboGroup = GetComboGroupFromCombo(combo);
				if (!comboGroupDict.TryGetValue(comboGroup, out var list))
				{
					list = new List<string>();
					comboGroupDict[comboGroup] = list;
				}
				list.Add(combo);
			}

			var result = new ConcurrentDictionary<string, ReadOnlyCollection<string>>();
			foreach (var (key, combos) in comboGroupDict)
				result[key] = new ReadOnlyCollection<string>(combos);

			return result;
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		public static ReadOnlyCollection<string> GetCombosFromComboGroup(string comboGroup)
		{
			return _combosByComboGroupCache.Value[comboGroup];
		}

		public static Dictionary<string, float> MapComboFloatsToComboNames(IList<float> floats)
		{
			// Zip stops at the shorter list, so fewer than 1326 floats leave the later combos out.
			return HandOrder.Zip(floats, (hand, weight) => new { hand, weight }).ToDictionary(x => x.hand, x => x.weight);
		}

		public static Dictionary<string, float> MapComboGroupFloatsToComboGroupNames(IList<float> floats)
		{
			return ComboGroupOrder.Zip(floats, (hand, weight) => new { hand, weight }).ToDictionary(x => x.hand, x => x.weight);
		}

		public static Dictionary<string, float> MapComboWeightsToComboGroupNames(IList<float> weights)
		{
			if (weights == null) throw new ArgumentNullException(nameof(weights));

			var groupedWeights = new Dictionary<string, float>();

			// weights needs at least 1326 entries in HandOrder order; extra entries are ignored.
			for (int i = 0; i < HandOrder.Count; i++)
			{
				string combo = HandOrder[i];
				float weight = weights[i];

				var comboGroup = GetComboGroupFromCombo(combo);
				bool isSuited = comboGroup.EndsWith("s", StringComparison.OrdinalIgnoreCase);
				bool isOffsuit = comboGroup.EndsWith("o", StringComparison.OrdinalIgnoreCase);

				// Dividing by group size makes each group value the mean combo weight. Example:
				// AKs weights 1, 1, 0.5 and 0.5 give 0.75.
				float max_possible_combos = isSuited ? 4f : isOffsuit ? 12f : 6f;

				var adjustedWeight = weight / max_possible_combos;

				if (!groupedWeights.TryAdd(comboGroup, adjustedWeight))
				{
					groupedWeights[comboGroup] += adjustedWeight;
				}
			}

			return groupedWeights;
		}

		
		
		public static List<float> ConvertComboRangeToComboGroupRange(IList<float> range)
		{
			if (range == null) throw new ArgumentNullException(nameof(range));

			var groupData = new Dictionary<string, float>();

			// range needs exactly one entry per HandOrder combo. A longer list runs past
			// HandOrder, and a shorter one leaves groups unset, so the lookup below throws.
			for (int i = 0; i < range.Count; i++)
			{
				var comboGroup = GetComboGroupFromCombo(HandOrder[i]);
				float value = range[i];
				float max_possible_combos = comboGroup.EndsWith("s", StringComparison.OrdinalIgnoreCase) ? 4f : comboGroup.EndsWith("o", StringComparison.OrdinalIgnoreCase) ? 12f : 6f;

				if (!groupData.ContainsKey(comboGroup))
					groupData[comboGroup] = value / max_possible_combos;
				else
					groupData[comboGroup] += value / max_possible_combos;
			}

			var result = new List<float>();
			foreach (string comboGroup in ComboGroupOrder)
				result.Add(groupData[comboGroup]);

			return result;
		}

		public static List<List<float>> ConvertComboStrategyToComboGroups(IList<IList<float>> values, IList<float> range)
		{
			int numActions = values.Count;
			int numComboGroups = ComboGroupOrder.Count;
			var result = new List<List<float>>(numActions);

			for (int actionIndex = 0; actionIndex < numActions; actionIndex++)
			{
				var comboGroupValues = new List<float>(numComboGroups);

				for (int groupIndex = 0; groupIndex < numComboGroups; groupIndex++)
				{
					var combos = GetCombosFromComboGroup(ComboGroupOrder[groupIndex]);
					float weighted = 0f;
					float totalProb = 0f;

					foreach (var combo in combos)
					{
						int comboIndex = GetHandOrderIndex(combo);
						var prob = range[comboIndex];
						var val = values[actionIndex][comboIndex];

						weighted += prob * val;
						totalProb += prob;
					}

					// The group value is the range-weighted mean. Example: weights 1 and 0.5 with
					// values 0.2 and 0.8 give (0.2 + 0.4) / 1.5 = 0.4. A group with no weight gets
					// 0.
					comboGroupValues.Add(totalProb > 0f ? weighted / totalProb : 0f);
				}

				result.Add(comboGroupValues);
			}

			return result;
		}

		public static List<float> ConvertComboEvsToComboGroups(IList<float> evs, IList<float> range)
		{
			int group_count = ComboGroupOrder.Count;
			var newValues = new List<float>(group_count);

			for (int i = 0; i < group_count; i++)
			{
				var combos = GetCombosFromComboGroup(ComboGroupOrder[i]);
				float weighted = 0;
				float prob = 0;

				foreach (var combo in combos)
				{
					int comboIndex = GetHandOrderIndex(combo);
					var prob_combo = range[comboIndex];
					var ev_combo = evs[comboIndex];

					// A NaN EV adds nothing to the sum, but its weight still counts in the
					// divisor, pulling the group average toward 0.
					weighted += prob_combo * (float.IsNaN(ev_combo) ? 0 : ev_combo);
					prob += prob_combo;
				}

				newValues.Add(prob > 0 ? weighted / prob : 0);
			}

			return newValues;
		}

		public static List<float> StrategyPercentageBreakdown(List<List<float>> strategy, List<float> range)
		{
			// Each action's share is its range-weighted frequency over the total. Example: totals
			// 30 and 10 give 0.75 and 0.25, and an all-zero total gives all zeros.
			List<float> breakdownList = strategy.Select(strat => strat.ToList().Zip(range, (freq, weight) => freq * weight).Sum()).ToList();
			float total = breakdownList.Sum();
			return breakdownList.Select(x => x == 0 ? 0 : x / total).ToList();
		}

		public static string ChooseRandomBoard(IList<string> boards)
		{
			ArgumentNullException.ThrowIfNull(boards, nameof(boards));
			return boards[Rng.Next(boards.Count)];
		}

		public static string ChooseRandomBoard(IDictionary<string, double> boards)
		{
			ArgumentNullException.ThrowIfNull(boards, nameof(boards));
			// Example: weights a 1 and b 3 total 4, and a draw of 2.5 passes a and returns b. An
			// empty dictionary or all-zero weights return nothing and reach the throw.
			double totalWeight = boards.Values.Sum();
			double randomValue = Rng.NextDouble() * totalWeight;

			double cumulativeWeight = 0.0;
			foreach (var pair in boards)
			{
				cumulativeWeight += pair.Value;
				if (randomValue < cumulativeWeight)
					return pair.Key;
			}

			throw new Exception("Could not choose a random board");
		}

		public static int ChooseAction(IList<float> strategy, int? rng = null)
		{
			// Summing in decimal keeps binary rounding out of the running total that rand is
			// compared against.
			return ChooseAction(strategy.Select(s => (decimal)s).ToList(), rng);
		}

		/// <summary>
		/// With no rng given, a number from 1 to 100 is drawn. rng is read as a percentage, so 30
		/// means 0.30.
		/// </summary>
		public static int ChooseAction(IList<decimal> strategy, int? rng = null)
		{
			rng ??= Rng.Next(1, 101);
			decimal rand = ((decimal)rng.Value / 100);

			decimal invalidAmount = strategy.Sum();
			if (rand > invalidAmount)
				rand = invalidAmount; // this is here to fix gto wizard strategy inaccuracies

			decimal sum = 0.0m;

			int numActions = strategy.Count;
			int actionIndex = -1;
			// An action is taken when rand falls strictly below the running total. Example: [0.3,
			// 0.7] picks index 0 for rng 1 to 29 and index 1 for rng 30 to 100.
			for (actionIndex = 0; actionIndex < numActions; ++actionIndex)
			{
				sum += strategy[actionIndex];
				if (rand < sum)
					break;
			}

			if (actionIndex == numActions) // rand equals the total, take the last action that has a frequency
			{
				int lastUsedAction = strategy.ToList().FindLastIndex(s => s > 0);
				if (lastUsedAction != -1)
					actionIndex = lastUsedAction;
			}

			if (actionIndex == -1)
				throw new Exception("Could not choose an action");

			return actionIndex;
		}

		public enum FlopPairedness
		{
			Unpaired,
			Paired,
			Trips,
		}

		public enum FlopTone
		{
			Rainbow,
			TwoTone,
			Monotone
		};

		/// <summary>
		/// Only 0, 3, 4 and 5 board cards name a street; any other count throws.
		/// </summary>
		public static Street GetStreetFromCardCount(int count)
		{
			return count switch
			{
				0 => Street.Preflop,
				3 => Street.Flop,
				4 => Street.Turn,
				5 => Street.River,
				_ => throw new Exception($"Cannot get poker street from card count {count}"),
			};
		}

		// sorted descending based on deck, so if flop given, first is highest
		public static IList<string> SortCards(IEnumerable<string> cards)
		{
			var deck = GetNewDeck();
			// Descending deck index puts the highest rank first and breaks ties s, h, d, c. A card
			// spelled differently from the deck, such as AS, gets index -1 and sorts last.
			return cards.OrderByDescending(c => deck.IndexOf(c)).ToArray();
		}

		public static IList<string> SortCards(string cards)
		{
			return SortCards(GetCardsFromString(cards));
		}

		public static FlopPairedness GetFlopPairedness(string flop)
		{
			// Reads only the first three cards; fewer than three throws.
			char[] ranks = GetCardsFromString(flop).Select(c => c[0]).ToArray();
			if (ranks[0] == ranks[1] || ranks[0] == ranks[2] || ranks[1] == ranks[2])
			{
				if (ranks[0] == ranks[1] && ranks[0] == ranks[2])
					return FlopPairedness.Trips;
				else
					return FlopPairedness.Paired;
			}
			else
				return FlopPairedness.Unpaired;
		}

		/// <summary>
		/// Trips flops always come back XYZ and so Rainbow, while SSX, SXS and XSS are all TwoTone.
		/// </summary>
		public static FlopTone GetFlopTone(string board)
		{
			FlopSuitedness suitedness = GetFlopSuitedness(board);
			return suitedness switch
			{
				FlopSuitedness.SSS => FlopTone.Monotone,
				FlopSuitedness.XYZ => FlopTone.Rainbow,
				_ => FlopTone.TwoTone
			};
		}

		public static FlopSuitedness GetFlopSuitedness(string board)
		{
			return GetFlopSuitedness(GetCardsFromString(board));
		}

		public static FlopSuitedness GetFlopSuitedness(IList<string> board)
		{
			// Sorting first makes the pattern depend only on the cards, not on the order given.
			// Pass only the three flop cards: a longer list is sorted as a whole, and then its
			// three highest cards are classified.
			board = PokerHelper.SortCards(board);
			char s1 = board[0][1], s2 = board[1][1], s3 = board[2][1];
			char[] ranks = board.Select(c => c[0]).ToArray();
			// On a paired-high flop the two paired cards always differ in suit, so a low card
			// matching either of them is reported as SXS. Example: Ah Ad 5h and Ad Ah 5d both give
			// SXS.
			if (ranks[0] == ranks[1] && ranks[0] != ranks[2])
			{
				if (s1 == s3 || s2 == s3)
					return FlopSuitedness.SXS;
				else
					return FlopSuitedness.XYZ;
			}
			else if (ranks[0] != ranks[1] && ranks[1] == ranks[2])
			{
				if (s1 == s2 || s1 == s3)
					return FlopSuitedness.SSX;
				else
					return FlopSuitedness.XYZ;
			}
			else
			{
				// Unpaired and trips flops both land here; trips always have three different
				// suits, so they give XYZ.
				if (s1 == s2 && s2 == s3)
					return FlopSuitedness.SSS;
				else if (s1 == s2 && s2 != s3)
					return FlopSuitedness.SSX;
				else if (s1 == s3 && s1 != s2)
					return FlopSuitedness.SXS;
				else if (s2 == s3 && s2 != s1)
					return FlopSuitedness.XSS;
				else if (s1 != s2 && s1 != s3 && s2 != s3)
					return FlopSuitedness.XYZ;
				else
					throw new Exception();
			}
		}
		/// <summary>
		/// e.g. if you give it board AdKhQhJh9s, with a flop list that doesn't have AdKhQh in it but AhKhQh is in it, it will give you AhKhQhJs9h or another possibility that's consistent with the same flop suitedness
		/// </summary>
		public static string GetSimilarBoardFromList(string board, IList<string> availableFlops)
		{
			return GetSimilarBoardFromList(GetCardsFromString(board), availableFlops);
		}

		public static string GetSimilarBoardFromList(IList<string> originalBoard, IList<string> availableFlops)
		{
			ArgumentNullException.ThrowIfNull(originalBoard, nameof(originalBoard));
			ArgumentNullException.ThrowIfNull(availableFlops, nameof(availableFlops));

			// Only the first three cards are taken as the flop, so the turn and river must sit at
			// indexes 3 and 4.
			IList<string> originalFlop = PokerHelper.SortCards(originalBoard.Take(3));
			FlopSuitedness originalFlopSuitedness = PokerHelper.GetFlopSuitedness(originalFlop);

			char[] originalRanks = originalFlop.Select(c => c[0]).ToArray();
			char[] originalFlopSuits = originalFlop.Select(c => c[1]).ToArray();

			string result = "";
			// A candidate needs the same three sorted ranks and the same suit pattern. If several
			// qualify, the last one in the list wins; if none do, result stays empty.
			foreach (var flop in availableFlops)
			{
				IList<string> flopCards = PokerHelper.SortCards(PokerHelper.GetCardsFromString(flop));
				char[] ranks = flopCards.Select(c => c[0]).ToArray();
				if (originalRanks[0] == ranks[0] && originalRanks[1] == ranks[1] && originalRanks[2] == ranks[2] && PokerHelper.GetFlopSuitedness(flopCards) == originalFlopSuitedness)
					result = flop;
			}

			// A flop-only board returns the matched entry as spelled in availableFlops. An empty
			// result is returned before any turn or river is read.
			if (originalBoard.Count == 3 || string.IsNullOrWhiteSpace(result))
				return result;

			bool isTrips = originalRanks[0] == originalRanks[1] && originalRanks[1] == originalRanks[2];
			bool isPaired = !isTrips && originalRanks[0] == originalRanks[1];
			bool isPairedLow = !isTrips && originalRanks[1] == originalRanks[2];
			bool isMonotone = originalFlopSuitedness == FlopSuitedness.SSS;
			// On a paired flop with one shared suit, either paired card may hold that suit, so
			// suits are matched by how often they appear on the flop rather than by position.
			bool isPairedWith2ToneFlop = (isPaired || isPairedLow) && (originalFlopSuitedness == FlopSuitedness.SSX || originalFlopSuitedness == FlopSuitedness.SXS || originalFlopSuitedness == FlopSuitedness.XSS);

			// These suits keep the order in which the matched entry is written, while the original
			// suits are sorted. Turn and river suits therefore map by position only when
			// availableFlops entries are in SortCards order.
			List<char> newFlopSuits = PokerHelper.GetCardsFromString(result).Select(c => c[1]).ToList();

			char turnRank = originalBoard[3][0], turnSuit = originalBoard[3][1];
			int turnSuitIndexOnFlop = originalFlopSuits.ToList().IndexOf(turnSuit); // will be -1 if you couldn't find the suit on the flop
			char newTurnSuit;
			// A turn suit absent from the flop takes the first suit in c, d, h, s order that the
			// new flop lacks, so a turn of a new suit stays a new suit.
			if (turnSuitIndexOnFlop != -1)
			{
				if (isPairedWith2ToneFlop) // if paired with 2 tone flop, you need to make new flop and new turn consistent
				{
					int originalTurnSuitCountOnFlop = originalFlopSuits.Count(s => s == turnSuit); // find out how many of this suit the turn is on the flop
					// Example: original Ah Ad 5h matched to As Ah 5s. A turn 7h (suit seen twice)
					// becomes 7s, and a turn 7d (seen once) becomes 7h.
					newTurnSuit = newFlopSuits // find new suit on flop that represents the same number of that suit as the turn does
									  .First(s => newFlopSuits.Count(s2 => s2 == s) == originalTurnSuitCountOnFlop);
				}
				else
					newTurnSuit = newFlopSuits[turnSuitIndexOnFlop];
			}
			else // find new suit that wasn't on flop
				newTurnSuit = PokerHelper.SUITS.First(s => !newFlopSuits.Contains(s[0]))[0];

			string newTurn = $"{turnRank}{newTurnSuit}";
			if (originalBoard.Count == 4)
				return result + newTurn;

			char riverRank = originalBoard[4][0], riverSuit = originalBoard[4][1];
			int riverSuitIndexOnFlop = originalFlopSuits.ToList().IndexOf(riverSuit); // will be -1 if you couldn't find the suit on the flop
			char newRiverSuit;
			// A river off the flop that matches the turn keeps that match. Any other river off the
			// flop takes a suit missing from both the new flop and the new turn.
			if (riverSuitIndexOnFlop != -1)
			{
				if (isPairedWith2ToneFlop) // if paired with 2 tone flop, you need to make new flop and new river consistent
				{
					int originalRiverSuitCountOnFlop = originalFlopSuits.Count(s => s == riverSuit);
					newRiverSuit = newFlopSuits
									  .First(s => newFlopSuits.Count(s2 => s2 == s) == originalRiverSuitCountOnFlop);
				}
				else
					newRiverSuit = newFlopSuits[riverSuitIndexOnFlop];
			}
			else if (riverSuit == turnSuit)
				newRiverSuit = newTurnSuit;
			else
				newRiverSuit = PokerHelper.SUITS.First(s => !newFlopSuits.Contains(s[0]) && s[0] != newTurnSuit)[0];

			string newRiver = $"{riverRank}{newRiverSuit}";
			return result + newTurn + newRiver;
		}

		public static string MatchBoardToFlop(string board, string flop)
		{
			var origBoard = PokerHelper.GetCardsFromString(board);
			var flopSearch = new List<string>();
			flopSearch.Add(flop);
			return GetSimilarBoardFromList(origBoard, flopSearch);
		}


		/// <summary>
		/// originalBoard and isomorphicBoard must be the same length and correspond card by card,
		/// since suits are paired up by index.
		/// </summary>
		public static string MatchHolecardsToIsoBoard(IList<string> holecards, IList<string> originalBoard, IList<string> isomorphicBoard)
		{
			char[] ranks = holecards.Select(c => c[0]).ToArray();
			char[] holeCardSuits = holecards.Select(c => c[1]).ToArray();

			char[] originalBoardRanks = originalBoard.Select(c => c[0]).ToArray();
			char[] originalBoardSuits = originalBoard.Select(c => c[1]).ToArray();

			char[] isomorphicBoardSuits = isomorphicBoard.Select(c => c[1]).ToArray();

			var suitAssociations = new Dictionary<char, char>();

			// Turn and river mappings are recorded first; the ContainsKey check below keeps the
			// flop-based mappings from replacing them.
			if (originalBoard.Count == RIVER_BOARD_CARD_COUNT)
			{
				suitAssociations[originalBoardSuits[4]] = isomorphicBoardSuits[4];
				suitAssociations[originalBoardSuits[3]] = isomorphicBoardSuits[3];
			}
			if (originalBoard.Count == 4) suitAssociations[originalBoardSuits[3]] = isomorphicBoardSuits[3];

			// find single ranks first (actual pairs)
			foreach(char singleRank in originalBoardRanks.GroupBy(r => r).Where(g => g.Count() == 1).Select(g => g.Key).ToList())
			{
				char origSuit = originalBoard.First(c => c[0] == singleRank)[1];
				if (!suitAssociations.ContainsKey(origSuit))
				{
					char isoSuit = isomorphicBoard.First(c => c[0] == singleRank)[1];
					suitAssociations.Add(origSuit, isoSuit);
				}
			}

			// With three suits mapped, the fourth original suit goes to the one iso suit not yet
			// used as a value.
			if (suitAssociations.Count == 3) // fix remaining suit association
			{
				char orig = PokerHelper.SUITS.First(s => !suitAssociations.ContainsKey(s[0]))[0];
				char iso = PokerHelper.SUITS.First(s => !suitAssociations.ContainsValue(s[0]))[0];
				suitAssociations.Add(orig, iso);
			}

			// give holecard suits a new suit using the original,isomorphic mapping
			char newSuit1;
			// A hole-card suit seen on the board follows the board mapping. An unmapped one falls
			// back to the iso suit at its first board position.
			if (originalBoardSuits.Any(s => s == holeCardSuits[0]))
			{
				if (!suitAssociations.TryGetValue(holeCardSuits[0], out newSuit1))
				{
					// this is true for trips because the third rank isn't in the 
					int origSuit1OriginalIndex = originalBoardSuits.ToList().IndexOf(holeCardSuits[0]);
					newSuit1 = isomorphicBoardSuits[origSuit1OriginalIndex];
					if (suitAssociations.ContainsValue(newSuit1)) // check if we don't already have an association for this suit after the flop, because you don't want to overwrite them
					{
						// first find out which rank this suit was on the flop
						char originalRank = originalBoardRanks[origSuit1OriginalIndex];
						// find out what suit that rank was iso on the flop
						newSuit1 = isomorphicBoard.Take(3).First(c => c[0] == originalRank && c[1] != newSuit1)[1];
					}
				}
			}
			else
				newSuit1 = PokerHelper.SUITS.First(s => !isomorphicBoardSuits.Contains(s[0]))[0]; // find an unused suit if there's no suit on the flop for the hcs

			char newSuit2;
			// Suited hole cards stay suited after mapping.
			if (holeCardSuits[0] == holeCardSuits[1])
				newSuit2 = newSuit1;
			else if (originalBoardSuits.Any(s => s == holeCardSuits[1]))
			{
				if (!suitAssociations.TryGetValue(holeCardSuits[1], out newSuit2))
				{
					// this is true for trips because the third rank isn't in the 
					int origSuit2OriginalIndex = originalBoardSuits.ToList().IndexOf(holeCardSuits[1]);
					newSuit2 = isomorphicBoardSuits[origSuit2OriginalIndex];
					if (suitAssociations.ContainsValue(newSuit2)) // check if we don't already have an association for this suit after the flop, because you don't want to overwrite them
					{
						// first find out which rank this suit was on the flop
						char originalRank = originalBoardRanks[origSuit2OriginalIndex];
						// find out what suit that rank was iso on the flop
						newSuit2 = isomorphicBoard.Take(3).First(c => c[0] == originalRank && c[1] != newSuit2)[1];
					}
				}
			}
			else
				newSuit2 = PokerHelper.SUITS.First(s => !isomorphicBoardSuits.Contains(s[0]) && s[0] != newSuit1)[0]; // find an unused suit if there's no suit on the flop for the hcs

			return $"{ranks[0]}{newSuit1}{ranks[1]}{newSuit2}";
		}

		public static string MatchHolecardsToIsoBoard(string holecards, string originalBoard, string newBoard)
		{
			return MatchHolecardsToIsoBoard(GetCardsFromString(holecards), GetCardsFromString(originalBoard), GetCardsFromString(newBoard));
		}

		/// <returns>Returns dictionary with seat numbers as keys, and absolute positions as values</returns>
		public static Dictionary<int, AbsolutePosition> GetAbsolutePositionsForSeats(List<int> seatNumbers, int dealerSeatNumber)
		{
			int playersCount = seatNumbers.Count;
			Dictionary<int, AbsolutePosition> positions = [];

			// Heads-up the dealer posts the small blind, so the dealer seat is SB, the other seat
			// is BB, and there is no BTN.
			if(playersCount == 2)
			{
				foreach(int seat in seatNumbers)
					positions.Add(seat, seat == dealerSeatNumber ? AbsolutePosition.SB : AbsolutePosition.BB);
				return positions;
			}

			// Expects dealerSeatNumber to be one of seatNumbers and the seat count to match one of
			// the label lists below.
			positions.Add(dealerSeatNumber, AbsolutePosition.BTN);

			var positionStrings = new List<string>();
			// Labels run in preflop action order after the button. Ten players, or any count not
			// listed, use the full list.
			positionStrings.AddRange(playersCount switch
			{
				9 => new string[] { "SB", "BB", "UTG", "UTG1", "UTG2", "LJ", "HJ", "CO" },
				8 => new string[] { "SB", "BB", "UTG", "UTG1", "LJ", "HJ", "CO" },
				7 => new string[] { "SB", "BB", "UTG", "LJ", "HJ", "CO" },
				6 => new string[] { "SB", "BB","LJ", "HJ", "CO" },
				5 => new string[] { "SB", "BB","HJ", "CO" },
				4 => new string[] { "SB", "BB","CO" },
				3 => new string[] { "SB", "BB" },
				_ => new string[] { "SB", "BB", "UTG", "UTG1", "UTG2", "UTG3", "LJ", "HJ", "CO" },
			});


			// Labels are handed out from the end of the list: first to seats below the dealer,
			// highest first, then to seats above it, highest first. Example: seats 1 to 6 with
			// dealer 3 give 2 CO, 1 HJ, 6 LJ, 5 BB, 4 SB.
			seatNumbers = [.. seatNumbers.OrderByDescending(x=>x)];

			foreach (int seatNumber in seatNumbers)
			{
				if (seatNumber < dealerSeatNumber)
				{
					string position = positionStrings.Last();
					// Labels must match AbsolutePosition member names, since Enum.Parse throws
					// otherwise.
					AbsolutePosition pos = Enum.Parse<AbsolutePosition>(position);

					positions.Add(seatNumber, pos);
					positionStrings.Remove(position);
				}
			}

			foreach (int seatNumber in seatNumbers)
			{
				if (seatNumber > dealerSeatNumber)
				{
					string position = positionStrings.Last();
					AbsolutePosition pos = Enum.Parse<AbsolutePosition>(position);

					positions.Add(seatNumber, pos);
					positionStrings.Remove(position);
				}
			}

			return positions;
		}

		/// <summary>
		/// Relies on AbsolutePosition values rising in postflop action order, the same order
		/// GetAbsolutePositionsPostflopOrder sorts by. The player is IP only if no opponent acts
		/// later, which includes an empty list.
		/// </summary>
		public static RelativePosition GetPlayerRelativePositionPostflop(AbsolutePosition playerPosition, List<AbsolutePosition> opponentPositions)
		{
			foreach (AbsolutePosition oppPos in opponentPositions)
			{
				if (playerPosition < oppPos)
					return RelativePosition.OOP;
			}

			return RelativePosition.IP;
		}

		/// <summary>
		/// Equal positions count as OOP.
		/// </summary>
		public static RelativePosition GetPlayerRelativePositionPostflop(AbsolutePosition playerPosition, AbsolutePosition opponentPosition)
		{
			if(playerPosition > opponentPosition)
				return RelativePosition.IP;
			else
				return RelativePosition.OOP;
		}

		public static RelativePosition GetRelativePositionPreflop(AbsolutePosition heroPosition, AbsolutePosition villainPosition)
		{
			int heroOrder = GetAbsolutePositionPreflopOrder(heroPosition);
			int villainOrder = GetAbsolutePositionPreflopOrder(villainPosition);

			if (heroOrder <= villainOrder)
				return RelativePosition.OOP;
			else
				return RelativePosition.IP;
		}

		public static int GetAbsolutePositionPreflopOrder(AbsolutePosition position)
		{
			// PreflopPositionOrder needs a member named like each AbsolutePosition, or Enum.Parse
			// throws. In the caller, equal order counts as OOP.
			return (int)Enum.Parse(typeof(PreflopPositionOrder), position.ToString());
		}

		public static List<AbsolutePosition> GetAbsolutePositions(int playersCount, StraddleType straddleType = StraddleType.None)
		{
			if (playersCount < 2 || playersCount > 10)
				throw new ArgumentException($"{playersCount} must be between {2} and {10}");

			// Built in preflop action order, first to act first. Example: 6 players give LJ HJ CO
			// BTN SB BB.
			List<AbsolutePosition> positions = [];

			if (playersCount > 6) positions.Add(AbsolutePosition.UTG);
			if (playersCount > 7) positions.Add(AbsolutePosition.UTG1);
			if (playersCount > 8) positions.Add(AbsolutePosition.UTG2);
			if (playersCount > 9) positions.Add(AbsolutePosition.UTG3);
			if (playersCount > 5) positions.Add(AbsolutePosition.LJ);
			if (playersCount > 4) positions.Add(AbsolutePosition.HJ);
			if (playersCount > 3) positions.Add(AbsolutePosition.CO);
			if (playersCount > 2) positions.Add(AbsolutePosition.BTN);
			positions.Add(AbsolutePosition.SB);
			positions.Add(AbsolutePosition.BB);

			// A single straddle moves the first actor to the end. Example: 6 players give HJ CO
			// BTN SB BB LJ, and heads-up gives BB SB.
			if(straddleType == StraddleType.Single)
			{
				AbsolutePosition pos = positions.First();
				positions.Remove(pos);
				positions.Add(pos);
			}

			// A double straddle moves the first two actors to the end, keeping their order.
			if (straddleType == StraddleType.Double)
			{
				AbsolutePosition pos1 = positions.First();
				positions.Remove(pos1);
				AbsolutePosition pos2 = positions.First();
				positions.Remove(pos2);
				positions.Add(pos1);
				positions.Add(pos2);
			}

			return positions;
		}

		public static List<AbsolutePosition> GetAbsolutePositionsPostflopOrder(int playersCount, StraddleType straddleType)
		{
			return GetAbsolutePositions(playersCount, straddleType).OrderBy(x => (int)x).ToList();
		}

		public static Dictionary<AbsolutePosition, float> MapStacksToPositions<TStack>(IReadOnlyList<TStack> stacks, StraddleType straddleType, float unitInChips = 1f)
			where TStack : INumber<TStack>
		{
			// Stacks are matched by index to GetAbsolutePositions, so they must follow that
			// preflop order with any straddle rotation applied. Their count, 2 to 10, sets the
			// player count. Example: heads-up [100, 200] with unitInChips 0.5 gives SB 50 and BB
			// 100.
			var positions = GetAbsolutePositions(stacks.Count, straddleType);
			var mapping = new Dictionary<AbsolutePosition, float>(positions.Count);

			for (int i = 0; i < positions.Count; i++)
				mapping[positions[i]] = float.CreateChecked(stacks[i]) * unitInChips;

			return mapping;
		}

		/// <summary>
		/// Returns the available node id that equals the requested one, ignoring case.
		/// </summary>
		public static string GetClosestMatchingPreflopNodeId(string requestedNodeId, List<string> availableNodeIds, float firstRaiseDiffThreshold = 1, float raiseDiffThreshold = 2.5f)
		{
			// Returns null when no id matches.
			return availableNodeIds.FirstOrDefault(id => string.Equals(id, requestedNodeId, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Compares segment by segment, so availableSegments needs at least as many entries as
		/// requestedSegments. The difference returned is the one from the first raise.
		/// </summary>
		private static (bool isMatch, float amountDifference) GetMatchingPreflopNode(IReadOnlyList<string> requestedSegments, IReadOnlyList<string> availableSegments, float firstRaiseDiffThreshold, float nonFirstRaiseDiffThreshold)
		{
			float diff = 0;
			for (int i = 0;  i < requestedSegments.Count; i++)
			{
				string requestedSegment = requestedSegments[i];
				string availableSegment = availableSegments[i];

				// Request segments "r" or "0" match anything at that position.
				if (requestedSegment is "r" or "0")
					continue;

				if (availableSegment[0] != requestedSegment[0])
					return (false, -1);
				else if (availableSegment[0] is 'c' or 'f')
				{
					if (availableSegment[0] != requestedSegment[0])
						return (false, -1);
				}
				else
				{
					// The amount follows the action letter and is parsed with the current culture.
					// Example: requested r2.5 against available r2 differs by 0.5, within a
					// first-raise threshold of 1.
					float raiseAmt = float.Parse(availableSegment.AsSpan(1));
					float availableDiff = Math.Abs(float.Parse(requestedSegment.AsSpan(1)) - raiseAmt);
					// Until a nonzero difference is recorded, each raise is held to the
					// first-raise threshold. An exact first raise leaves diff at 0, so the next
					// raise is also treated as first.
					if (diff <= 0)
					{
						diff = availableDiff;
						if (availableDiff > firstRaiseDiffThreshold)
							return (false, -1);
					}
					else
					{
						if (availableDiff > nonFirstRaiseDiffThreshold)
							return (false, -1);
					}
				}
				
			}

			return (true, diff);
		}

		// structure is in the following format. Key is 4 representative cards
		// ex:
		// K,6 -> K accounts for Ks Kh Kd Kc, and 6 accounts for 6s, 6h, 6d, 6c
		// weight is total number of possible flops possible
		// all flops use actual suit opposed to a representative suit
		private static readonly Lazy<ConcurrentDictionary<string, double>> _uniqueFlops = new(() =>
		{
			// generate flops
			string[] deck = GetNewDeck().ToArray();
			List<string> flopsList = [];
			HashSet<string> flopsWithDetails = [];
			Dictionary<string, double> uniqueFlops = [];
			// Visits each of the 22100 three-card combinations once.
			for (int wr1 = 0; wr1 < deck.Length; ++wr1)
				for (int wr2 = wr1 + 1; wr2 < deck.Length; ++wr2)
					for (int wr3 = wr2 + 1; wr3 < deck.Length; ++wr3)
					{
						string c1 = deck[wr1], c2 = deck[wr2], c3 = deck[wr3];
						var flop = SortCards([c1, c2, c3]);
						// structure is in the following format. Key is the three ranks and the flop suitedness
						// ex:
						// K,6 -> K accounts for Ks Kh Kd Kc, and 6 accounts for 6s, 6h, 6d, 6c
						// weight is total number of possible flops possible
						// all flops use actual suit opposed to a representative suit
						string flopDetails = string.Join("", [flop[0][0], flop[1][0], flop[2][0]]);
						FlopSuitedness flopSuitedness = PokerHelper.GetFlopSuitedness(flop);
						// Flops with the same sorted ranks and suit pattern form one class, and
						// its count is how many real flops it covers. Example: AKQ gives SSS 4,
						// SSX, SXS and XSS 12 each, and XYZ 24, for 64 in all.
						string strFlopWithDetails = $"{flopDetails}{flopSuitedness}";
						if (!flopsWithDetails.Add(strFlopWithDetails))
							++uniqueFlops[strFlopWithDetails];
						else
						{
							uniqueFlops[strFlopWithDetails] = 1;
							flopsWithDetails.Add(strFlopWithDetails);
							// The first flop seen in a class is kept, in sorted form, as the key
							// returned for that class.
							flopsList.Add(string.Join("", flop));
						}
					}

			string[] detailedFlops = flopsWithDetails.ToArray();

			// convert to the weird dictionary with the 4 representative flop details
			ConcurrentDictionary<string, double> ret = new();
			for (int i = 0; i < flopsList.Count; ++i)
				ret.TryAdd(flopsList[i], uniqueFlops[detailedFlops[i]]);
			return ret;
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		public static ConcurrentDictionary<string, double> GenerateUniqueFlops()
		{
			return _uniqueFlops.Value;
		}

		private static readonly Lazy<ConcurrentBag<string>> _allFlops = new(() =>
		{
			// generate flops
			string[] deck = GetNewDeck().ToArray();
			// ConcurrentBag has no defined enumeration order, so the order of these flops cannot
			// be relied on.
			var flopsList = new ConcurrentBag<string>();
			for (int wr1 = 0; wr1 < deck.Length; ++wr1)
				for (int wr2 = wr1+1; wr2 < deck.Length; ++wr2)
					for (int wr3 = wr2+1; wr3 < deck.Length; ++wr3)
					{
						string c1 = deck[wr1], c2 = deck[wr2], c3 = deck[wr3];
						var flop = SortCards([c1, c2, c3]);
						flopsList.Add(string.Join("", flop));
					}

			return flopsList;
		}, LazyThreadSafetyMode.ExecutionAndPublication);
		public static ConcurrentBag<string> GenerateAllFlops()
		{
			return _allFlops.Value;
		}

		public static string ConvertSuitToSymbol(string suit)
		{
			// Case-insensitive, so "S" and "s" give the same symbol.
			return suit.ToLowerInvariant() switch
			{
				"s" => "♠",
				"h" => "♥",
				"d" => "♦",
				"c" => "♣",
				_ => throw new ArgumentException("Invalid suit: " + suit),
			};
		}
		/// <summary>
		/// Returns the frequency missing from the saved frequencies.
		/// If they sum to more than 1 they are rescaled in place and 0 is returned.
		/// </summary>
		public static float ReconstructMissingStrategyFrequency(Span<float> savedFrequencies)
		{
			double totalFrequency = 0;
			foreach (float frequency in savedFrequencies)
			{
				if (!float.IsFinite(frequency) || frequency < 0)
					throw new ArgumentOutOfRangeException(nameof(savedFrequencies), "Saved strategy frequencies must be finite and nonnegative.");

				totalFrequency += frequency;
			}

			// Example: [0.3, 0.5] is left as is and 0.2 is returned, while [0.6, 0.6] sums to 1.2
			// and is rescaled to [0.5, 0.5]. An empty span returns 1.
			if (totalFrequency <= 1d)
				return (float)(1d - totalFrequency);

			double scale = 1d / totalFrequency;
			for (int i = 0; i < savedFrequencies.Length; ++i)
				savedFrequencies[i] = (float)(savedFrequencies[i] * scale);

			return 0;
		}

		/// <summary>
		/// Calculates the accuracy of a random number (RNG) selection based on a given strategy.
		/// </summary>
		/// <param name="strategy">
		/// A list of probabilities representing the strategy, where each value is contained within the interval [a, b].
		/// The list assumes the strategy is ordered such that the aggressiveness depends on the type of strategy:
		/// - If <paramref name="higherIsAggressive"/> is true, the highest probability is considered the most aggressive.
		/// - If <paramref name="higherIsAggressive"/> is false, the lowest probability is considered the most aggressive.
		/// </param>
		/// <param name="chosenActionIndex">The index of the action that was chposen.</param>
		/// <param name="rngNumber">The number generated by the RNG, ranging from 0 to 100 inclusive.</param>
		/// <param name="higherIsAggressive">
		/// Indicates whether higher probabilities in the strategy represent greater aggressiveness.
		/// If true, higher probabilities are considered more aggressive.
		/// If false, lower probabilities are considered more aggressive, and <paramref name="rngNumber"/> will be flipped (100 - rngNumber).
		/// </param>
		/// <returns>
		/// A normalized value ranging from 0 to 1 representing how accurate the RNG number is based on the strategy.
		/// - 1 indicates the most optimal choice according to the strategy.
		/// - 0 indicates the least optimal choice based on blur or error in rng.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// Thrown if the <paramref name="strategy"/> is null or empty, or if <paramref name="rngNumber"/> is outside the range of 0 to 100.
		/// </exception>
		/// <remarks>
		///	The returned value is adjusted based on the distribution of probabilities in the strategy and the distance between 
		/// <paramref name="rngNumber"/> and the best-suited probability range in the strategy.
		/// </remarks>
		public static double CalcRngAccuracy(List<float> strategy, int chosenActionIndex, int rngNumber, bool higherIsAggressive)
		{
			if (strategy == null || strategy.Count == 0)
				throw new ArgumentException("Strategy list cannot be null or empty.");

			if (chosenActionIndex < 0 || chosenActionIndex >= strategy.Count)
				throw new ArgumentException("Chosen action index is out of range.");

			if (rngNumber < 0 || rngNumber > 100)
				throw new ArgumentException("RNG number must be between 0 and 100 (inclusive).");

			// if action isn't used and rng is chosen then it's a mistake 100%
			if (Math.Abs(strategy[chosenActionIndex]) < 0.000001f)
				return 0;

			// Make sure strategy contains probabilities that sum up to 1
			float totalProbability = strategy.Sum();
			if (totalProbability < 0.999999f || totalProbability > 1.000001f) // This is here because gto wizard can be a tad bit off sometimes.
				throw new ArgumentException($"Strategy probabilities must sum to approximately 1 (got {totalProbability}).");

			// Convert RNG number (0.0 to 1.0)
			double rngAsPercent = rngNumber / 100.0;

			// If lower values are more aggressive, invert for consistency
			if (!higherIsAggressive)
				rngAsPercent = 1 - rngAsPercent;

			// Compute cumulative probability ranges
			var probabilityRanges = new List<(double Start, double End)>(strategy.Count);
			double cumulativeProb = 0.0;

			// Each action owns [start, end) of the unit interval in list order. A zero-frequency
			// action gets an empty range that no value falls into.
			foreach (var prob in strategy)
			{
				double nextCumulative = cumulativeProb + prob;
				probabilityRanges.Add((cumulativeProb, nextCumulative));
				cumulativeProb = nextCumulative;
			}

			// Ensure the last probability range extends to 1.0 to counter floating-point rounding errors
			if (probabilityRanges.Count > 0)
			{
				var lastRange = probabilityRanges[^1];
				probabilityRanges[^1] = (lastRange.Start, 1.0);
			}

			// Find the probability range that contains rngAsPercent
			int bestMatchIndex = probabilityRanges.FindIndex(b => rngAsPercent >= b.Start && rngAsPercent < b.End);

			// A value of exactly 1.0 (rngNumber 100, or 0 when flipped) lies outside every
			// half-open range and goes to the last action.
			if (bestMatchIndex == -1)
				bestMatchIndex = strategy.Count - 1;

			// If the chosen action matches the best-fit action, calculate similarity to the expected probability range
			double accuracy;
			// Example: strategy [0.3, 0.7] and rngNumber 50 match action 1. Choosing action 0,
			// whose range is [0, 0.3], gives distance 0.2 and accuracy 0.8.
			if (chosenActionIndex == bestMatchIndex)
			{
				accuracy = 1.0; // Perfect match
			}
			else
			{
				// If the action is incorrect, reduce accuracy based on how far rngNumber is from the expected range
				var chosenRange = probabilityRanges[chosenActionIndex];

				// Calculate distance from rngNumber to the chosen action's probability range
				double distance = Math.Min(Math.Abs(rngAsPercent - chosenRange.Start), Math.Abs(rngAsPercent - chosenRange.End));

				// Apply penalty
				accuracy = Math.Max(0, 1 - distance);
			}

			// Rounded to two decimals, so a distance under 0.005 still scores 1.0.
			return Math.Round(accuracy, 2);
		}

		[GeneratedRegex("[AKQJTakqjt98765432][SDHCsdhc]", RegexOptions.Compiled)]
		private static partial Regex CardRegex();
	}
}
