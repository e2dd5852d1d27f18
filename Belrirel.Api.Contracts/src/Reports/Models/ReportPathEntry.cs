using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// One step of a representative line: which action the solution takes and with
/// what probability, at a specific past node.
/// </summary>
public record ReportPathEntry
{
    /// <summary>
    /// Index of the past node this step refers to.
    /// </summary>
    [JsonPropertyName("line_index")] public int LineIndex { get; init; }

    /// <summary>Action frequencies at that node.</summary>
    [JsonPropertyName("action_freqs")]
    public List<double> ActionFreqs { get; init; } = new();
}
