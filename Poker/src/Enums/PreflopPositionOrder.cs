/*
 * Ranks seats for preflop comparison, from BB at zero to UTG at nine.
 */
namespace Poker.Enums
{
    public enum PreflopPositionOrder
    {
        BB,
        SB,
        BTN,
        CO,
        HJ,
        LJ,
        UTG3,
        UTG2,
        UTG1,
        UTG,
    }
}
