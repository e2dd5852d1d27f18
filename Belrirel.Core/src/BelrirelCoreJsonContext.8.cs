using System.Text.Json.Serialization;
using Belrirel.Core.Drills;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(PropertyNameCaseInsensitive = true, UseStringEnumConverter = true)]
[JsonSerializable(typeof(DrillReplaySnapshot))]
[JsonSerializable(typeof(DrillGameConfiguration))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext;
