/*
 * Two result records: one carries a play permission with a remaining-play count, the other only
 * the permission.
 */
namespace Belrirel.Api.Contracts.Drills;

public record CanPlayLeaderboardResponse( bool CanPlay, int RemainingPlays );
public record CanPlayLeaderboardDrillResponse( bool CanPlay );
