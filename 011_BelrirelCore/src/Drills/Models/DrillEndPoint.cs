namespace Belrirel.Core.Drills.Models;

/// <summary>
/// How far a drill hand plays before it stops.
/// </summary>
public enum DrillEndPoint
{
    FirstAction,
    StreetEnd,
    HandEnd
}
