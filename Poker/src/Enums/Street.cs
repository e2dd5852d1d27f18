namespace Poker.Enums;

public enum Street
{
    Preflop,
    Flop,
    Turn,
    River,
}
