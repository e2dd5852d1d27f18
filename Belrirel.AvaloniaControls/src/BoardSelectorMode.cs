namespace Belrirel.AvaloniaControls;

public enum BoardSelectorMode
{
    /// <summary>
    /// The flop step picks three cards, the turn and river one each.
    /// </summary>
    Flop, // 3 cards
    Turn, // 1 card
    River, // 1 card
}
