using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// Per-category weighted aggregate for actor frequencies / action EVs at one line.
/// </summary>
public record ReportCategoryTotal
{
    /// <summary>Combo weight share, scaled by 100 (percentage form).</summary>
    [JsonPropertyName("weight")] public double Weight { get; init; }

    /// <summary>Per-action weighted frequencies, length = <c>line.ActionsMeta.Count</c>.</summary>
    [JsonPropertyName("action_freqs")] public List<double> ActionFreqs { get; init; } = new List<double>();
}
