/*
 * Holds one subscription's leaderboard standing in one sim library, with running scores for all
 * time, this year, this month and today.
 */
namespace Belrirel.Core.Models.Leaderboard;

public class LeaderboardPlayer : ITrackable
{
    public Guid Id { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid SubscriptionId { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public float ScoreTotal { get; set; }
    public float ScoreYear { get; set; }
    public float ScoreMonth { get; set; }
    public float ScoreToday { get; set; }
}
