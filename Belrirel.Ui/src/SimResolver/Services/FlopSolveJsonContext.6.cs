using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts;

namespace Belrirel.Ui.Features.SimResolver.Services
{
    // Source-generated serializer context — avoids RequiresDynamicCode warnings on trim/AOT.
    // Every Sim Resolver service module that performs JSON I/O (request, response, error)
    // must register its record types here so source-generated paths cover the full DTO surface.
    [JsonSourceGenerationOptions(
        JsonSerializerDefaults.Web,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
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
}
