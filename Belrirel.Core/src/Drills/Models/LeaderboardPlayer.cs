/*
 * Represents one leaderboard entry; the constructor leaves Rank at 0, so the rank has to be
 * assigned after creation.
 */
namespace Belrirel.Core.Drills.Models
{
    public class LeaderboardPlayer
    {
        public string? Username { get; set; }
        public float Score { get; set; }
        public string? Avatar { get; set; }
        public int Rank { get; set; }

        public LeaderboardPlayer(string username, float score, string avatar)
        {
            Username = username;
            Score = score;
            Avatar = avatar;
        }
    }
}
