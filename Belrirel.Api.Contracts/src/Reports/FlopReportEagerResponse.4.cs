/*
 * Holds a flop report for a line across many boards as an init-only record, bound by
 * System.Text.Json to the snake_case keys given by JsonPropertyName. Absent keys keep the
 * defaults: a new ReportLine, zero for BoardCount and empty lists.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Reports.Models;

namespace Belrirel.Api.Contracts.Reports;

public record FlopReportEagerResponse
{
    [JsonPropertyName("line")]
    public ReportLine Line { get; init; } = new();

    [JsonPropertyName("board_count")]
    public int BoardCount { get; init; }

    /// <summary>
    /// Elements are non-nullable, so a JSON null in these arrays makes deserialization throw, and
    /// ushort entries also reject values outside 0 to 65535.
    /// </summary>
    [JsonPropertyName("freq_u16")]
    public List<List<ushort>> FreqU16 { get; init; } = [];

    [JsonPropertyName("action_ev_cc")]
    public List<List<int>> ActionEvCc { get; init; } = [];

    [JsonPropertyName("ev_oop_cc")]
    public List<int> EvOopCc { get; init; } = [];

    [JsonPropertyName("ev_ip_cc")]
    public List<int> EvIpCc { get; init; } = [];

    [JsonPropertyName("eq_oop_u16")]
    public List<ushort> EqOopU16 { get; init; } = [];

    [JsonPropertyName("eq_ip_u16")]
    public List<ushort> EqIpU16 { get; init; } = [];

    [JsonPropertyName("reach_oop")]
    public List<double> ReachOop { get; init; } = [];

    [JsonPropertyName("reach_ip")]
    public List<double> ReachIp { get; init; } = [];

    [JsonPropertyName("root_reach_oop")]
    public List<double> RootReachOop { get; init; } = [];

    [JsonPropertyName("root_reach_ip")]
    public List<double> RootReachIp { get; init; } = [];

    [JsonPropertyName("matchup")]
    public List<double> Matchup { get; init; } = [];
}
