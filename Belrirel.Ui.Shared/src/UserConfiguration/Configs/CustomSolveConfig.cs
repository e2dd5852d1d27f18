/*
 * Holds the user's custom-solve settings as plain property bags. CustomSolveConfig is the
 * observable root: it owns the live sizes for each seat, the advanced settings, and two lists of
 * saved entries. Sizes are stored as comma-separated text for each street and action, and nothing
 * here parses them. Only replacing a whole root property raises change notifications through
 * SetProperty; editing an inner object or adding to a list does not.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public class CustomSolveConfig : ObservableObject
{
	/// <summary>
	/// Keeps the per-seat flop and river defaults but replaces the turn with an entry whose bet and
	/// raise match the default and that adds a donk size.
	/// </summary>
	private CustomSolveSeatSizes _outOfPosition = new CustomSolveSeatSizes
	{
		Turn = new CustomSolveStreetSizes
		{
			Bet  = "66%, 120%",
			Raise = "3.5x, 2e",
			Donk = "40%"
		}
	};
	/// <summary>
	/// Uses every default, so the donk string is empty on all three streets.
	/// </summary>
	private CustomSolveSeatSizes _inPosition = new CustomSolveSeatSizes();
	private CustomSolveAdvancedSettings _advanced = new CustomSolveAdvancedSettings();
	private List<CustomSolveSavedSizing> _savedSizings = new List<CustomSolveSavedSizing>();
	private List<CustomSolveSavedProfile> _savedProfiles = new List<CustomSolveSavedProfile>();

	public CustomSolveSeatSizes OutOfPosition
	{
		get => _outOfPosition;
		// SetProperty compares values with the default equality comparer, which for these classes
		// means reference identity, so assigning the same instance again raises nothing.
		set => SetProperty(ref _outOfPosition, value);
	}

	public CustomSolveSeatSizes InPosition
	{
		get => _inPosition;
		set => SetProperty(ref _inPosition, value);
	}

	public CustomSolveAdvancedSettings Advanced
	{
		get => _advanced;
		set => SetProperty(ref _advanced, value);
	}

	public List<CustomSolveSavedSizing> SavedSizings
	{
		get => _savedSizings;
		set => SetProperty(ref _savedSizings, value);
	}

	public List<CustomSolveSavedProfile> SavedProfiles
	{
		get => _savedProfiles;
		set => SetProperty(ref _savedProfiles, value);
	}
}

public class CustomSolveSavedProfile
{
	public string Name { get; set; } = "";
	public string? Description { get; set; }
	public double Fold { get; set; }
	public double Check { get; set; }
	public double Call { get; set; }
	public double BetRaise { get; set; }
}

public class CustomSolveSavedSizing
{
	public string Name { get; set; } = "";
	public CustomSolveSavedSeatSizes OutOfPosition { get; set; } = new CustomSolveSavedSeatSizes();
	public CustomSolveSavedSeatSizes InPosition { get; set; } = new CustomSolveSavedSeatSizes();
	public CustomSolveTreeSettings Tree { get; set; } = new CustomSolveTreeSettings();
}

/// <summary>
/// Unlike CustomSolveSeatSizes, each street here is nullable, so a saved sizing can leave a street
/// unset.
/// </summary>
public class CustomSolveSavedSeatSizes
{
	public CustomSolveStreetSizes? Flop { get; set; }
	public CustomSolveStreetSizes? Turn { get; set; }
	public CustomSolveStreetSizes? River { get; set; }
}

public class CustomSolveSeatSizes
{
	public CustomSolveStreetSizes Flop { get; set; } = new CustomSolveStreetSizes
	{
		Bet  = "33%, 66%, 120%",
		Raise = "2.5x, 3e"
	};
	public CustomSolveStreetSizes Turn { get; set; } = new CustomSolveStreetSizes
	{
		Bet  = "66%, 120%",
		Raise = "3.5x, 2e"
	};
	public CustomSolveStreetSizes River { get; set; } = new CustomSolveStreetSizes
	{
		Bet  = "66%, 120%",
		Raise = "3.5x"
	};
}

public class CustomSolveStreetSizes
{
	public string Bet { get; set; } = "";
	public string Raise { get; set; } = "";
	public string Donk { get; set; } = "";
	public bool AddAllIn { get; set; } = true;
}

public class CustomSolveTreeSettings
{
	public double AllInThresholdPercent { get; set; } = 67;
	public double AllInBelowPotMultiple { get; set; } = 5;
	public string MinimumBetSize { get; set; } = "1";
	public double MergeSizesPercent { get; set; } = 12;
	public int FlopBetCap { get; set; } = 5;
	public int TurnBetCap { get; set; } = 5;
	public int RiverBetCap { get; set; } = 5;
}

/// <summary>
/// Inherits every tree field, so the advanced settings carry the same limits a saved sizing keeps
/// in Tree, plus the rake fields.
/// </summary>
public class CustomSolveAdvancedSettings : CustomSolveTreeSettings
{
	public bool IncludeRake { get; set; } = false;
	public double? RakePercent { get; set; } = 5;
	public double? RakeCapBb { get; set; } = 3;
}
