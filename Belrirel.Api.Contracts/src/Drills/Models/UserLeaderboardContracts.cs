namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// Score's meaning depends on the leaderboard's sort type, so scores compare only within one
/// leaderboard.
/// </summary>
public class LeaderboardPlayer
{
    /// <summary>
    /// The player's 1-based rank on the leaderboard.
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// The player's username.
    /// </summary>
    public string Username { get; set; } = null!;

    /// <summary>
    /// The player's avatar URL, if set.
    /// </summary>
    public string? AvatarUrl { get; set; }

    /// <summary>
    /// The player's numeric score tied to the leaderboard definition sort type.
    /// </summary>
    public int Score { get; set; }

    /// <summary>
    /// The number of drills the player completed for this score.
    /// </summary>
    public int TotalDrillCount { get; set; }

    public int MaxStreak { get; set; }
}

/// <summary>
/// Same rank, score and drill-count fields as LeaderboardPlayer, but identified by profile id
/// rather than username and avatar.
/// </summary>
public class UserLeaderboardPerformance
{
    /// <summary>
    /// The authenticated user's profile id.
    /// </summary>
    public Guid UserProfileId { get; set; }

    /// <summary>
    /// The user's rank on the leaderboard.
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// The user's numeric score tied to the leaderboard definition sort type.
    /// </summary>
    public int Score { get; set; }

    /// <summary>
    /// The number of drills the user completed for this score.
    /// </summary>
    public int TotalDrillCount { get; set; }
}
