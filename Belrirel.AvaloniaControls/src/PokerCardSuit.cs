/*
 * The four card suits, valued 0 to 3 in declaration order.
 */
namespace Belrirel.AvaloniaControls;

public enum PokerCardSuit
{
    Club,
    Diamond,
    Heart,
    Spade,
}
