using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// One report line entry, decoded into JSON-friendly form so the
/// browser doesn't need to know about the proto.
/// </summary>
public record ReportLine
{
    /// <summary>Slash-delimited decode key, e.g. <c>Qs3c4/s7d/3d</c>. Head always first.</summary>
    [JsonPropertyName("key")] public string Key { get; init; } = "";

    /// <summary>Actor's name; empty when all-in or terminal.</summary>
    [JsonPropertyName("actor")] public string Actor { get; init; } = "";

    /// <summary>Total pot at this node, in chip units.</summary>
    [JsonPropertyName("pot_chips")] public int PotChips { get; init; }

    /// <summary>Per-action entries; length 0 when the line is terminal.</summary>
    [JsonPropertyName("actions")] public List<ReportLineAction> Actions { get; init; } = new List<ReportLineAction>();
}
