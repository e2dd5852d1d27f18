using Belrirel.Ui.Features.SimResolver.Services;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Belrirel.Ui.Features.SimResolver.Services
{
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.SubmitFlopSolveRequest))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveConfig))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.UpdateFlopSolveRequest))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveListResponse))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveProblem))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.SolverNodeResponse))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.SolverNodeData))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveRecalcRequest))]
    [JsonSerializable(typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveRecalcJob))]
    internal partial class FlopSolveJsonContext : JsonSerializerContext
    {
    }
}
