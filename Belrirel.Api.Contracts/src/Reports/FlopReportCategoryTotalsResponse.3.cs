/*
 * Holds a report line plus "made" and "draw" totals keyed by string; all three start as non-null
 * empty values, so omitted JSON properties leave them empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Reports.Models;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Typed v2 response for reportdata-derived category totals.
/// </summary>
public record FlopReportCategoryTotalsResponse
{
    [JsonPropertyName("line")]
    public ReportLine Line { get; init; } = new();

    [JsonPropertyName("made")]
    public Dictionary<string, ReportCategoryTotal> Made { get; init; } = [];

    [JsonPropertyName("draw")]
    public Dictionary<string, ReportCategoryTotal> Draw { get; init; } = [];
}
