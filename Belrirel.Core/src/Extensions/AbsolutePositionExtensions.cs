using Poker.Enums;

namespace Belrirel.Core.Extensions;

/// <summary>
/// Extension methods for AbsolutePosition.
/// </summary>
public static class AbsolutePositionExtensions
{
    /// <summary>
    /// Converts an AbsolutePosition to its display label as a string.
    /// </summary>
    public static string ToDisplayLabel(this AbsolutePosition position) => position switch
    {
        AbsolutePosition.SmallBlind => "SB",
        AbsolutePosition.BigBlind => "BB",
        AbsolutePosition.UnderTheGun => "UTG",
        AbsolutePosition.UnderTheGun1 => "UTG+1",
        AbsolutePosition.UnderTheGun2 => "UTG+2",
        AbsolutePosition.UnderTheGun3 => "UTG+3",
        AbsolutePosition.Lojack => "LJ",
        AbsolutePosition.Hijack => "HJ",
        AbsolutePosition.Cutoff => "CO",
        AbsolutePosition.Button => "BTN",
        _ => throw new ArgumentOutOfRangeException(nameof(position), position, "Unknown absolute position")
    };
}
