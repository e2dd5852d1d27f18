/*
 * Response bodies for the flop report endpoints: resolving a match, optional meta detail, board
 * and eager row listings, and per-hand and per-category aggregates. Resolve and meta each pair a
 * nullable payload with a Reason string. The list responses start with Success set to true and an
 * empty read-only list. Detail nests a hand aggregate and category totals, and each of those is
 * also registered as a type of its own.
 */
using Belrirel.Core.Drills.FlopReports;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>Response from GET <c>api/flop-reports/resolve</c> (v0 resolver).</summary>
public class ResolveFlopReportResponse
{
    public ResolveFlopReportMatch? Match { get; set; }
    public string? Reason { get; set; }
}

/// <summary>Response from GET <c>api/flop-reports/meta</c> (optional detail for the matched flop).</summary>
public class FlopReportMetaResponse
{
    public FlopReportDetailResponse? Detail { get; set; }
    public string? Reason { get; set; }
}

/// <summary>Response from GET <c>api/flop-reports/boards</c>.</summary>
public class FlopReportBoardsResponse
{
    public bool Success { get; set; } = true;
    public string? Message { get; set; }
    /// <summary>
    /// Starts as an empty collection, so a response with no boards still serializes Boards as [].
    /// </summary>
    public IReadOnlyList<FlopReportBoardRow> Boards { get; set; } = [];
}

/// <summary>Response from GET <c>api/flop-reports/eager</c>.</summary>
public class FlopReportEagerResponse
{
    public bool Success { get; set; } = true;
    public string? Message { get; set; }
    public IReadOnlyList<FlopReportEagerRow> Rows { get; set; } = [];
}

public class FlopReportDetailResponse
{
    public FlopReportHandAggResponse? HandAgg { get; set; }
    public FlopReportCategoryTotalsResponse? Categories { get; set; }
}

public class FlopReportHandAggResponse
{
    /// <summary>
    /// The one non-nullable field of the hand aggregate; every metric below is an optional string.
    /// </summary>
    public string HeroHandKey { get; set; } = null!;
    public IReadOnlyList<string>? Keys { get; set; }
    public int? BlockIndex { get; set; }
    public int? BlockOpponentHands { get; set; }
    public string? EquityDonkRatio { get; set; }
    public string? ValueBetFrequency { get; set; }
    public string? EquityFold { get; set; }
    public string? BarrelContinue { get; set; }
    public string? Bluffcatcher { get; set; }
    public string? TotalEquity { get; set; }
    public string? AvgEquityAtDecision { get; set; }
}

public class FlopReportCategoryTotalsResponse
{
    /// <summary>
    /// Uses the same metric names as the hand aggregate, without its hand key and block fields.
    /// </summary>
    public string? ValueBetFrequency { get; set; }
    public string? EquityDonkRatio { get; set; }
    public string? EquityFold { get; set; }
    public string? BarrelContinue { get; set; }
    public string? Bluffcatcher { get; set; }
    public string? TotalEquity { get; set; }
    public string? AvgEquityAtDecision { get; set; }
}
