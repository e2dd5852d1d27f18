/*
 * Carries flop board report data as one JSON array per field, with snake_case names fixed by
 * JsonPropertyName; every list defaults to empty, so an omitted array deserializes as an empty
 * list instead of null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Typed v2 response for flop report boards using compact postflop metrics.
/// </summary>
public record FlopReportBoardsResponse
{
    [JsonPropertyName("cards")]
    public List<string> Cards { get; init; } = [];

    [JsonPropertyName("iso_weight")]
    public List<byte> IsoWeight { get; init; } = [];

    [JsonPropertyName("flags")]
    public List<byte> Flags { get; init; } = [];

    [JsonPropertyName("exploitability_cc")]
    public List<float> ExploitabilityCc { get; init; } = [];

    [JsonPropertyName("root_ev_oop_cc")]
    public List<int> RootEvOopCc { get; init; } = [];

    [JsonPropertyName("root_ev_ip_cc")]
    public List<int> RootEvIpCc { get; init; } = [];

    /// <summary>
    /// Equity entries are 16-bit unsigned integers, so each value lies in 0..65535.
    /// </summary>
    [JsonPropertyName("root_eq_oop_u16")]
    public List<ushort> RootEqOopU16 { get; init; } = [];

    [JsonPropertyName("root_eq_ip_u16")]
    public List<ushort> RootEqIpU16 { get; init; } = [];
}
