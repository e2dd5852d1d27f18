using System.Collections.Generic;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Reports.Models;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response of <c>GET /api/flop-reports/{blobKey}/meta</c>. Carries the
/// scenario header plus the section flags and the list of report lines.
/// </summary>
public record FlopReportMetaResponse
{
    /// <summary>Scenario name from the consumer's report.</summary>
    [JsonPropertyName("scenario_name")] public string ScenarioName { get; init; } = "";

    /// <summary>Derived 32-hex fingerprint of the source scenario.</summary>
    [JsonPropertyName("scenario_fingerprint")] public string ScenarioFingerprint { get; init; } = "";

    /// <summary>Number of seats at the table.</summary>
    [JsonPropertyName("table_size")] public int TableSize { get; init; }

    /// <summary>Small blind in chip units.</summary>
    [JsonPropertyName("small_blind_chips")] public int SmallBlindChips { get; init; }

    /// <summary>Big blind in chip units.</summary>
    [JsonPropertyName("big_blind_chips")] public int BigBlindChips { get; init; }

    /// <summary>Ante in chip units (0 when omitted by publisher).</summary>
    [JsonPropertyName("ante_chips")] public int AnteChips { get; init; }

    /// <summary>Rake percentage in [0, 100] (derived; 0 when scenario has no rake).</summary>
    [JsonPropertyName("rake_percent")] public float RakePercent { get; init; }

    /// <summary>Rake cap in chip units (derived; 0 when capped-rake mode is off).</summary>
    [JsonPropertyName("rake_cap_chips")] public int RakeCapChips { get; init; }

    /// <summary>Effective stack in chip units.</summary>
    [JsonPropertyName("effective_stack_chips")] public int EffectiveStackChips { get; init; }

    /// <summary>Total pot at the root of the tree, in chip units.</summary>
    [JsonPropertyName("root_pot_chips")] public int RootPotChips { get; init; }

    /// <summary>Number of distinct flops covered by this report.</summary>
    [JsonPropertyName("board_count")] public int BoardCount { get; init; }

    /// <summary>Total decision-node lines (sum across all flops).</summary>
    [JsonPropertyName("line_count")] public int LineCount { get; init; }

    /// <summary>Compressed blob size on disk, in bytes.</summary>
    [JsonPropertyName("file_size_bytes")] public long FileSizeBytes { get; init; }

    /// <summary>Per-section flags.</summary>
    [JsonPropertyName("content")] public ReportContentFlags Content { get; init; } = new ReportContentFlags();

    /// <summary>Decoded line entries.</summary>
    [JsonPropertyName("lines")] public List<ReportLine> Lines { get; init; } = new List<ReportLine>();
}
