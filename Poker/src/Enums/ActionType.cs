namespace Poker.Enums;

/// <summary>
/// Members before Bet carry no size, and Fold, Call and Check come before AllIn; callers compare
/// against Check, AllIn and Bet.
/// </summary>
public enum ActionType
{
    Fold,
    Call,
    Check,
    AllIn,
    Bet,
    Raise,
}
