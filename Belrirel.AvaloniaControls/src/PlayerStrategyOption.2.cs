/*
 * Holds one action a player can take at a solver node, with its amount in chips and big blinds and
 * a precomputed bet-size label. The label follows the user's display mode as read in the
 * constructor, so a later mode change does not alter BetSizeText unless it is set again.
 */
using System;
using System.Runtime;
using Poker;
using Poker.Constants;
using Poker.Enums;
using Poker.Helpers;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

public class PlayerStrategyOption
{
	public PlayerStrategyOption(string text, float amount, float bbInChips, float percentOfPot, ActionType actionType, string nodeId, string color, bool isAllin = false)
	{
		Text = text;
		Amount = amount;
		BbInChips = bbInChips;
		// Rounded to two decimals; e.g. 7.5 chips with bbInChips 2 gives 3.75, and a bbInChips of
		// zero gives a non-finite float.
		AmountInBb = (float)Math.Round(amount / bbInChips, 2);
		PercentOfPot = percentOfPot;
		ActionType = actionType;
		NodeId = nodeId;
		Color = color;
		IsAllin = isAllin;
		BetSizeText = GetBetSizeString();
	}

	/// <summary>
	/// Switch arms are tried in order: BBOnPreflop shows big blinds only for preflop nodes and
	/// otherwise shows PercentOfPot with P0, so 0.5 reads as 50 percent.
	/// </summary>
	private string GetBetSizeString()
	{
		var street = Poker.Solvers.UniversalSolver.NodeId.GetStreet(NodeId);

		return Ui.Shared.UserConfiguration.UserConfig.Settings.BetSizeDisplayMode switch
		{
			Core.Shared.BetSizeDisplayMode.BB => $"{AmountInBb:0.##}",
			Core.Shared.BetSizeDisplayMode.BBOnPreflop when street == Street.Preflop => $"{AmountInBb:0.##}",
			Core.Shared.BetSizeDisplayMode.Chips => $"{Amount:0.##}",
			Core.Shared.BetSizeDisplayMode.BBOnPreflop => $"{PercentOfPot:P0}",
			_ => $"{Amount:0.##}"
		};
	}

	public string Text { get; }
	public float Amount { get; }
	public float BbInChips { get; }
	public float AmountInBb { get; set; }
	public float PercentOfPot { get; }
	public ActionType ActionType { get; }
	public string NodeId { get; }
	public string Color { get; set; }
	public bool IsAllin { get; }
	public string BetSizeText { get; set; }
}
