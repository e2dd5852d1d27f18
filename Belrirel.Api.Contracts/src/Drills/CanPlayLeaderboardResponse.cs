/*
 * Tells the client whether a leaderboard play is allowed and how many plays remain.
 */
namespace Belrirel.Api.Contracts.Drills;

public class CanPlayLeaderboardResponse
{
    public bool CanPlay { get; set; }

    public int RemainingPlays { get; set; }
}
