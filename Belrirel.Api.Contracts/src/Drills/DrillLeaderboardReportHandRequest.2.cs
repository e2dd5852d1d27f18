using System.ComponentModel.DataAnnotations;
using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// One leaderboard hand: the leaderboard is the sim library's, and the server scores the hand
/// from its score info.
/// </summary>
public class DrillLeaderboardReportHandRequest(Guid simLibraryId, DrillHandScoreInfo scoreInfo)
{
    [Required]
    public Guid SimLibraryId { get; set; } = simLibraryId;

    [Required]
    public DrillHandScoreInfo ScoreInfo { get; set; } = scoreInfo;
}
