using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Core.Drills;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    UseStringEnumConverter = true
)]

[JsonSerializable(typeof(DrillGameConfiguration))]
[JsonSerializable(typeof(DrillReplaySnapshot))]
[JsonSerializable(typeof(BelrirelSolverOptions))]

[JsonSerializable(typeof(PreflopSimInfo))]
[JsonSerializable(typeof(PostflopSimInfo))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext
{
}
