using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Core.Drills;
using Poker.Enums;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core;

[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    UseStringEnumConverter = true
)]
[JsonSerializable(typeof(DrillGameConfiguration))]
[JsonSerializable(typeof(DrillReplaySnapshot))]
public partial class BelrirelCoreJsonContext : JsonSerializerContext;
