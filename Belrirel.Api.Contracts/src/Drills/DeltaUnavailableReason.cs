/*
 * Lists the reasons a delta value may be unavailable to report.
 */
namespace Belrirel.Api.Contracts.Drills;

public enum DeltaUnavailableReason
{
    NewSeason,

    InsufficientHistory,

    FirstTimePlayer,

    NoActiveSeason,
}
