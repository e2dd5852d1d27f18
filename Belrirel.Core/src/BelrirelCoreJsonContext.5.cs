using System.Text.Json.Serialization;
using Belrirel.Core.Drills;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(
    UseStringEnumConverter = true,
    PropertyNameCaseInsensitive = true)]
[JsonSerializable(typeof(DrillGameConfiguration))]
[JsonSerializable(typeof(DrillReplaySnapshot))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext;
