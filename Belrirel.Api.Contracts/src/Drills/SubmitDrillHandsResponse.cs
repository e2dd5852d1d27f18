using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for submitting drill hands (includes stale flag).
/// </summary>
public sealed class SubmitDrillHandsResponse
{
    /// <summary>
    /// Per-hand validation results (aligned by index with submitted detailed hands).
    /// </summary>
    public DrillHandSubmissionResultDto[] Results { get; init; } = null!;

    /// <summary>
    /// Whether the top two actions (greatest poly plus second greatest poly) were actually stored for the best submitted account.
    /// </summary>
    public FlagDrillBreakpointPersistenceResultDto BreakpointPersistence { get; init; } = null!;

    /// <summary>
    /// Whether the account now has a newly stored unretired drill with a different ranking signature than every prior unretired drill.
    /// </summary>
    public bool IsNewestUniqueRankingSignature { get; init; }

    /// <summary>
    /// Whether the submitted drill was stale when equity was loaded.
    /// Stale equity should cause a refetch/rebuild before submitting.
    /// </summary>
    public bool IsStale { get; init; }
}
