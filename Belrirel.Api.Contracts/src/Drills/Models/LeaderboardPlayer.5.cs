/*
 * Contract for one leaderboard row with username, score, optional avatar, rank, hand count and
 * MaxStreak. The parameterless constructor sets Username to an empty string and leaves Avatar null
 * and the numbers zero. The four-argument constructor leaves Hands and MaxStreak at zero, and the
 * six-argument one sets every property.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class LeaderboardPlayer
{
    public string Username { get; set; }
    public float Score { get; set; }
    public string? Avatar { get; set; }
    public int Rank { get; set; }
    public int Hands { get; set; }
    public int MaxStreak { get; set; }

    public LeaderboardPlayer()
    {
        Username = "";
    }

    public LeaderboardPlayer(
        string username,
        float score,
        string? avatar,
        int rank)
    {
        Username = username;
        Score = score;
        Avatar = avatar;
        Rank = rank;
    }

    public LeaderboardPlayer(
        string username,
        float score,
        string? avatar,
        int rank,
        int hands,
        int maxStreak)
    {
        Username = username;
        Score = score;
        Avatar = avatar;
        Rank = rank;
        Hands = hands;
        MaxStreak = maxStreak;
    }
}
