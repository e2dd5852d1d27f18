/*
 * Two ways of reading a drill random number: lower values aggressive, or higher.
 */
namespace Belrirel.Core.Models.Drill;

public enum DrillRngMode
{
    LowerIsAggressive = 0,
    HigherIsAggressive = 1
}
