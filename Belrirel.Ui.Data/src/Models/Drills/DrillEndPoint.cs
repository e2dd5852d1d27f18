/*
 * Enum with three drill end points, numbered 0, 1 and 2 in declared order.
 */
namespace Belrirel.Ui.Data.Models.Drills;

public enum DrillEndPoint
{
    FirstAction,
    StreetEnd,
    HandEnd,
}
