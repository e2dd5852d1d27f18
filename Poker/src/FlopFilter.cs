using Poker.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Poker;
public static class FlopFilter
{
	/// <summary>
	/// Returns a new dictionary of the input flops, with unchanged frequencies, that pass every
	/// enabled test: rank ranges per position, neighbour gaps, and the pairing and suit include
	/// flags.
	/// </summary>
	public static Dictionary<string, double> Filter(
		Dictionary<string, double> flops,
		string topCard,
		string midCard,
		string lowCard,
		int maxTopMidDistance,
		int maxMidLowDistance,
		bool includeUnpaired,
		bool includePaired,
		bool includeTrips,
		bool includeRainbow,
		bool includeTwoTone,
		bool includeMonotone)
	{
		// Ranges are upper-cased so lowercase rank letters in them still find a match in RANKS.
		topCard = topCard.ToUpperInvariant();
		midCard = midCard.ToUpperInvariant();
		lowCard = lowCard.ToUpperInvariant();

		var result = new Dictionary<string, double>();
		foreach (var (flop, frequency) in flops)
		{
			// Each rank is the first character of a sorted card, so indexes 0 to 2 line up with
			// the top, mid and low ranges.
			var flopCards = PokerHelper.SortCards(flop);
			var flopRanks = flopCards.Select(c => c[0].ToString()).ToList();

			if (!CardWithinRange(flopRanks[0], topCard)
				|| !CardWithinRange(flopRanks[1], midCard)
				|| !CardWithinRange(flopRanks[2], lowCard))
				continue;

			// A limit of zero or less turns the gap check off; otherwise the RANKS index
			// difference must not exceed it.
			if (maxTopMidDistance > 0 && GetCardDistance(flopRanks[0], flopRanks[1]) > maxTopMidDistance)
				continue;

			if (maxMidLowDistance > 0 && GetCardDistance(flopRanks[1], flopRanks[2]) > maxMidLowDistance)
				continue;

			var isUnpaired = flopRanks[0] != flopRanks[1]
				&& flopRanks[0] != flopRanks[2]
				&& flopRanks[1] != flopRanks[2];
			var isTrips = flopRanks[0] == flopRanks[1]
				&& flopRanks[0] == flopRanks[2];
			// Paired means exactly two ranks match, since the other flags cover none and three.
			var isPaired = !isUnpaired && !isTrips;
			if (!includeUnpaired && isUnpaired
				|| !includePaired && isPaired
				|| !includeTrips && isTrips)
				continue;

			var flopSuitedness = PokerHelper.GetFlopSuitedness(flopCards);
			var isRainbow = flopSuitedness == FlopSuitedness.XYZ;
			var isMonotone = flopSuitedness == FlopSuitedness.SSS;
			// Any suitedness other than XYZ or SSS counts as two-tone.
			var isTwoTone = !isRainbow && !isMonotone;
			if (!includeRainbow && isRainbow
				|| !includeTwoTone && isTwoTone
				|| !includeMonotone && isMonotone)
				continue;

			result.Add(flop, frequency);
		}

		return result;
	}

	private static int GetCardDistance(string card1, string card2)
	{
		return PokerHelper.RANKS.IndexOf(card1) - PokerHelper.RANKS.IndexOf(card2);
	}

	/// <summary>
	/// Accepts "" for any rank, "X" for one rank, "X+" for X's index or later, and a
	/// three-character span whose first and last characters are inclusive bounds; the middle
	/// character is not read.
	/// </summary>
	private static bool CardWithinRange(string card, string cardRange)
	{
		if (cardRange.Length == 0)
			return true;

		if (PokerHelper.RANKS.IndexOf(cardRange[0].ToString()) == -1)
			throw new ApplicationException("invalid card range expression");

		// A bad first or last character, or a two-character form not ending in '+', throws and
		// aborts the whole Filter call.
		if (cardRange.Length == 2 && cardRange[1] != '+')
			throw new ArgumentException("invalid card range expression");

		if (cardRange.Length == 3)
		{
			if (PokerHelper.RANKS.IndexOf(cardRange[2].ToString()) == -1)
				throw new ApplicationException("invalid card range expression");
		}

		if (cardRange.Length == 1 && card.ToUpperInvariant() == cardRange.ToUpperInvariant())
			return true;

		if (cardRange.Length == 2)
		{
			var start = PokerHelper.RANKS.IndexOf(cardRange[0].ToString());
			if (PokerHelper.RANKS.IndexOf(card) >= start)
				return true;
		}

		if (cardRange.Length == 3)
		{
			var firstCard = cardRange[0].ToString();
			var secondCard = cardRange[2].ToString();
			// Bounds are ordered by index, so "9-5" and "5-9" cover the same span.
			var start = PokerHelper.RANKS.IndexOf(firstCard) > PokerHelper.RANKS.IndexOf(secondCard) ? secondCard : firstCard;
			var end = start == firstCard ? secondCard : firstCard;
			var cardIndex = PokerHelper.RANKS.IndexOf(card);
			var startIndex = PokerHelper.RANKS.IndexOf(start);
			var endIndex = PokerHelper.RANKS.IndexOf(end);
			if (cardIndex >= startIndex && cardIndex <= endIndex)
				return true;
		}

		return false;
	}
}
