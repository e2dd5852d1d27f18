/*
 * Says whether a leaderboard attempt is allowed and how many remain.
 */
namespace Belrirel.Api.Contracts.Drills;

public class CanPlayLeaderboardResponse
{
    public bool CanMakeAttempt { get; set; }
    public int AttemptsRemaining { get; set; }
    public Guid? LeaderboardDrillHandHistoryId { get; set; }
}
