namespace Poker.Enums;

/// <summary>
/// Zero is the default, so an unset value reads as NotInRange, not NoDraw.
/// </summary>
public enum DrawHandValue
{
    NotInRange = 0,
    NoDraw,
    StraightDraw4Outs,
    StraightDraw8Outs,
    FlushDraw,
    ComboDraw,
}
