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
    /// <summary>
    /// Matched to the camel-case JSON name "reason"; this and the other null members are left out
    /// when written.
    /// </summary>
    public string? Reason { get; init; }

    public string? Detail { get; init; }

    /// <summary>
    /// Nullable so a reply without counts stays null instead of reading as zero.
    /// </summary>
    public int? Active { get; init; }

    public int? Limit { get; init; }

    public string? PrerequisiteNodeId { get; init; }

    public string? SolveStatus { get; init; }
}

/// <summary>
/// Прогресс решения: фаза, exploitabilityPct, elapsedSeconds и признак live-стратегии.
/// </summary>
internal sealed class FlopSolveProgressView
{
    /// <summary>
    /// Starts empty, so a payload without "phase" gives an empty string, never null.
    /// </summary>
    public string Phase { get; init; } = string.Empty;

    public double? ExploitabilityPct { get; init; }

    public double? ElapsedSeconds { get; init; }

    /// <summary>
    /// Reads as false when the JSON omits it.
    /// </summary>
    public bool LiveStrategy { get; init; }
}

/// <summary>
/// Рейк: процент и необязательный потолок в больших блайндах.
/// </summary>
internal sealed record FlopSolveRake(double Pct, double? CapBb);
