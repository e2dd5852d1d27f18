/*
 * Classifies a backdoor draw as a straight gutshot, open-ended straight or flush, or as none.
 */
namespace Poker.Enums;

public enum BackdoorHandValue
{
    NotInRange = 0,
    NoBackdoor = 1,
    BackdoorStraightGutshot = 2,
    BackdoorStraightOpenEnded = 3,
    BackdoorFlush = 4,
}
