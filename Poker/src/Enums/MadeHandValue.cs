namespace Poker.Enums;

/// <summary>
/// Stronger made hands have larger values. None is zero, so an unset value reads as not in range.
/// </summary>
public enum MadeHandValue
{
    None = 0,
    Nothing,
    KingHigh,
    AceHigh,
    UnderPair,
    LowPair,
    ThirdPair,
    SecondPair,
    TopPair,
    OverPair,
    TwoPair,
    Trips,
    Set,
    Straight,
    Flush,
    FullHouse,
    TopFullHouse,
    Quads,
    StraightFlush,
}
