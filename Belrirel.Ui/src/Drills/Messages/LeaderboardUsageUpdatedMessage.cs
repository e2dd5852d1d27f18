namespace Belrirel.Ui.Features.Drills.Messages
{
    /// <summary>
    /// Local notification carrying the updated remaining leaderboard play count.
    /// </summary>
    public record LeaderboardUsageUpdatedMessage(int RemainingPlays);
}
