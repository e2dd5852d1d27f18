/*
 * Derives per-spot summaries: the hero's made-hand and draw classes once the board has at least
 * three cards, and the count of options tied for best EV with the gap between the top two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Poker;
using Poker.Enums;
using Poker.HandEvaluation;

namespace Belrirel.Core.Scoring;

public static class SpotMetricsHelpers
{
	public static (MadeHandValue?, DrawHandValue?) EvaluateHeroHandClasses(string heroHand, IReadOnlyList<string> boardCards)
	{
		if (boardCards.Count < 3 || string.IsNullOrEmpty(heroHand))
		{
			return (null, null);
		}

		var allBoardCards = string.Concat(boardCards);
		var handValues = BoardEvaluator.GetHandValues(allBoardCards);

		MadeHandValue? valueMade =
			handValues.MadeHandValues.TryGetValue(heroHand, out var madeHand)
				? madeHand
				: null;

		DrawHandValue? valueDraw =
			handValues.DrawHandValues.TryGetValue(heroHand, out var drawHand)
				? drawHand
				: null;

		return (valueMade, valueDraw);
	}

	/// <returns>Action count, decimal EV delta from option 0 to option 1</returns>
	public static (int, decimal) SummarizeOptionEvs(IReadOnlyList<float> optionEvsBb)
	{
		// An empty list, or any NaN or infinite EV, yields (0, 0).
		if (optionEvsBb.Count == 0 || optionEvsBb.All(float.IsFinite) is false)
		{
			return (0, 0);
		}

		var bestEv = optionEvsBb.Max();
		// Options within 0.0001 bb of the best count as tied, so [1.0, 1.00005, 0.5] gives 2.
		var actionCount = optionEvsBb.Count(ev => bestEv - ev <= 0.0001f);

		var evDelta = decimal.Zero;
		if (optionEvsBb.Count >= 2)
		{
			var sorted = optionEvsBb
				.OrderByDescending(e => e)
				.ToList();
			// These are the two highest EVs, not the first two options in input order.
			var actionOne = sorted[0];
			var actionTwo = sorted[1];
			var deltaEv = actionOne - actionTwo;

			if (deltaEv > 0)
			{
				evDelta = (decimal)deltaEv;
			}
		}

		return (actionCount, evDelta);
	}
}
