/*
 * Points in a hand at which a drill can stop.
 */
namespace Belrirel.Core.Drills;

public enum DrillEndPoint
{
    FirstAction,
    StreetEnd,
    HandEnd
}
