using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Solving.Postflop;
using Poker.Core.Enums;
using Poker.Core.Model;
using Poker.Solvers.UniversalSolver.Services;
using System.ComponentModel;

namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandsRequest
{
    /// <summary>
    /// An omitted LocalId becomes a new Guid each time the request is deserialized.
    /// </summary>
    public Guid LocalId { get; set; } = Guid.NewGuid();
    public Guid DrillConfigurationId { get; set; }
    /// <summary>
    /// The initializer runs when the object is constructed. If the client omits this field, it
    /// holds the time of deserialization, not the time of completion.
    /// </summary>
    public DateTime CompletedAtUtc { get; set; } = DateTime.UtcNow;
    /// <summary>Elapsed wall-clock session length in seconds when the drill configuration was submitted.</summary>
    public int SessionDurationSeconds { get; set; }
    public bool IsDailyChallenge { get; set; } = false;
    public bool IsLeaderboard { get; set; } = false;
    public string? DisplayName { get; set; }
    /// <summary>
    /// Client-owned leaderboard idempotency token for reconnect recovery. Required when <see cref="IsLeaderboard"/> is true.
    /// One token may produce multiple leaderboard entries only when the batch is split across rulesets or game formats.
    /// </summary>
    public Guid? LeaderboardAttemptId { get; set; }
    public Guid? DrillGroupId { get; set; }
    public List<Guid>? SimIds { get; set; }
    /// <summary>
    /// Empty string, not null, when no data pack is sent.
    /// </summary>
    public String DataPackId { get; set; } = string.Empty;
    public List<DrillHandSubmission> Hands { get; set; } = [];
}

public class SubmitDrillHandsResponse
{
    public Guid DrillId { get; set; }
    public Leaderboards? LeaderboardDetails { get; set; }
    public bool WasNewHighScore { get; set; }

    /// <summary>Cross-device drill progression after this session (hand-based level 1–50; USD XP).</summary>
    public DrillProgressionSubmitSummary Progression { get; set; } = new();
}

/// <summary>Per-leaderboard snapshot after a leaderboard submission (before/after/new high score).</summary>
public class LeaderboardOutcome
{
    /// <summary>
    /// The before value is nullable and the after value is not, so a first attempt can report no
    /// prior best.
    /// </summary>
    public int? BestAttemptBefore { get; set; }
    public int BestAttemptAfter { get; set; }
    public int AttemptCount { get; set; }
    public bool IsNewHighScore { get; set; }
}

public class Leaderboards
{
    /// <summary>
    /// LeaderboardIds, EndPoints and GameFormatIds are separate lists, and this type enforces no
    /// pairing between them.
    /// </summary>
    public List<Guid> LeaderboardIds { get; set; } = []; 
    public List<Belrirel.Core.Drills.DrillEndPoint> EndPoints { get; set; } = [];
    /// <summary>Game-format ids submitted in this request.</summary>
    public List<string> GameFormatIds { get; set; } = [];
    public int? BestAttemptBefore { get; set; }
    public int BestAttemptAfter { get; set; }
    /// <summary>Correct answers for this submission batch (shared across formats if attempts were split).</summary>
    public int AttemptCount { get; set; }
    public bool IsNewHighScore { get; set; }

    /// <summary>Parallel to <see cref="GameFormatIds"/>; populated on submit.</summary>
    public List<LeaderboardOutcome> PerGameFormatOutcome { get; set; } = [];
}

public class GetDrillHandResponse
{
    /// <summary>
    /// Typed as object, so the serialized shape follows whatever runtime value is assigned.
    /// </summary>
    public object? Solution { get; set; }
    public DrillReplayHandSnapshot? Snapshot { get; set; }
    public DrillFinalSolutionMove? FinalMove { get; set; }

    /// <summary>Session-level replay contract; populated for all new responses (null on older clients during transition).</summary>
    public DrillSessionStateV2? SessionState { get; set; }

    /// <summary>Human-readable diagnostics for backend specialized parity checks (debug/QA only).</summary>
    public DrillParityDebugInfo? ParityDebugInfo { get; set; }
}

/// <summary>
/// Delta pull API: rows with <c>UpdatedAtUtc &gt; since</c> (or all rows when <c>since</c> is omitted).
/// Newest-first within the page; when a full page is returned, <c>nextCursor</c> advances <c>since</c>
/// to the newest <c>UpdatedAtUtc</c> in that page (can re-fetch that boundary row — safe for upserts by row id).
/// </summary>
public class GetDrillStatsResponse
{
    public bool Success { get; set; } = true;
    public string? Message { get; set; }
    public ChangesPage<Models.DrillHandHistory> Page { get; set; } = new([], null);
}

public class DrillLeaderboardsResponse
{
    /// <summary>
    /// Nested maps run from drill type, through two string keys, to the entries. A drill type may
    /// map to null.
    /// </summary>
    public Dictionary<Core.Drills.DrillType, Dictionary<string, Dictionary<string, List<Models.DrillLeaderboardEntry>>>?> AvailableLeaderboards { get; set; } = new();
    public bool IsSubscribed { get; set; }
    /// <summary>
    /// Starts as null!. Unlike AvailableLeaderboards, it has no empty default.
    /// </summary>
    public Dictionary<string, Belrirel.Poker.Client.Data.GameFormat> GameFormatOptionsByKey { get; set; } = null!;
}

public class DrillLeaderboardPlayersResponse
{
    public List<Models.LeaderboardPlayer> Players { get; set; } = [];
}

public class DrillLeaderboardReportHandRequest
{
    public string ReporterProfileId { get; set; } = null!;
    public int HandNumber { get; set; }
    public string? Category { get; set; }
    public string? Notes { get; set; }
    public DateTime? ReportedAt { get; set; }
    public DateTime CompletedAt { get; set; }
    public string DrillLocalId { get; set; } = null!;
    public string GameFormatId { get; set; } = null!;
    public Core.Drills.DrillEndPoint EndPoint { get; set; }
    public string? ClientAppVersion { get; set; }
    public string? DeviceModel { get; set; }
    public string? OsVersion { get; set; }
    public string? FlopReportSha256 { get; set; }

}

/// <summary>
/// Carries no fields and serializes as an empty JSON object.
/// </summary>
public class DrillLeaderboardReportHandResponse
{
    
}

/// <summary>
/// Every section is nullable and independent, so callers must handle any of them being absent.
/// </summary>
public class GetUsersBestLeaderboardPerformanceResponse
{
    public Models.UserAllTimeLbPerformanceSummary? AllTime { get; set; }
    public List<Models.UserPeriodLbPerformanceSummary>? MonthlyHistory { get; set; }
    public List<Models.UserPeriodLbPerformanceSummary>? WeeklyHistory { get; set; }
    public List<Models.UserPeriodLbPerformanceSummary>? DailyHistory { get; set; }
}
