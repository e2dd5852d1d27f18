using System.Collections.Generic;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>Response after resolving flop signature and queueing any server-side work.</summary>
public sealed record ResolveFlopReportResponse
{
    /// <summary>Canonical board row id (UUID string).</summary>
    public required string FlopReportId { get; init; }

    /// <summary>
    /// False when <see cref="FlopReportBoards.SolvedAtUtc"/> was already set before this request
    /// (dedupe: no new enqueue attempted).
    /// </summary>
    public required bool EnqueueRequested { get; init; }
}

/// <summary>Lightweight board status — no hand aggregates, scans, or calc fetch.</summary>
public sealed record FlopReportMetaResponse
{
    public required long FlopSignature { get; init; }

    /// <summary>Denormalized solved flag on <see cref="FlopReportBoards"/>.</summary>
    public required bool IsSolved { get; init; }
}

/// <summary>Matches Parquet / CSV <c>IsSolved</c>: 0 = pending solver, 1 = solved.</summary>
public sealed record FlopReportBoardsResponse
{
    public required long FlopSignature { get; init; }
    public required FlopSignatureMapping Mapping { get; init; }
    /// <summary>
    /// An int rather than a bool, matching the 0/1 encoding: 0 pending, 1 solved.
    /// </summary>
    public required int IsSolved { get; init; }

    /// <summary>Echo of primary key used to load this row.</summary>
    public required string FlopReportId { get; init; }
}

/// <summary>Alias of <see cref="FlopReportBoardsResponse"/> for OpenAPI / action parameter lists.</summary>
public sealed record FlopReportConfigResponse
{
    /// <summary>
    /// Same shape as FlopReportBoardsResponse, field for field. Keep the two in step when either
    /// changes.
    /// </summary>
    public required long FlopSignature { get; init; }
    public required FlopSignatureMapping Mapping { get; init; }
    public required int IsSolved { get; init; }
    public required string FlopReportId { get; init; }
}

public sealed record FlopReportActionScanResponse
{
    /// <summary>
    /// Nullable, and a string even though each bucket's ActionCode is an int.
    /// </summary>
    public string? SelectedActionCode { get; init; }

    public required IReadOnlyList<FlopActionBucketResponse> Actions { get; init; }
}

/// <summary>
/// Four regions per action, one for each pairing of made hand and draw.
/// </summary>
public sealed record FlopActionBucketResponse
{
    public required int ActionCode { get; init; }

    public required string ActionKey { get; init; }

    public required FlopActionRegionResponse MadeHandMadeHand { get; init; }

    public required FlopActionRegionResponse MadeHandDraw { get; init; }

    public required FlopActionRegionResponse DrawMadeHand { get; init; }

    public required FlopActionRegionResponse DrawDraw { get; init; }
}

public sealed record FlopActionRegionResponse
{
    public required int HandAggregateId { get; init; }

    public required string Category { get; init; }

    public required IReadOnlyList<FlopStackBucketResponse> StackBuckets { get; init; }
}

public sealed record FlopStackBucketResponse
{
    public required string StackBucket { get; init; }

    /// <summary>
    /// EV totals are nullable, so a missing street value stays distinct from zero.
    /// </summary>
    public int? FlopEvTotal { get; init; }

    public int? TurnEvTotal { get; init; }

    public int? FlopToRiverEvTotal { get; init; }

    /// <summary>
    /// River availability is stated explicitly, even when RiverSolveInfo is omitted.
    /// </summary>
    public required bool HasRiverData { get; init; }

    public RiverSolveInfo? RiverSolveInfo { get; init; }
}
