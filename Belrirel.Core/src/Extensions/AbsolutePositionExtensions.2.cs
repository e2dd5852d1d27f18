using System;
using Poker.Enums;

namespace Belrirel.Core.Extensions;

/// <summary>
/// Converts absolute table positions to display labels (e.g., AbsolutePosition.BTN to "BTN")
/// for showing table position in UI.
/// </summary>
public static class AbsolutePositionExtensions
{
    /// <summary>
    /// Seats with a number get a plus sign, so UTG1 reads "UTG+1". Any enum value not listed throws
    /// instead of showing a default label.
    /// </summary>
    public static string ToDisplayLabel(this AbsolutePosition position)
    {
        return position switch
        {
            AbsolutePosition.SB => "SB",
            AbsolutePosition.BB => "BB",
            AbsolutePosition.UTG => "UTG",
            AbsolutePosition.UTG1 => "UTG+1",
            AbsolutePosition.UTG2 => "UTG+2",
            AbsolutePosition.UTG3 => "UTG+3",
            AbsolutePosition.LJ => "LJ",
            AbsolutePosition.HJ => "HJ",
            AbsolutePosition.CO => "CO",
            AbsolutePosition.BTN => "BTN",
            _ => throw new ArgumentOutOfRangeException(nameof(position), position, "Unknown absolute position"),
        };
    }
}
