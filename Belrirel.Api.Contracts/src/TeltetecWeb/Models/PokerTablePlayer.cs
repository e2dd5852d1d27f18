using Poker.Enums;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>A player at the table.</summary>
public class PokerTablePlayer
{
    /// <summary>Stable public identifier of the player.</summary>
    public string Id { get; set; } = "";

    /// <summary>Absolute seat number where 1 is Button.</summary>
    public AbsolutePosition AbsolutePosition { get; set; }

    /// <summary>The player's display name.</summary>
    public string Name { get; set; } = "";

    /// <summary>Table position text for display, e.g. "CO" or "UTG + 1".</summary>
    public string Position { get; set; } = "";

    /// <summary>The player's hole cards, e.g. ["Qs", "Js"].</summary>
    public List<string> Cards { get; set; } = [];

    /// <summary>The player's current stack size in big blinds.</summary>
    public double StackBb { get; set; }

    /// <summary>Amount the player has committed to the current betting round, in big blinds.</summary>
    public double ChipsOutBb { get; set; }

    /// <summary>Whether this seat is occupied by the user.</summary>
    public bool IsHero { get; set; }

    /// <summary>Whether this seat holds the dealer button.</summary>
    public bool IsDealer { get; set; }

    /// <summary>Whether this player is the one currently acting.</summary>
    public bool IsActing { get; set; }

    /// <summary>Whether this player has folded their hand in the current hand.</summary>
    public bool HasFolded { get; set; }

    /// <summary>Human-readable description of this player's most recent action.</summary>
    public string? LastActionLabel { get; set; }

    /// <summary>Timer progress (0–1 where 0 is expired and 1 is just started). Only populated for the acting player.</summary>
    public double? TimerProgress { get; set; }
}
