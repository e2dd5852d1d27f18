using System;
using System.Collections.Generic;

namespace Poker.Solvers.UniversalSolver.Scripting;

/// <summary>
/// Holds one set of betting-tree options per street and position. Every size list starts empty and
/// every add-all-in flag starts true, so an unset configuration has no sizes but keeps all-in
/// enabled.
/// </summary>
public class BettingConfiguration
{
	public int MinSpr { get; set; }
	public int MaxSpr { get; set; }

	public float AllinThresholdStartingStack { get; set; }
	public float AllinThresholdCurrentStack { get; set; }

	public int BettingCapFlop { get; set; }
	public int BettingCapTurn { get; set; }
	public int BettingCapRiver { get; set; }

	public float AddAllinIfLessThanPercentOfPot { get; set; }

	public List<string> IpFlopBetSizes { get; set; } = [];
	public List<string> IpFlopRaiseSizes { get; set; } = [];
	public bool IpAddAllinFlop { get; set; } = true;

	public List<string> IpTurnBetSizes { get; set; } = [];
	public List<string> IpTurnRaiseSizes { get; set; } = [];
	public bool IpAddAllinTurn { get; set; } = true;

	public List<string> IpRiverBetSizes { get; set; } = [];
	public List<string> IpRiverRaiseSizes { get; set; } = [];
	public bool IpAddAllinRiver { get; set; } = true;

	public List<string> OopFlopBetSizes { get; set; } = [];
	public List<string> OopFlopRaiseSizes { get; set; } = [];
	public bool OopAddAllinFlop { get; set; } = true;

	public List<string> OopTurnBetSizes { get; set; } = [];
	/// <summary>
	/// Only the out-of-position player has donk-size lists, and only for the turn and the river.
	/// </summary>
	public List<string> OopTurnDonkSizes { get; set; } = [];
	public List<string> OopTurnRaiseSizes { get; set; } = [];
	public bool OopAddAllinTurn { get; set; } = true;

	public List<string> OopRiverBetSizes { get; set; } = [];
	public List<string> OopRiverDonkSizes { get; set; } = [];
	public List<string> OopRiverRaiseSizes { get; set; } = [];
	public bool OopAddAllinRiver { get; set; } = true;

	/// <summary>
	/// Takes a comma delimited string and attempts to parse into a list of size strings, example string format:
	/// 25, 50e, 75, 100c, 125
	/// </summary>
	public static List<string> ConvertStringToBetSizes(string sizesString)
	{
		var sizeStrings = new List<string>();

		// Null, empty or whitespace input yields an empty list rather than an exception.
		if (string.IsNullOrWhiteSpace(sizesString))
		{
			return sizeStrings;
		}

		// Empty entries between adjacent commas are dropped here, so "25,,50" gives two sizes.
		var delimSplitStrings = sizesString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (var sizeString in delimSplitStrings)
		{
			// Each entry is validated in trimmed form but stored as split, so "25, 50e" yields
			// "25" and " 50e" with its leading space. The first invalid entry throws, and no list
			// is returned.
			if (!IsValidSizeString(sizeString.Trim()))
			{
				throw new ArgumentException("Invalid size string", nameof(sizesString));
			}
			sizeStrings.Add(sizeString);
		}

		return sizeStrings;
	}

	public static bool IsValidSizeString(string s)
	{
		// Blank strings count as valid, so a whitespace-only entry such as the middle one in "25,
		// ,50" passes.
		if (string.IsNullOrWhiteSpace(s))
		{
			return true;
		}
		if (s.Trim().Equals("ai", StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}
		else
		{
			// The last character decides the format. A digit means the whole string must parse as
			// a float. One of x, e, c or m means the text before it must parse. Anything else
			// fails. For example, "100c" checks "100" and passes, while "75%" fails. Trailing
			// spaces are not trimmed here, so ConvertStringToBetSizes trims before calling.
			var lastChar = s[^1];
			// if last char is a number, then check if string is a valid float
			if (int.TryParse(lastChar.ToString(), out _))
			{
				return float.TryParse(s, out _);
			}
			// if last char is a size modifier, then check if string with that modifier removed is valid float
			else if (IsValidSizeModifierChar(lastChar))
			{
				var withoutModifier = s[..^1];
				return float.TryParse(withoutModifier, out _);
			}
			else
			{
				return false;
			}
		}
	}

	private static bool IsValidSizeModifierChar(char c)
	{
		return c switch
		{
			'x' or 'e' or 'c' or 'm' => true,
			_ => false,
		};
	}
}
/// <summary>
/// Holds the top-level script settings. The members initialised with null! must be assigned before
/// they are read, and SaveDirectory has no public setter.
/// </summary>
public class ScriptConfiguration
{
	public List<BettingConfiguration> BettingConfigurations { get; set; } = null!;
	public float[] OopRange { get; set; } = null!;
	public float[] IpRange { get; set; } = null!;
	public List<List<string>> Boards { get; set; } = null!;
	private string saveDirectory = string.Empty;
	public string SaveDirectory { get => saveDirectory; }
	public float Accuracy { get; set; } = 0.5f;
	public float GoSeconds { get; set; } = -1;
	public float MinPercentBetSizeDiff { get; set; } = 0.12f;
	public float StartingPot { get; set; }
	public float StartingEffStack { get; set; }
	public float MinBetInChips { get; set; } = 0;
	public float RakePercentOfPot { get; set; } = 0;
	public float RakeCapInChips { get; set; } = 0;
	public SaveType SaveType { get; set; }
	public int Threads { get; set; }
	public bool IsFirstBetADonk { get; set; } = false;
}
