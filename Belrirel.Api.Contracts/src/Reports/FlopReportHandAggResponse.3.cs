using System.Collections.Generic;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Reports.Models;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Aggregated per-hand response for flop report endpoints.
/// </summary>
public record FlopReportHandAggResponse
{
    /// <summary>
    /// Defaults to a new instance so "line" is always written as an object, never null, unless a
    /// caller sets it to null.
    /// </summary>
    [JsonPropertyName("line")]
    public ReportLine Line { get; init; } = new();

    [JsonPropertyName("board_count")]
    public int BoardCount { get; init; }

    /// <summary>Strategy probability per action and combo.</summary>
    [JsonPropertyName("freq")]
    public List<List<double>> Freq { get; init; } = [];

    /// <summary>Action EV in centi-chips per action and combo.</summary>
    [JsonPropertyName("action_ev_cc")]
    public List<List<int?>> ActionEvCc { get; init; } = [];

    /// <summary>Baseline EV for the OOP player (centi-chips), or null if absent.</summary>
    [JsonPropertyName("ev_oop_cc")]
    public List<int?> EvOopCc { get; init; } = [];

    /// <summary>Baseline EV for the IP player (centi-chips), or null if absent.</summary>
    [JsonPropertyName("ev_ip_cc")]
    public List<int?> EvIpCc { get; init; } = [];

    /// <summary>Equity scalar for the OOP player, or null if absent.</summary>
    [JsonPropertyName("eq_oop_u16")]
    public List<ushort?> EqOopU16 { get; init; } = [];

    /// <summary>Equity scalar for the IP player, or null if absent.</summary>
    [JsonPropertyName("eq_ip_u16")]
    public List<ushort?> EqIpU16 { get; init; } = [];

    /// <summary>Reach for the OOP player.</summary>
    [JsonPropertyName("reach_oop")]
    public List<double> ReachOop { get; init; } = [];

    /// <summary>Reach for the IP player.</summary>
    [JsonPropertyName("reach_ip")]
    public List<double> ReachIp { get; init; } = [];

    /// <summary>
    /// Unlike the nullable members below, this defaults to an empty list, so the key is always
    /// present in the JSON.
    /// </summary>
    [JsonPropertyName("root_reach_oop")]
    public List<double> RootReachOop { get; init; } = [];

    [JsonPropertyName("root_reach_ip")]
    public List<double> RootReachIp { get; init; } = [];

    /// <summary>Equity vs opponent distribution</summary>
    [JsonPropertyName("matchup")]
    public List<double> Matchup { get; init; } = [];

    /// <summary>
    /// Omitted from the JSON when null, so clients must treat a missing "opponent_matchup" key as
    /// no data rather than an empty list.
    /// </summary>
    [JsonPropertyName("opponent_matchup")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<double>? OpponentMatchup { get; init; }

    [JsonPropertyName("combo_indices")]
    public List<int> ComboIndices { get; init; } = [];

    /// <summary>
    /// Defaults to a new row so "total_iso" serializes as an object even when no totals were
    /// computed.
    /// </summary>
    [JsonPropertyName("total_iso")]
    public ReportTotalsRow TotalIso { get; init; } = new();

    [JsonPropertyName("total_uniform")]
    public ReportTotalsRow TotalUniform { get; init; } = new();

    /// <summary>
    /// Omitted from the JSON when null; an empty list still serializes as "path": [], so absent and
    /// empty are distinct to clients.
    /// </summary>
    [JsonPropertyName("path")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<ReportPathEntry>? Path { get; init; }
}
