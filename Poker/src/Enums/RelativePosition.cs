namespace Poker.Enums;

public enum RelativePosition
{
    IP,
    OOP,
}
