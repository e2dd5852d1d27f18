namespace Poker.Enums;

public enum StraddleType
{
    None,
    Single,
    Double,
    Button,
}
