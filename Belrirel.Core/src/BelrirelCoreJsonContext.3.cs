using System.Text.Json;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using System.Text.Json.Serialization;
using Belrirel.Core.Contracts;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Spots;
using Belrirel.Results.Sims;
using Belrirel.Results.UPI;

namespace Belrirel.Core
{
    [JsonSourceGenerationOptions(
        PropertyNameCaseInsensitive = true,
        UseStringEnumConverter = true
    )]
    [JsonSerializable(typeof(DrillGameConfiguration))]
    [JsonSerializable(typeof(DrillReplaySnapshot))]
    public partial class BelrirelCoreJsonContext : JsonSerializerContext;
}
