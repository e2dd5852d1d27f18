using System.Text.Json.Serialization;

using Belrirel.Core.Drills;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    UseStringEnumConverter = true)]
[JsonSerializable(typeof(DrillGameConfiguration))]
[JsonSerializable(typeof(DrillReplaySnapshot))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext;
