/*
 * Interprets solver node ids: colon-separated paths of root markers (r, 0), actions (f fold, c
 * call or check, bN a bet or raise to N chips) and board-card segments. It does this by replaying
 * them seat by seat. The seat replays start from PokerHelper's preflop order or a given list. A
 * fold removes the seat at the turn index without advancing it, other actions advance the index,
 * and the index wraps at the end. On the flop, seats are reordered for postflop play (heads-up BB
 * then SB). The chip walks return a snapshot for each node-id prefix, and GetLastAction,
 * GetMainPot and GetNodeType build on these walks and on the seat queries.
 */
using Poker.Enums;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Poker.Solvers.UniversalSolver;

/// <summary>
/// Holds only static members and keeps no state between calls, so each method re-parses the node id
/// it is given.
/// </summary>
public class NodeId
{
	/// <summary>
	/// r and 0 are both root markers, so an id beginning r:0 spends no seat turn on either segment.
	/// </summary>
	private static bool IsRootSegment(ReadOnlySpan<char> segment)
	{
		return segment.Length == 1 && (segment[0] == '0' || segment[0] == 'r');
	}

	private static bool IsFoldSegment(ReadOnlySpan<char> segment)
	{
		return segment.Length == 1 && segment[0] == 'f';
	}

	private static bool IsCallSegment(ReadOnlySpan<char> segment)
	{
		return segment.Length == 1 && segment[0] == 'c';
	}

	private static bool IsBetSegment(ReadOnlySpan<char> segment)
	{
		// Needs at least one character after b, so a bare b is not a bet; the rest is the amount
		// read by GetBetSize.
		return segment.Length > 1 && segment[0] == 'b';
	}

	private static float GetBetSize(ReadOnlySpan<char> segment)
    {
        // Parses the text after b with the current culture's number format, accepting exponents
        // and group separators; non-numeric text throws FormatException.
        return float.Parse(segment[1..], NumberStyles.Float | NumberStyles.AllowThousands);
    }

	/// <summary>
	/// Rewrites each bet segment from chips into big blinds, rounded to two places: it divides by
	/// bbChipsPre until the first card segment and by bbChipsPost after it. For example, with
	/// bbChipsPre 100, b250 becomes b2.5. Every other segment, cards included, is copied unchanged,
	/// so the output keeps the same segment count and order.
	/// </summary>
	public static string ConvertNodeIdToBbs(string nodeId, float bbChipsPre, float bbChipsPost)
	{
		var parts = nodeId.Split(':');
		var result = new List<string>();
		var isPreflop = true;

		foreach (var part in parts)
		{
			// Once any card segment is seen, the remaining bets are postflop; the flag never goes
			// back.
			if (PokerHelper.CARD_REGEX.IsMatch(part))
			{
				isPreflop = false;
				result.Add(part);
				continue;
			}

			if (!IsBetSegment(part))
			{
				result.Add(part);
				continue;
			}

			var currentBbChips = isPreflop ? bbChipsPre : bbChipsPost;
            var betSizeInBbs = Math.Round(GetBetSize(part) / currentBbChips, 2);
            result.Add($"b{betSizeInBbs}");
		}

		return string.Join(':', result);
	}

	/// <summary>
	/// Returns the seats still in the hand when the flop is dealt, in preflop order, by replaying
	/// only the preflop actions. The id is split on runs of three adjacent cards, and the first
	/// non-empty piece, trimmed of colons, is replayed.
	/// </summary>
	private static List<AbsolutePosition> RemovePrefopFoldedPlayers(string nodeId, int tableSize, StraddleType straddleType = StraddleType.None)
	{
		const string cardRegex = "[AKQJTakqjt98765432][SDHCsdhc]";
		var prefopNodeIds = Regex.Split(
			nodeId, cardRegex + cardRegex + cardRegex,
			RegexOptions.IgnoreCase)
			.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim(':'))
			.ToList();
		var prefopNodeId = prefopNodeIds.First();
		var preflopPositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
		var nextIdx = 0;
		foreach (var val in prefopNodeId.Split(':'))
		{
			if (val.Length == 0) continue;

			if (IsRootSegment(val)) continue;

			if (IsFoldSegment(val))
			{
				// A fold removes the seat at the turn index, so the next seat slides into that
				// index and the index is not advanced; only a wrap past the end is handled.
				preflopPositions.RemoveAt(nextIdx);
				if (nextIdx >= preflopPositions.Count)
				{
					nextIdx = 0;
				}
				continue;
			}

			// A call or bet passes the turn to the next seat, wrapping to 0.
			nextIdx++;
			if (nextIdx >= preflopPositions.Count)
			{
				nextIdx = 0;
			}
		}

