using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Features.SimResolver.Services;

[JsonSourceGenerationOptions(JsonSerializerDefaults.Web,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(TurnRiverSolveSubmitRequest))]
[JsonSerializable(typeof(TurnRiverSolveView))]
internal partial class TurnRiverSolveJsonContext : JsonSerializerContext
{
}
