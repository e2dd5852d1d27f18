using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Sync;

namespace Belrirel.Api.Contracts.Drills;

public class CanPlayLeaderboardResponse
{
    public bool IsCapped { get; set; }
    public int? Capacity { get; set; }
}

public class CreateDrillConfigurationRequest
{
    /// <summary>
    /// An omitted LocalId becomes a fresh Guid each time the request is constructed.
    /// </summary>
    public Guid LocalId { get; set; } = Guid.NewGuid();
    public Core.Drills.DrillEndPoint Location { get; set; } = Core.Drills.DrillEndPoint.FLOP;
    public Core.Drills.DrillType Type { get; set; } = Core.Drills.DrillType.MULTIWAY;
    public Core.Drills.FlopFilterOptions Filter { get; set; }
    public Core.Drills.FlopFilterOptions? GtoBaselineFilter { get; set; }
    /// <summary>
    /// Speed 15 and HandCount 25 are the values used when the client omits them.
    /// </summary>
    public int Speed { get; set; } = 15;
    public int HandCount { get; set; } = 25;
}

public class CreateDrillConfigurationResponse
{
    public Guid LocalId { get; set; }
    public Guid CloudId { get; set; }
}

public class UpdateDrillConfigurationRequest
{
    /// <summary>
    /// CloudId defaults to Guid.Empty, while an omitted LocalId becomes a fresh Guid.
    /// </summary>
    public Guid CloudId { get; set; } = Guid.Empty;
    public Guid LocalId { get; set; } = Guid.NewGuid();
    public Core.Drills.DrillEndPoint Location { get; set; } = Core.Drills.DrillEndPoint.FLOP;
    public Core.Drills.DrillType Type { get; set; } = Core.Drills.DrillType.MULTIWAY;
    public Core.Drills.FlopFilterOptions Filter { get; set; }
    public Core.Drills.FlopFilterOptions? GtoBaselineFilter { get; set; }
    public int Speed { get; set; } = 15;
    public int HandCount { get; set; } = 25;
}

public class UpdateDrillConfigurationResponse
{
    /// <summary>
    /// Both defaults report success, so a failure response must overwrite both fields.
    /// </summary>
    public string Message { get; set; } = "Drill Configuration Updated Successfully";
    public bool UpdateSuccessful { get; set; } = true;
}

/// <summary>
/// Delta pull API: rows with <c>UpdatedAtUtc &gt; since</c> (or all rows when <c>since</c> is omitted).
/// Newest-first within the page; when a full page is returned, <c>nextCursor</c> advances <c>since</c>
/// (same inclusive caveat as <see cref="GetDrillStatsResponse"/>; upserts by id absorb repeats).
/// Soft-deleted rows stay visible; use <see cref="Models.DrillConfigurationDto.IsDeleted"/> / <c>DeletedAtUtc</c> on each config.
/// </summary>
public class GetDrillConfigurationResponse
{
    public bool Success { get; set; } = true;
    public string? Message { get; set; }
    /// <summary>Newest-first. Deleted rows remain visible with <see cref="Models.DrillConfigurationDto.IsDeleted"/>.</summary>
    public ChangesPage<Models.DrillConfigurationDto> Page { get; set; } = new([], null);
}
