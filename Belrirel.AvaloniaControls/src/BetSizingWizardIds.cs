namespace Belrirel.AvaloniaControls;

/// <summary>The wizard's four size cards: one per player and street; None when no card is being edited.</summary>
internal enum CardId
{
    None,
    IpTurn,
    IpRiver,
    OopTurn,
    OopRiver,
}

/// <summary>The kind of sizes a slot row holds on a card.</summary>
internal enum SizeCategory
{
    Bet,
    Raise,
    Donk,
}
