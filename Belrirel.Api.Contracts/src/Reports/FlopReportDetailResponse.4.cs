/*
 * Carries one flop report result for a single board as an immutable record that System.Text.Json
 * maps to snake_case keys through JsonPropertyName. Keys absent from the payload leave the
 * initializers in place, so a missing list reads as empty and a missing board reads as "" rather
 * than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Reports.Models;

namespace Belrirel.Api.Contracts.Reports;

public record FlopReportDetailResponse
{
    [JsonPropertyName("line")]
    public ReportLine Line { get; init; } = new();

    [JsonPropertyName("board")]
    public string Board { get; init; } = "";

    [JsonPropertyName("board_index")]
    public int BoardIndex { get; init; }

    [JsonPropertyName("combo_index")]
    public List<int> ComboIndex { get; init; } = [];

    [JsonPropertyName("reach_oop")]
    public List<double> ReachOop { get; init; } = [];

    [JsonPropertyName("reach_ip")]
    public List<double> ReachIp { get; init; } = [];

    /// <summary>
    /// Element types are nullable here and in the lists below, so a JSON null inside these arrays
    /// deserializes as a null entry instead of failing.
    /// </summary>
    [JsonPropertyName("freq")]
    public List<List<double?>> Freq { get; init; } = [];

    [JsonPropertyName("action_ev_cc")]
    public List<List<int?>> ActionEvCc { get; init; } = [];

    [JsonPropertyName("actor_ev_cc")]
    public List<int?> ActorEvCc { get; init; } = [];

    [JsonPropertyName("non_actor_ev_cc")]
    public List<int?> NonActorEvCc { get; init; } = [];

    [JsonPropertyName("ev_oop_cc")]
    public List<int?> EvOopCc { get; init; } = [];

    [JsonPropertyName("ev_ip_cc")]
    public List<int?> EvIpCc { get; init; } = [];

    [JsonPropertyName("eq_oop_u16")]
    public List<ushort?> EqOopU16 { get; init; } = [];

    [JsonPropertyName("eq_ip_u16")]
    public List<ushort?> EqIpU16 { get; init; } = [];
}
