/*
 * Declares a source-generated System.Text.Json context for the flop-solve request, response and
 * error types, using web defaults (camelCase, case-insensitive reading) and skipping null
 * properties on write. It also defines the error payload, whose members are all nullable so any
 * that are missing from the JSON stay null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Features.SimResolver.Services;

[JsonSourceGenerationOptions(JsonSerializerDefaults.Web, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(SubmitFlopSolveRequest))]
[JsonSerializable(typeof(FlopSolveConfig))]
[JsonSerializable(typeof(UpdateFlopSolveRequest))]
[JsonSerializable(typeof(FlopSolveView))]
[JsonSerializable(typeof(FlopSolveListResponse))]
[JsonSerializable(typeof(FlopSolveProblem))]
[JsonSerializable(typeof(SolverNodeResponse))]
[JsonSerializable(typeof(SolverNodeData))]
[JsonSerializable(typeof(FlopSolveRecalcRequest))]
[JsonSerializable(typeof(FlopSolveRecalcJob))]
internal partial class FlopSolveJsonContext : JsonSerializerContext
{
}

/// <summary>
/// Ошибка облачного флоп-солвера: причина, подробности и состояние задачи.
/// </summary>
internal sealed class FlopSolveProblem
{
    public string? Reason { get; init; }

    public string? Detail { get; init; }

    /// <summary>
    /// Nullable, so an error without this count reads as null rather than zero.
    /// </summary>
    public int? Active { get; init; }

    public int? Limit { get; init; }

    public string? PrerequisiteNodeId { get; init; }

    public string? SolveStatus { get; init; }
}
