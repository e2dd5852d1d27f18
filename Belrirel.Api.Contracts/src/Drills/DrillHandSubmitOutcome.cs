/*
 * Names the three results a drill hand submission can report back.
 */
namespace Belrirel.Api.Contracts.Drills;

public enum DrillHandSubmitOutcome
{
    Stored,
    AlreadyStored,
    AlreadyDeleted,
}
