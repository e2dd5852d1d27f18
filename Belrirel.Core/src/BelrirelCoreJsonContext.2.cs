using Belrirel.Core.Drills;
using System.Text.Json.Serialization;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(PropertyNameCaseInsensitive = true, UseStringEnumConverter = true)]
[JsonSerializable(typeof(DrillGameConfiguration))]
[JsonSerializable(typeof(DrillReplaySnapshot))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext
{
}
