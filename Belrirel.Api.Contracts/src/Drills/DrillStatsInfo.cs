/*
 * Declares a class with no members, so it carries no data.
 */
namespace Belrirel.Api.Contracts.Drills;

public class DrillStatsInfo
{
}
