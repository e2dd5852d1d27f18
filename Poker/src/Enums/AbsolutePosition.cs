namespace Poker.Enums;

/// <summary>
/// Values rise in postflop action order, SB first and BTN last; PokerHelper compares and sorts by
/// them, and heads-up seat 0 is SB.
/// </summary>
public enum AbsolutePosition
{
    SB,
    BB,
    UTG,
    UTG1,
    UTG2,
    UTG3,
    LJ,
    HJ,
    CO,
    BTN,
}
