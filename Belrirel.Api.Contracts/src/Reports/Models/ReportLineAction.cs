using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// One available action at a decision point. Name and amount are rendered
/// client-side from the line's actions + parameters (they're deterministic);
/// ChildLineIndex is computed server-side (non-trivial bet tree walk).
/// </summary>
public record ReportLineAction
{
    /// <summary>
    /// The token is what the client renders name and amount from, so it must match the line's
    /// actions and parameters.
    /// </summary>
    [JsonPropertyName("token")] public string Token { get; init; } = "";

    /// <summary>
    /// Index into the report's lines of the node reached by taking this action.
    /// </summary>
    [JsonPropertyName("child_line_index")] public int ChildLineIndex { get; init; }
}
