/*
 * Reads LUC node ids, which are colon-separated actions where a rank-and-suit card token starts
 * each new street, to find who acts next, how many chips each side has put in per street, and what
 * kind of node an id names. GetNodeType uses NextPlayerToAct for decision nodes, and
 * ChipsOutOnCurrentStreet takes the last street from ChipsOutOnStreets. No state is shared between
 * calls.
 */
using Poker.Solvers.LucFiles.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Poker.Solvers.LucFiles
{
	internal static partial class LucPostflopNodeUtilities
	{
		public static string NextPlayerToAct(string nodeId, bool isPreflopAndHeadsup)
		{
			// Reduces the node id to the actions of the current street,
			// which are separated by ':'.
			nodeId = Regex.Split(nodeId, @"[AKQJTakqjt98765432][SDHCsdhc]", RegexOptions.IgnoreCase).Last();

			// Empty entries are dropped, so a leading ':' left after the card split is not
			// counted.
			var evenNumberOfActions = nodeId.Split(':', StringSplitOptions.RemoveEmptyEntries).Length % 2 == 0;

			// Preflop heads-up flips the order, so an even count gives IP instead of OOP.
			if (isPreflopAndHeadsup)
			{
				if (evenNumberOfActions) return "IP";
				return "OOP";
			}
			else
            {
				if (evenNumberOfActions) return "OOP";
				return "IP";
			}
		}

		public static List<Dictionary<string, int>> ChipsOutOnStreets(string nodeId, int oopPreflopChips, int ipPreflopChips)
		{
			var hasPreflopChips = oopPreflopChips + ipPreflopChips > 0;

			if (hasPreflopChips && Regex.IsMatch(nodeId, @"[AKQJTakqjt98765432][SDHCsdhc]"))
				throw new InvalidOperationException("ChipsOutOnStreets does not support preflop trees that continue to the flop.");
			var result = new List<Dictionary<string, int>>();
			// Bet sizes are treated as totals across streets, so earlier streets' chips are
			// subtracted. For example, flop b50 then c gives 50 each, and a turn b150 then records
			// 150 - 50 = 100.
			var carryOver = new Dictionary<string, int>() { { "OOP", 0 }, { "IP", 0 } };

			if (nodeId == "r:0")
			{
				result.Add(new Dictionary<string, int>()
				{
					{ "OOP", oopPreflopChips },
					{ "IP", ipPreflopChips },
				});
				return result;
			}

			// Each element holds the actions of one street, with the board cards removed.
			var streets = SplitStreetNodesRegex().Split(nodeId);

            foreach (var street in streets)
			{
				var chips = new Dictionary<string, int>()
				{
					{ "OOP", oopPreflopChips},
					{ "IP", ipPreflopChips},
				};
				var betMade = hasPreflopChips;
				var iteration = 0;
				var previousAction = string.Empty;
				foreach (var action in street.ToUpperInvariant().Split(':'))
				{
					if (action == "R" || action == "0" || string.IsNullOrWhiteSpace(action))
						continue;

					// When OOP has more preflop chips in, IP is taken to act first on each street.
					var character = hasPreflopChips && oopPreflopChips > ipPreflopChips
						? iteration % 2 == 0 ? "IP" : "OOP"
						: iteration % 2 == 0 ? "OOP" : "IP";

					if (action.Contains('B'))
					{
						var size = int.Parse(action.AsSpan(1), System.Globalization.CultureInfo.InvariantCulture);
						chips[character] = size - carryOver[character];
						betMade = true;
					}
					else if (action.Contains('C') && betMade && previousAction != "C")
					{
						chips[character] = chips[character == "IP" ? "OOP" : "IP"];
					}
					previousAction = action;
					iteration++;
				}
				carryOver["IP"] += chips["IP"];
				carryOver["OOP"] += chips["OOP"];
				result.Add(chips);
			}
			return result;
		}

		public static Dictionary<string, int> ChipsOutOnCurrentStreet(string nodeId, int oopPreflopChips, int ipPreflopChips)
			=> ChipsOutOnStreets(nodeId, oopPreflopChips, ipPreflopChips).Last();

		/// <summary>
		/// The pattern takes a card together with its leading ':' and an optional trailing ':'.
		/// </summary>
		[GeneratedRegex(@":[AKQJT98765432][sdhc]:?", RegexOptions.IgnoreCase | RegexOptions.Compiled)]
		private static partial Regex SplitStreetNodesRegex();

		public static LucPostflopNodeType GetNodeType(string nodeId, int effectiveStack, bool isPreflop, bool isHeadsUp, int startingBoardCardCount)
		{
			nodeId = nodeId.ToUpperInvariant();

			if (nodeId == "R") return LucPostflopNodeType.Root;

			var split = nodeId.Split(':');
			var last = split[^1];
			// Any id other than "R" must have at least two segments here.
			var secondToLast = split[^2];

			if (last == "C" && (secondToLast.StartsWith('B') || secondToLast == "C"))
			{
				// A called bet equal to the effective stack means both players are all-in, so no
				// further streets follow.
				if (secondToLast.StartsWith('B') && int.Parse(secondToLast[1..], System.Globalization.CultureInfo.InvariantCulture) == effectiveStack)
				{
                    return LucPostflopNodeType.End;
				}
                else
				{
					var boardCards = System.Text.RegularExpressions.Regex.Matches(nodeId, @"[AKQJTakqjt98765432][SDHCsdhc]").Count;

					// Fewer than five board cards in total means another card is still to be
					// dealt.
					if (startingBoardCardCount + boardCards != 5)
						return LucPostflopNodeType.Split;
					else
						return LucPostflopNodeType.End;
                }
			}

			if (last == "F")
			{
				return LucPostflopNodeType.End;
			}

			if (NextPlayerToAct(nodeId, isPreflop && isHeadsUp) == "IP")
			{
				return LucPostflopNodeType.IpDecision;
			}
			else
			{
				return LucPostflopNodeType.OopDecision;
			}
		}
	}
}
