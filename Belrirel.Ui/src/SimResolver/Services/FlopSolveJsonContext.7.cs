using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Ui.Features.SimResolver.Models;
using Belrirel.Ui.Features.SimResolver.ViewModels;
using Belrirel.Ui.Infrastructure.Auth;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.SimResolver.Services;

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
internal partial class FlopSolveJsonContext : JsonSerializerContext;
