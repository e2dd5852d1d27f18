/*
 * Outcomes of a drill hand submission and reasons a delta is unavailable.
 */
namespace Belrirel.Api.Contracts.Drills;

public enum DrillHandSubmitOutcome
{
    Stored,
    AlreadyStored,
    AlreadyDeleted,
}

public enum DeltaUnavailableReason
{
    NewSeason,
    InsufficientHistory,
    FirstTimePlayer,
    NoActiveSeason,
}
