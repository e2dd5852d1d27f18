/*
 * Drill data shapes shared by requests and sync pages: saved drill configurations, completed drill
 * sessions with their scored hands, per-hand scores, leaderboard rows and players, and leaderboard
 * performance summaries. DrillHandHistory and DrillConfigurationDto are the item types of the
 * ChangesPage delta pulls, which page by UpdatedAtUtc tick values. A deleted configuration stays
 * in those pulls, marked by its tombstone fields.
 */
using Belrirel.Core.Drills;
using Poker.Core.Enums;
using Poker.Core.Model;
using Poker.Solvers.UniversalSolver.Services;

namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// Speed 15, HandCount 25, FLOP and MULTIWAY match the defaults of CreateDrillConfigurationRequest
/// and UpdateDrillConfigurationRequest, so a field left out of the JSON gets the same value in each
/// shape. LocalId gets a new Guid on every construction, and deserialization overwrites it only
/// when the JSON carries the field.
/// </summary>
public class DrillConfigurationDto{
    public Guid CloudId { get; set; } = Guid.Empty;
    public Guid LocalId { get; set; } = Guid.NewGuid();
    public DrillEndPoint Location { get; set; } = DrillEndPoint.FLOP;
    public DrillType Type { get; set; } = DrillType.MULTIWAY;
    public FlopFilterOptions Filter { get; set; }
    public FlopFilterOptions? GtoBaselineFilter { get; set; }
    public int Speed { get; set; } = 15;
    public int HandCount { get; set; } = 25; 
    /// <summary>True when the row is soft-deleted on the server (tombstone); still included in delta pulls until TTL cleanup.</summary>
    public bool IsDeleted { get; set; }
    /// <summary>When soft-deleted: server UTC ticks at tombstone time — use this as cursor for tombstone-only pulls.</summary>
    public long? DeletedAtUtc { get; set; }
}

/// <summary>
/// One completed drill session as stored and returned. DrillHistoryId, LocalId and
/// DrillConfigurationId have no initializer and stay Guid.Empty unless they are set.
/// </summary>
public class DrillHandHistory
{
    public int MaxAvgComputeTimeMs { get; set; }
    public DrillEndPoint EndPoint { get; set; } = DrillEndPoint.FLOP;
    public DrillType DrillType { get; set; } = DrillType.HEADS_UP;
    public FlopFilterOptions Filter { get; set; } = new();
    public FlopFilterOptions? GtoBaselineFilter { get; set; }

    /// <summary>Elapsed wall-clock session length in seconds.</summary>
    public int SessionDurationSeconds { get; set; }
    public bool IsLeaderboard { get; set; }
    public bool IsDailyChallenge { get; set; }
    public bool IsPreflopTrainerSession { get; set; }
    public bool DisableTrainerProgression { get; set; }
    public Guid? DrillGroupId { get; set; }
    public List<Guid>? SimIds { get; set; }
    public string? DataPackId { get; set; } = null!;
    public Guid DrillHistoryId { get; set; }
    public Guid LocalId { get; set; }
    public Guid DrillConfigurationId { get; set; }
    public DateTime CompletedAtUtc { get; set; }

    /// <summary>UTC ticks (<see cref="DateTime.UtcNow"/>.Ticks) of last create/update on the row.</summary>
    public long UpdatedAtUtc { get; set; }

    /// <summary>
    /// Starts as an empty list, so a session with no hands serializes as [] rather than null.
    /// </summary>
    public List<DrillHand> Hands { get; set; } = [];

    /// <summary>
    /// Nested type, referenced from outside as DrillHandHistory.DrillHand. Score is declared
    /// non-null but holds null until it is assigned.
    /// </summary>
    public class DrillHand
    {
        public Guid DrillHandId { get; set; }
        public ComputeSolutionResult? Solution { get; set; } = null!;
        public DrillHandScore Score { get; set; } = null!;
    }
}
public class DrillHandScore
{
    public decimal? Accuracy { get; set; }
    public decimal? AverageMoveCorrectness { get; set; }
    public decimal? TotalActionMistake { get; set; }
    /// <summary>
    /// Starts at 0, which is none of the three listed codes.
    /// </summary>
    public int FlopScenarioMatchStats { get; set; } = 0; //1 - matched flop, 2 - matched candidate cluster, 3 - No match
}

/// <summary>
/// DrillLeaderboardsResponse groups these entries by drill type and then by two string keys before
/// listing them.
/// </summary>
public class DrillLeaderboardEntry
{
    public Guid Id { get; set; }
    public Guid DailyChallengeGroupId { get; set; }
    public DrillEndPoint EndPoint { get; set; } = DrillEndPoint.FLOP;
    public string GameFormatId { get; set; } = null!;
    public int BestAttempt { get; set; }
    public FlopFilterOptions Filter { get; set; } = new();
    public FlopFilterOptions? GtoBaselineFilter { get; set; }
    public string ProfileId { get; set; } = null!;
    public string ProfileName { get; set; } = null!;
    public int GamesPlayed { get; set; }
    public Guid? GtoBaselineId { get; set; }

    public int TotalHands { get; set; }
    public DateTime SubmittedAtUtc { get; set; }
}

public class LeaderboardPlayer
{
    public string ProfileId { get; set; } = null!;
    public int Rank { get; set; }
    public int Attempt { get; set; }
    public string Name { get; set; } = null!;
    public Guid LeaderboardId { get; set; }
    public DateTime SubmittedAtUtc { get; set; }
    public string AvatarUrl { get; set; } = null!;
    public string Subscription { get; set; } = null!;
}

#region Leaderboard Performance Summary

/// <summary>
/// Every field is nullable, and WinRate is carried as a string rather than a number.
/// </summary>
public class UserAllTimeLbPerformanceSummary
{
    public string? Name { get; set; }
    public int? Rank { get; set; }
    public int? HoleCards { get; set; } 
    public int? Contests { get; set; }
    public string? WinRate { get; set; }
    public int? Count { get; set; }
}


public class UserPeriodLbPerformanceSummary
{
    public string? Name { get; set; }
    public AttemptBreakdown? AttemptBreakdown { get; set; }
}

/// <summary>
/// Each window's best value is nullable, so a window can report null rather than zero.
/// </summary>
public class AttemptBreakdown
{
    public decimal? BestAllTime { get; set; }
    public decimal? BestLastMonth { get; set; }
    public decimal? BestLastWeek { get; set; }
    public decimal? BestLastDay { get; set; }
    public decimal? BestToday { get; set; }
}
#endregion