		return preflopPositions;
	}

	/// <summary>
	/// Replays the whole id and records, for every prefix including the root segments, a copy of
	/// each seat's chips on the current street and in total. Bet amounts are street totals
	/// (raise-to). They are multiplied by bbChipsPost / bbChipsPre when bbChipsPost is positive and
	/// by 1 otherwise, and preflop calls and bets add the ante. Folded seats stay in the result
	/// with their last figures, so their chips remain in sums over the dictionary.
	/// </summary>
	public static Dictionary<string, Dictionary<AbsolutePosition, ChipsOut>> GetPlayersChipsOut2(string nodeId, int tableSize, float sbChipsPre, float bbChipsPre, float ante, StraddleType straddleType, float bbChipsPost = 0)
	{
		var result = new Dictionary<string, Dictionary<AbsolutePosition, ChipsOut>>();

		// Seat figures are mutated as the walk proceeds. ChipsOut is a reference type (its
		// property is assigned through the indexer), so every stored snapshot must be built from
		// new objects.
		var totalChipsOut = new Dictionary<AbsolutePosition, ChipsOut>();
		// At each card these three take the seats' street chips as they stand, so they end up
		// holding the preflop, flop and turn contributions respectively.
		var totalFlopChips = new Dictionary<AbsolutePosition, float>();
		var totalTurnChips = new Dictionary<AbsolutePosition, float>();
		var totalRiverChips = new Dictionary<AbsolutePosition, float>();

		var activePositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
		// Second-to-last seat in preflop order; ElementAtOrDefault returns the enum default when
		// there are fewer than two seats.
		var cutoffPosition = activePositions.ElementAtOrDefault(activePositions.Count - 2);
		var buttonPosition = activePositions.Last();

		foreach (var pos in activePositions)
		{
			totalFlopChips.Add(pos, 0);
			totalTurnChips.Add(pos, 0);
			totalRiverChips.Add(pos, 0);
			// Blinds come only from the SB and BB seats, and every seat adds the ante; for
			// example, SB with sb 50 and ante 10 starts at 60 for both figures.
			float basePreFlopChips = pos == AbsolutePosition.SB ? sbChipsPre :
					pos == AbsolutePosition.BB ? bbChipsPre :
					0f;

			var posPreFlopChips = basePreFlopChips;
			posPreFlopChips += ante;

			// The last seat in preflop order posts the straddle. Double also has the seat
			// before it post 2bb, which together with the 4bb gives the 6bb that GetMainPot uses.
			if (straddleType == StraddleType.Single && pos == buttonPosition)
			{
				posPreFlopChips += bbChipsPre * 2f;
			}

			if (straddleType == StraddleType.Double)
			{
				if (pos == buttonPosition)
				{
					posPreFlopChips += bbChipsPre * 4f;
				}
				else if (pos == cutoffPosition)
				{
					posPreFlopChips += bbChipsPre * 2f;
				}
			}

			// The Button straddle is posted by the BTN seat itself, not by the last seat in
			// preflop order.
			if (pos == AbsolutePosition.BTN && straddleType == StraddleType.Button)
			{
				posPreFlopChips += bbChipsPre * 2f;
			}

			totalChipsOut.Add(pos, new ChipsOut(posPreFlopChips, posPreFlopChips));
		}

		var currentIdx = 0;
		// Scale for bet sizes: with bbChipsPre 100 and bbChipsPost 50, a b300 records 150 chips.
		var currentBetSize = bbChipsPost > 0 ? bbChipsPost / bbChipsPre : 1f;
		// Level to be called; it starts at one scaled big blind, so an unraised preflop call puts
		// in a big blind plus the ante.
		var currentStreetFirstBet = bbChipsPre * currentBetSize;
		var uniqueNodeSegments = new List<string>();

		var nodeSegments = nodeId.Split(':');
		var isFlop = false;
		var isTurn = false;
		var isRiver = false;

		foreach (var nodeSegment in nodeSegments)
		{
			// Every segment, root included, extends the prefix, so keys run r, r:0, r:0:c and so
			// on, matching the caller's id exactly.
			uniqueNodeSegments.Add(nodeSegment);

			var localNodeId = string.Join(':', uniqueNodeSegments);

			if (currentIdx >= activePositions.Count)
			{
				currentIdx = 0;
			}

			var position = activePositions[currentIdx];

			if (PokerHelper.CARD_REGEX.IsMatch(nodeSegment))
			{
				// GetStreet counts the card segments in the prefix, giving the street that this
				// card segment opens.
				var street = GetStreet(localNodeId);

				// The flags make each transition happen once and only in the order flop, turn,
				// river.
				if (!isFlop && street == Street.Flop)
				{
					foreach (var pos in activePositions)
					{
						totalFlopChips[pos] = totalChipsOut[pos].CurrentStreet;
					}

					isFlop = true;

					// Postflop order is ascending AbsolutePosition value, except heads-up where it
					// is BB then SB; the list is replaced by a new one.
					var activePositionsFlop = tableSize != 2 ? activePositions.OrderBy(x => x).ToList() : [
						AbsolutePosition.BB, AbsolutePosition.SB
					];
					activePositions = activePositionsFlop;

					currentIdx = 0;
					// A new street has no level, so a call before any bet (a check) adds nothing.
					currentStreetFirstBet = 0;

					ResetCurrentStreetChips(totalChipsOut);
				}

				if (isFlop && !isTurn && street == Street.Turn)
				{
					foreach (var pos in activePositions)
					{
						totalTurnChips[pos] = totalChipsOut[pos].CurrentStreet;
					}

					isTurn = true;
					currentIdx = 0;
					currentStreetFirstBet = 0;

					ResetCurrentStreetChips(totalChipsOut);
				}

				if (isTurn && !isRiver && street == Street.River)
				{
					foreach (var pos in activePositions)
					{
						totalRiverChips[pos] = totalChipsOut[pos].CurrentStreet;
					}

					isRiver = true;
					currentIdx = 0;
					currentStreetFirstBet = 0;

                    ResetCurrentStreetChips(totalChipsOut);
				}

				// Total becomes the stored earlier-street amounts plus the current street.
				// Snapshots not taken yet are still 0, and only seats still active are refreshed.
				foreach (var pos in activePositions)
				{
					var currentStreetFullPotChips = 0f;

					if (totalFlopChips.ContainsKey(pos))
					{
						currentStreetFullPotChips += totalFlopChips[pos];
					}

					if (isFlop && totalTurnChips.ContainsKey(pos))
					{
						currentStreetFullPotChips += totalTurnChips[pos];
					}

					if (isTurn && totalRiverChips.ContainsKey(pos))
					{
						currentStreetFullPotChips += totalRiverChips[pos];
					}

					currentStreetFullPotChips += totalChipsOut[pos].CurrentStreet;
					totalChipsOut[pos].Total = currentStreetFullPotChips;
				}

				// Snapshots are copies, because the live ChipsOut objects are reset and
				// overwritten later in the walk.
				result[localNodeId] = totalChipsOut.ToDictionary(
					x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));

				// A card segment is not a seat action, so the turn index is not advanced.
				continue;
			}

			if (IsFoldSegment(nodeSegment))
			{
				// The folding seat leaves the order and the next seat slides into currentIdx, so
				// the index is not advanced; its chips stay in totalChipsOut.
				activePositions.RemoveAt(currentIdx);

				result[localNodeId] = totalChipsOut.ToDictionary(
					x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));

				continue;
			}

			if (IsCallSegment(nodeSegment))
			{
				// With no level on the street (a postflop check), the seat's figures are
				// unchanged.
				if (currentStreetFirstBet > 0)
				{
					// The caller's street figure becomes the level, plus the ante preflop; for
					// example, a preflop level of 100 with ante 10 gives 110.
					totalChipsOut[position].CurrentStreet = isFlop ? currentStreetFirstBet :
						currentStreetFirstBet + ante;

					var totalChips = 0f;

					if (totalFlopChips.ContainsKey(position))
					{
						totalChips += totalFlopChips[position];
					}

					if (isFlop && totalTurnChips.ContainsKey(position))
					{
						totalChips += totalTurnChips[position];
					}

					if (isTurn && totalRiverChips.ContainsKey(position))
					{
						totalChips += totalRiverChips[position];
					}

					totalChips += isFlop ? currentStreetFirstBet : currentStreetFirstBet + ante;
					totalChipsOut[position].Total = totalChips;
				}
			}
			else if (IsBetSegment(nodeSegment))
			{
				// A bet sets the new level to the scaled amount and replaces, rather than adds to,
				// the seat's street chips.
				currentStreetFirstBet = (GetBetSize(nodeSegment)) * currentBetSize;
				totalChipsOut[position].CurrentStreet = isFlop ? currentStreetFirstBet :
					currentStreetFirstBet + ante;

				var totalChips = 0f;

				if (totalFlopChips.ContainsKey(position))
				{
					totalChips += totalFlopChips[position];
				}

				if (isFlop && totalTurnChips.ContainsKey(position))
				{
					totalChips += totalTurnChips[position];
				}

				if (isTurn && totalRiverChips.ContainsKey(position))
				{
					totalChips += totalRiverChips[position];
				}

				totalChips += isFlop ? currentStreetFirstBet : currentStreetFirstBet + ante;

				totalChipsOut[position].Total = totalChips;
			}

			// Root segments take no turn; calls, bets and other non-card segments advance the
			// index.
			if (!IsRootSegment(nodeSegment))
			{
				currentIdx++;
			}

			result[localNodeId] = totalChipsOut.ToDictionary(
				x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));
		}

		return result;
	}

	/// <summary>
	/// Zeroes the street figure of every seat in the dictionary, folded seats included, and leaves
	/// Total as it is.
	/// </summary>
	private static void ResetCurrentStreetChips(Dictionary<AbsolutePosition, ChipsOut> chipsOut)
	{
        foreach (var o in chipsOut)
        {
            chipsOut[o.Key].CurrentStreet = 0;
        }
    }

	/// <summary>
	/// Preflop-only walk keyed by prefix; each list holds two equal numbers, the chips a seat has
	/// put in, ante included. Bets are taken unscaled, and a call matches the last bet (starting at
	/// bbChips) plus the ante. Only action segments get an entry, except that the exact id r:0
	/// returns its starting figures alone.
	/// </summary>
	private static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOutPreflop(string nodeId, int tableSize, float sbChips, float bbChips, float ante, StraddleType straddleType)
	{
		var result = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();

		var preflopPositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
		var preflopTotalChipsOut = new Dictionary<AbsolutePosition, List<float>>();

		var cutoffPosition = preflopPositions.ElementAtOrDefault(preflopPositions.Count - 2);
		var buttonPosition = preflopPositions.Last();
		foreach (var pos in preflopPositions)
		{
			float basePreFlopChips = pos == AbsolutePosition.SB ? sbChips :
					pos == AbsolutePosition.BB ? bbChips :
					0f;

			var posPreFlopChips = basePreFlopChips;
			posPreFlopChips += ante;

			if (straddleType == StraddleType.Single && pos == buttonPosition)
			{
				posPreFlopChips += bbChips * 2f;
			}

			if (straddleType == StraddleType.Double)
			{
				if (pos == buttonPosition)
				{
					posPreFlopChips += bbChips * 4f;
				}
				else if (pos == cutoffPosition)
				{
					posPreFlopChips += bbChips * 2f;
				}
			}

			if (pos == AbsolutePosition.BTN && straddleType == StraddleType.Button)
			{
				posPreFlopChips += bbChips * 2f;
			}

			// Both entries start equal and stay equal throughout this walk.
			preflopTotalChipsOut.Add(pos, [posPreFlopChips, posPreFlopChips]);
		}

		if (nodeId == "r:0")
		{
			result[nodeId] = preflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
			return result;
		}

		var currentIdx = 0;
		var currentBetSize = bbChips;

		var uniqueNodeSegments = "";
		var nodeSegments = nodeId.Split(':');

		for (var i = 0; i < nodeSegments.Length; i++)
		{
			var nodeSegment = nodeSegments[i];
			// The prefix is extended before the skips, so keys keep root and empty segments and
			// match the caller's id.
			uniqueNodeSegments += i == 0 ? nodeSegment : $":{nodeSegment}";

			if (nodeSegment.Length == 0) continue;

			if (IsRootSegment(nodeSegment)) continue;

			if (currentIdx >= preflopPositions.Count)
			{
				currentIdx = 0;
			}

			var position = preflopPositions[currentIdx];

			if (IsFoldSegment(nodeSegment))
			{
				// Removing without advancing hands the turn to the seat that slides into this
				// index.
				preflopPositions.RemoveAt(currentIdx);
				result[uniqueNodeSegments] = preflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
				continue;
			}

            if (IsCallSegment(nodeSegment))
            {
                preflopTotalChipsOut[position][0] = currentBetSize + ante;
                preflopTotalChipsOut[position][1] = currentBetSize + ante;
            }
            else if (IsBetSegment(nodeSegment))
            {
                currentBetSize = GetBetSize(nodeSegment);
                preflopTotalChipsOut[position][0] = currentBetSize + ante;
                preflopTotalChipsOut[position][1] = currentBetSize + ante;
            }

			currentIdx++;
			result[uniqueNodeSegments] = preflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
		}

		return result;
	}

	/// <summary>
	/// Walks the actions after the flop for the given seats. For each seat, index 1 is its chips on
	/// the current street and index 0 is what its last bet or call added. For example, a seat that
	/// bet b100 and then calls a raise to b300 ends at [200, 300]. Keys are prefixes of
	/// postflopNodeId only.
	/// </summary>
	private static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOutPostflop(string postflopNodeId, List<AbsolutePosition> positions, int tableSize, StraddleType straddleType)
	{
		var result = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();
		// A new list is built, so folds here do not change the caller's list. A heads-up table acts
		// BB then SB after the flop.
		var flopPositions = tableSize != 2 ? [.. positions.OrderBy(x => x)] : new List<AbsolutePosition>
		{
			AbsolutePosition.BB, AbsolutePosition.SB
		};

		positions = flopPositions;
		var postflopTotalChipsOut = new Dictionary<AbsolutePosition, List<float>>();

		foreach (var pos in positions)
		{
			postflopTotalChipsOut.Add(pos, [0, 0]);
		}

		var currentIdx = 0;
		var uniqueNodeSegments = "";
		var currentBetSize = 0f;

		foreach (var nodeSegment in postflopNodeId.Split(':'))
		{
			// Joins segments with ':' so keys mirror the prefixes of postflopNodeId.
			uniqueNodeSegments += uniqueNodeSegments.Length != 0 ? $":{nodeSegment}" : nodeSegment ?? "";

			if (currentIdx >= positions.Count)
			{
				currentIdx = 0;
			}

			var position = positions[currentIdx];

			if (IsFoldSegment(nodeSegment))
			{
				// The snapshot is taken before the seat is removed, so the fold key shows the
				// figures unchanged.
				result[uniqueNodeSegments] = postflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());

				positions.RemoveAt(currentIdx);
				continue;
			}

            if (IsCallSegment(nodeSegment))
            {
                // A call with no open bet is a check and changes nothing.
                if (currentBetSize > 0)
                {
                    postflopTotalChipsOut[position][0] = currentBetSize - postflopTotalChipsOut[position][1];
                    postflopTotalChipsOut[position][1] = currentBetSize;
                }
            }
            else if (IsBetSegment(nodeSegment))
            {
                currentBetSize = (GetBetSize(nodeSegment));
                postflopTotalChipsOut[position][0] = currentBetSize - postflopTotalChipsOut[position][1];
                postflopTotalChipsOut[position][1] = currentBetSize;
            }
            else
            {
                // Any segment other than f, c or bN clears the level and restarts at the first
                // seat, and each seat's running street total restarts at 0.
                currentBetSize = 0;
                currentIdx = 0;
                foreach (var chips in postflopTotalChipsOut.Values)
                    chips[1] = 0;
                result[uniqueNodeSegments] = postflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
                continue;
            }

            currentIdx++;
            // Wraps to the first seat after the last one acts.
            if (currentIdx > positions.Count - 1) currentIdx = 0;
            result[uniqueNodeSegments] = postflopTotalChipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
		}

		return result;
	}

	/// <summary>
	/// Dispatches on where the id stands. A card-bearing id that splits into a single piece (such
	/// as r:0:c:c:AsKdQh) gets one entry of zeroed seats still in the hand. An id with actions
	/// after the flop gets postflop figures under full-id keys. An id without cards is walked
	/// preflop. Splitting on runs of three adjacent cards removes those cards, and empty pieces are
	/// dropped.
	/// </summary>
	public static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOut(
		string nodeId,
		int tableSize,
		float sbPreflopChips,
		float bbPreflopChips,
		float ante,
		StraddleType straddleType)
	{
		const string cardRegex = "[AKQJTakqjt98765432][SDHCsdhc]";

		var nodeIdSplit = Regex
			.Split(nodeId, cardRegex + cardRegex + cardRegex, RegexOptions.IgnoreCase)
			.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim(':'))
			.ToList();

		var preflopNodeId = nodeIdSplit[0];

		if (nodeIdSplit.Count == 1 && PokerHelper.CARD_REGEX.IsMatch(nodeId))
		{
			var preflopPositions = RemovePrefopFoldedPlayers(preflopNodeId, tableSize, straddleType);

			return new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>()
			{
				{ nodeId, preflopPositions.ToDictionary(x => x, x => { var list = new List<float>(); list.Add(0f); list.Add(0f); return list; }) }
			};
		}

		if (nodeIdSplit.Count > 1)
		{
			// Text after the flop, including the turn card, the river card and all later actions.
			var postflopNodeId = nodeIdSplit[1];
			var preflopPositions = RemovePrefopFoldedPlayers(preflopNodeId, tableSize, straddleType);
			var flopPositions = tableSize != 2 ? [.. preflopPositions.OrderBy(x => x)] : new List<AbsolutePosition>
			{
				AbsolutePosition.BB, AbsolutePosition.SB
			};

			preflopPositions = flopPositions;
			var postflopNodeChipsOuts = GetPlayersChipsOutPostflop(postflopNodeId, preflopPositions, tableSize, straddleType);

			// Greedy match up to the last run of three cards preceded by ':', that is, the preflop
			// prefix plus the flop, e.g. r:0:c:c:AsKdQh.
			var preflopNodeIdAdditional = Regex.Match(nodeId, ".+:" + cardRegex + cardRegex + cardRegex, RegexOptions.IgnoreCase).Value;

			var result = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();

			foreach (var postflopNodeChipsOut in postflopNodeChipsOuts)
			{
				var finalNodeId = $"{preflopNodeIdAdditional}:{postflopNodeChipsOut.Key}";
				// Keys in this branch are upper-cased, so callers must look up postflop nodes in
				// upper case, where b becomes B and card suits become capitals.
				result[finalNodeId.ToUpperInvariant()] = postflopNodeChipsOut.Value;
			}

			return result;
		}

		// No card in the id: preflop walk with the given blinds and ante.
		return GetPlayersChipsOutPreflop(preflopNodeId, tableSize, sbPreflopChips, bbPreflopChips, ante, straddleType);
	}

    /// <summary>
    /// Seats still in the hand after replaying every fold in the id.
    /// </summary>
    public static List<AbsolutePosition> GetActivePlayersAtNode(string nodeId, int tableSize, StraddleType straddleType)
    {
        return GetPositionInfoFromNodeId(nodeId, tableSize, straddleType).Item1;
    }

    /// <summary>
    /// Seat to act next, or null when at most one seat remains.
    /// </summary>
    public static AbsolutePosition? GetActingPlayerPosition(string nodeId, int tableSize, StraddleType straddleType)
    {
        return GetPositionInfoFromNodeId(nodeId, tableSize, straddleType).Item2;
    }

    /// <summary>
    /// Replays folds and turns across all streets. A segment with more than one card match (the
    /// flop) reorders the seats for postflop play. Every card segment returns the turn to index 0
    /// without using a turn, non-fold actions advance the index, and folds remove the seat at the
    /// index.
    /// </summary>
    private static (List<AbsolutePosition>, AbsolutePosition?) GetPositionInfoFromNodeId(string nodeId, int tableSize, StraddleType straddleType)
    {
        var activePositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var nodeSegments = nodeId.Split(':');

        var currentPositionIndex = 0;
        foreach (var node in nodeSegments)
        {
            if (node == "r" || node == "0") continue;

            var cardCount = PokerHelper.CARD_REGEX.Matches(node).Count;

			if (cardCount > 1)
			{
                // A turn or river card has one match and keeps the postflop order set at the flop.
                activePositions = tableSize != 2 ? activePositions.OrderBy(x => x).ToList() :
                [
                    AbsolutePosition.BB,
                    AbsolutePosition.SB,
                ];
            }

            if (cardCount > 0)
            {
                currentPositionIndex = 0;
                continue;
            }

			if (currentPositionIndex >= activePositions.Count) currentPositionIndex = 0;

			if (node == "f")
            {
                activePositions.RemoveAt(currentPositionIndex);
                continue;
            }

            currentPositionIndex++;
        }

        if (currentPositionIndex >= activePositions.Count) currentPositionIndex = 0;
        // The index is wrapped once more because the last action may have moved it past the end.
        AbsolutePosition? foo = activePositions.Count > 1 ? activePositions[currentPositionIndex] : null;

        return (activePositions, foo);
    }

    /// <summary>
    /// Lists the seat behind each preflop action segment in order and stops at the first card
    /// segment. A seat appears once per action, so a seat that acts twice is listed twice. A folded
    /// seat is listed for its fold and then removed from later turns.
    /// </summary>
    public static List<AbsolutePosition> PlayersWithActions(string nodeId, int tableSize, StraddleType straddleType)
    {
        var activePositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);

        var result = new List<AbsolutePosition>();
        var nodeSegments = nodeId.Split(':');

        var currentPositionIndex = 0;
        foreach (var node in nodeSegments)
        {
            if (node == "r" || node == "0") continue;

            if (PokerHelper.CARD_REGEX.IsMatch(node)) break;

            if (currentPositionIndex >= activePositions.Count) currentPositionIndex = 0;

            result.Add(activePositions[currentPositionIndex]);

            if (node == "f")
            {
                activePositions.RemoveAt(currentPositionIndex);
                continue;
            }

            currentPositionIndex++;
        }

        return result;
    }

    /// <summary>
    /// Classifies a node as Terminal (one seat left, fewer than two seats able to bet, or river
    /// closed), Decision (someone still to act) or Chance (street closed, next card due). The table
    /// size is the number of starting stacks. The replay tracks each seat's remaining stack,
    /// whether it acted on this street, and how many seats still owe a response.
    /// </summary>
    public static NodeType GetNodeType(string nodeId, IReadOnlyList<float> startingStacks, float bbChipsPre, float bbChipsPost, StraddleType straddleType)
    {
        var positions = PokerHelper.GetAbsolutePositions(startingStacks.Count, straddleType);
        var nodeSegments = nodeId.Split(':');

		var playersStartingStacks = PokerHelper.MapStacksToPositions(startingStacks, straddleType);

		// Values are remaining stacks, start minus everything put in; folded seats are removed
		// from this dictionary.
		var chipsCommitted = new Dictionary<AbsolutePosition, float>(playersStartingStacks);
        // Chips put in before the current street, refreshed at each card.
        var chipsCommittedOnEarlierStreets = playersStartingStacks.ToDictionary(x => x.Key, _ => 0f);

		// True once a seat has acted on the current street; reset at each card and dropped on
		// fold.
		var streetActionByPosition = new Dictionary<AbsolutePosition, bool>();
		foreach (var position in positions)
        {
            streetActionByPosition.Add(position, false);
        }

        var nextIdx = 0;
		var isPreFlop = true;
		// Multiplier for bet amounts: 1 preflop, and bbChipsPre / bbChipsPost after a card when
		// bbChipsPost is positive.
		var currentBetSize = 1f;
		// Street level to call: one big blind preflop, then 0 after each card.
		var betSizeVal = bbChipsPre;

		// Seats that still owe a response to the last bet: a bet resets it to the count of other
		// seats, and each call or fold takes one off. With three seats, b300 sets 2, c sets 1 and
		// a second c sets 0.
		var streetedPostionJustClosed = positions.Count - 1;

		foreach (var nodeSegment in nodeSegments)
        {
            if (nodeSegment.Length == 0) continue;

            if (IsRootSegment(nodeSegment)) continue;

            // Checked before each segment, so once one seat remains the rest of the id is ignored.
            if (positions.Count == 1) return NodeType.Terminal;

			if (nextIdx > positions.Count - 1)
			{
				nextIdx = 0;
			}

            if (PokerHelper.CARD_REGEX.IsMatch(nodeSegment))
            {
                nextIdx = 0;
                betSizeVal = 0;
                isPreFlop = false;

                foreach (var pos in chipsCommitted.Keys)
                {
                    // Start minus remaining gives everything put in so far, which becomes the
                    // earlier-street amount used by ev.
                    chipsCommittedOnEarlierStreets[pos] = playersStartingStacks[pos] - chipsCommitted[pos];
				}

				currentBetSize = bbChipsPost > 0 ?
					bbChipsPre / bbChipsPost :
					1;

                var activePostions = startingStacks.Count != 2 ?
                    [.. positions.OrderBy(x => x)] :
                    new List<AbsolutePosition>
                    {
                        AbsolutePosition.BB,
                        AbsolutePosition.SB
                    };

                positions = activePostions;

                foreach (var position in positions)
                {
                    streetActionByPosition[position] = false;
				}

				continue;
            }

            if (IsFoldSegment(nodeSegment))
            {
                // A fold also answers the bet, so one fewer seat is owed.
                streetedPostionJustClosed -= 1;

				var activePosition = positions[nextIdx];
                chipsCommitted.Remove(activePosition);
                positions.RemoveAt(nextIdx);
                streetActionByPosition.Remove(activePosition);

				continue;
            }

			AbsolutePosition currentPosition;

			if (IsBetSegment(nodeSegment))
            {
                currentPosition = positions[nextIdx];
                betSizeVal = GetBetSize(nodeSegment) * currentBetSize;
				// ev is start minus earlier streets minus this street's level, so a raise-to
				// amount replaces rather than adds to chips already in on this street.
				chipsCommitted[currentPosition] = ev(currentPosition, betSizeVal);
                streetActionByPosition[currentPosition] = true;
                streetedPostionJustClosed = positions.Count - 1;
			}
			else if (IsCallSegment(nodeSegment))
            {
                currentPosition = positions[nextIdx];

                streetedPostionJustClosed -= 1;

				streetActionByPosition[currentPosition] = true;
                // A preflop BB call at exactly one big blind closes the street at once, and the
                // turn index is not advanced.
                if (isPreFlop && currentPosition == AbsolutePosition.BB &&
                    betSizeVal == bbChipsPre)
                {
                    streetedPostionJustClosed = 0;
					chipsCommitted[currentPosition] = ev(currentPosition, bbChipsPre);
                    continue;
                }

                // A call at level 0 is a check and leaves the stack unchanged.
                if (betSizeVal > 0)
                {
					chipsCommitted[currentPosition] = ev(currentPosition, betSizeVal);
				}
            }

			nextIdx++;

			float ev(AbsolutePosition position, float chipsOutThisStreet) =>
				playersStartingStacks[position] -
					chipsCommittedOnEarlierStreets[position] -
					chipsOutThisStreet;
        }

		if (positions.Count == 1) return NodeType.Terminal;

		// Any seat that has not acted on this street keeps the node a Decision, even when the owed
		// count is 0.
		var notStreetedPlayers = streetActionByPosition.Any(x => x.Value == false);
		if (notStreetedPlayers) return NodeType.Decision;

		if (streetedPostionJustClosed > 0) return NodeType.Decision;

		// Counts remaining seats whose stack PlayerAction.IsStackAllIn does not judge all-in;
		// fewer than two means no more betting can happen, so the node is Terminal.
		var activePlayersButAllin = chipsCommitted.Count(x =>
			!PlayerAction.IsStackAllIn(x.Value, bbChipsPre));

		if (activePlayersButAllin < 2) return NodeType.Terminal;

		var street = GetStreet(nodeId);
		// A closed river ends the hand; on earlier streets a closed round leads to the next card.
		if (street == Street.River) return NodeType.Terminal;

		return NodeType.Chance;
    }

    /// <summary>
    /// Counts segments whose first character is a rank: 0 is preflop, 1 is flop (all three cards in
    /// one segment), 2 is turn and 3 is river. More than three throws ArgumentException. The
    /// segments r, 0, f, c and bN do not start with a rank, so they are never counted.
    /// </summary>
    public static Street GetStreet(ReadOnlySpan<char> nodeId)
    {
        var cardSegments = 0;
        foreach (var range in nodeId.Split(':'))
        {
            if (IsCardSegment(nodeId[range])) cardSegments++;
        }

        return cardSegments switch
        {
            0 => Street.Preflop,
            1 => Street.Flop,
            2 => Street.Turn,
            3 => Street.River,
            _ => throw new ArgumentException("Invalid node id", nameof(nodeId)),
        };
    }

    /// <summary>
    /// Rebuilds the action that produced the node from its last segment: fold, check or call, bet
    /// or raise, and null for root, card or other segments. Sizing replays chips with
    /// GetPlayersChipsOut2 without bbChipsPost, so at scale 1. All-in is judged only when
    /// startingStacks is given.
    /// </summary>
    public static PlayerAction? GetLastAction(ReadOnlySpan<char> nodeId, int tableSize, float sbChips, float bbChips,
        float ante, StraddleType straddleType,
        IReadOnlyDictionary<AbsolutePosition, float>? startingStacks = null)
    {
        // Any id ending in F or f is a fold; this is checked before the last segment is cut out.
        if (nodeId.Length > 0 && nodeId[^1] is 'F' or 'f')
        {
            return new PlayerAction(ActionType.Fold, 0f, bbChips, 0f, false);
        }

        // Get the last segment of the node ID
        var lastActionSegment = nodeId[(nodeId.LastIndexOf(':') + 1)..];

        // Root and card segments carry no action
        if (lastActionSegment[0] is '0' or 'r' || IsCardSegment(lastActionSegment)) return null;

        var activePositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var street = GetStreet(nodeId.ToString());
        // Pieces between card matches; the last piece holds the current street's actions.
        var nodeIdSplit = PokerHelper.CARD_REGEX.Split(nodeId.ToString());

        if (lastActionSegment[0] is 'C' or 'c')
        {
            // A preflop limp by the last seat in preflop order is reported as Check.
            // Postflop, a call with no b since the last card is a check.
            var action = street == Street.Preflop ?
                nodeId.Contains('b') || nodeId.Contains('B') ?
                    ActionType.Call :
                    activePositions[nodeId.Count(':') - 2] != activePositions.Last() ?
                        ActionType.Call :
                        ActionType.Check :
                !nodeIdSplit.Last().Contains('b') ?
                    ActionType.Check :
                    ActionType.Call;

            // Checks, and calls made without stacks, report not all-in.
            if (action != ActionType.Call || startingStacks == null)
            {
                return new PlayerAction(action, 0, bbChips, 0f, false);
            }

            // A span cannot be captured by a lambda, so the ids are turned into strings first.
            var calledNodeId = nodeId.ToString();
            var parentNodeId = nodeId[..nodeId.LastIndexOf(':')].ToString();

            // The all-in test is passed as a function. It finds the caller from the parent node
            // and compares the caller's stack with its Total at the call node.
            return new PlayerAction(action, 0, bbChips, 0f, () =>
            {
                var actingPosition = GetActingPlayerPosition(
                    parentNodeId, tableSize, straddleType);
                var chipsOutByNodeId = GetPlayersChipsOut2(
                    calledNodeId, tableSize, sbChips, bbChips, ante, straddleType);
                return IsActionAllIn(
                    chipsOutByNodeId, calledNodeId, actingPosition, bbChips, startingStacks);
            });
        }
        else if (lastActionSegment[0] is 'B' or 'b')
        {
            var currentBetSizeChips = float.Parse(lastActionSegment[1..],
                NumberStyles.Float | NumberStyles.AllowThousands);
            var fullNodeId = nodeId.ToString();
            var parentNodeId = nodeId[..nodeId.LastIndexOf(':')].ToString();
            var bettorPos = GetActingPlayerPosition(parentNodeId, tableSize, straddleType);

            var chipsOutByNodeId = GetPlayersChipsOut2(
                fullNodeId, tableSize, sbChips, bbChips, ante, straddleType);
            // Figures at the parent node describe the table just before this bet.
            var playerChipsOut = chipsOutByNodeId[parentNodeId];

            // The parent must have an acting seat; a null position makes .Value throw
            // InvalidOperationException.
            var chipsOutByBettor = playerChipsOut[bettorPos!.Value].CurrentStreet;
            var secondMaxBet = playerChipsOut
                .Where(p => p.Key != bettorPos)
                .Max(p => p.Value.CurrentStreet);
            // The call amount brings the bettor up to the highest other street figure; the ratio
            // is the raise beyond that call as a share of the pot after calling. For example, with
            // the bettor in for 100, the highest other at 300 and the pot at 1000, a raise to 900
            // gives a call of 200 and a ratio of (900-100-200)/(1000+200) = 0.5.
            var callAmount = secondMaxBet - chipsOutByBettor;
            var potBeforeBet = playerChipsOut.Sum(p => p.Value.Total);
            var betRatio = (currentBetSizeChips - chipsOutByBettor - callAmount) / (potBeforeBet + callAmount);

            // Postflop, one b in the current street's actions makes a Bet and more make a Raise;
            // preflop every bet is reported as Raise.
            var bCount = nodeIdSplit.Last().Count(c => c is 'B' or 'b');
            var decisionType = street != Street.Preflop ?
                bCount < 2 ? ActionType.Bet : ActionType.Raise :
                ActionType.Raise;
            var isAllIn = IsActionAllIn(chipsOutByNodeId, fullNodeId, bettorPos, bbChips, startingStacks);

            return new PlayerAction(decisionType, currentBetSizeChips, bbChips, betRatio, isAllIn);
        }

        return null;
    }

    /// <summary>
    /// Returns false when the seat, the stacks or that seat's stack is missing. Otherwise the
    /// remaining stack is the start minus the Total at the node, judged by
    /// PlayerAction.IsStackAllIn with the big blind.
    /// </summary>
    private static bool IsActionAllIn(
        Dictionary<string, Dictionary<AbsolutePosition, ChipsOut>> chipsOutByNodeId,
        string nodeId,
        AbsolutePosition? actingPosition,
        float bbChips,
        IReadOnlyDictionary<AbsolutePosition, float>? startingStacks)
    {
        if (!actingPosition.HasValue || startingStacks == null ||
            !startingStacks.TryGetValue(actingPosition.Value, out var playerChips)) return false;

        var remainingStack = playerChips - chipsOutByNodeId[nodeId][actingPosition.Value].Total;
        return PlayerAction.IsStackAllIn(remainingStack, bbChips);
    }

    private static bool IsCardSegment(ReadOnlySpan<char> segment)
    {
        // Only the first character is checked, against the ranks 2 to 9, T, J, Q, K and A in
        // either case.
        return segment.Length > 0 && segment[0] is '2' or '3' or '4' or '5' or '6' or '7' or '8' or '9' or 'T' or 'J' or 'Q' or 'K' or 'A' or 't' or 'j' or 'q' or 'k' or 'a';
    }

    /// <summary>
    /// Returns every CARD_REGEX match in the id, in order of appearance, as its full matched text.
    /// </summary>
    public static string[] GetBoardCards(string nodeId)
    {
        MatchCollection matches = PokerHelper.CARD_REGEX.Matches(nodeId);
        var result = new List<string>();

        foreach (Match match in matches)
        {
            result.Add(match.Groups[0].Value);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns the pot at the start of the node's street. Preflop this is the posted blinds, an
    /// ante for every seat, and the straddle. Later it is the sum of all seats' Total, folded seats
    /// included, at the card segment that opened the current street; betting after that card is not
    /// counted.
    /// </summary>
    public static float GetMainPot(string nodeId, int tableSize, float sbPreflopChips, float bbPreflopChips, float ante, StraddleType straddleType)
    {
        // These totals match the chips posted in GetPlayersChipsOut2: Single 2bb, Double 4bb
        // plus 2bb, Button 2bb. A value outside these arms throws.
        var straddleValue = straddleType switch
        {
            StraddleType.None => 0f,
            StraddleType.Single => bbPreflopChips * 2,
            StraddleType.Double => bbPreflopChips * 6,
            StraddleType.Button => bbPreflopChips * 2,
        };

        var potSize = sbPreflopChips + bbPreflopChips + (ante * tableSize) + straddleValue;

        if (GetStreet(nodeId) == Street.Preflop) return potSize;

        var nodeSegments = nodeId.Split(':');
        // The prefix is rebuilt as r:0 plus the non-root segments, so the chipsOut lookups find
        // their keys only when the id itself starts with r:0.
        var currentNodeId = "r:0";
        var prevStreet = Street.Preflop;

        var chipsOut = GetPlayersChipsOut2(nodeId, tableSize, sbPreflopChips, bbPreflopChips, ante, straddleType);

        foreach (var nodeSegment in nodeSegments)
        {
            if (nodeSegment == "r" || nodeSegment == "0") continue;

            currentNodeId += ":" + nodeSegment;
            var street = GetStreet(currentNodeId);

            if (street == Street.Preflop) continue;

            var currentStreetSum = chipsOut[currentNodeId].Values.Sum(x => x.Total);

            // Only the first prefix of each street (its card segment) sets the pot. For example,
            // Totals of 300 and 300 at the flop card give 600, however the flop is then bet.
            if (street != prevStreet)
            {
                potSize = currentStreetSum;
                prevStreet = street;
            }
        }

        return potSize;
    }
}
