/*
 * Table positions numbered from UTG at zero up to BB at eight.
 */
namespace Poker.Enums
{
    public enum PostflopPositionOrder
    {
        UTG = 0,
        UTG1,
        UTG2,
        UTG3,

        HJ,  // HijackSeat

        CO,  // CutoffSeat

        BTN, // ButtonSeat
        SB,
        BB,
    }
}
