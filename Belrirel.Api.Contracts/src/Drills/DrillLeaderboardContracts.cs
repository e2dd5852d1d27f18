using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardsResponse
{
    /// <summary>
    /// Leaderboards in display order.
    /// </summary>
    public List<DrillLeaderboardListItem> Leaderboards { get; set; } = [];
}

public class DrillLeaderboardPlayersResponse
{
    /// <summary>
    /// Top players for the leaderboard, in rank order.
    /// </summary>
    public List<LeaderboardPlayer> Players { get; set; } = [];

    /// <summary>
    /// The authenticated user's entry on the leaderboard, if they have one.
    /// </summary>
    public UserLeaderboardPerformance? AuthenticatedUserPerformance { get; set; }
}

public class DrillLeaderboardReportHandRequest
{
    [Required]
    public Guid UserProfileId { get; set; }

    /// <summary>
    /// Nullable, so a report need not point at a stored drill hand.
    /// </summary>
    public Guid? DrillHandId { get; set; }

    /// <summary>
    /// Required rejects null and empty strings; the link is capped at 2000 characters.
    /// </summary>
    [Required]
    [StringLength(2000)]
    public string HandLink { get; set; } = null!;

    /// <summary>
    /// Optional, but capped at 120 characters when sent.
    /// </summary>
    [StringLength(120)]
    public string? BotName { get; set; }

    /// <summary>
    /// Optional, but capped at 500 characters when sent.
    /// </summary>
    [StringLength(500)]
    public string? Description { get; set; }
}

public class DrillLeaderboardReportHandResponse
{
    public Guid RemoteId { get; set; }
}

public class GetUsersBestLeaderboardPerformanceResponse
{
    /// <summary>
    /// The authenticated user's best performance across all leaderboards, if they have one.
    /// </summary>
    public UserLeaderboardPerformance? Performance { get; set; }
}
