using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Response payload from GET /sims-management/libraries — every game format that has at least one
/// active solved sim, with a per-format aggregate sample count.
/// </summary>
public class SimLibrariesResponse
{
    /// <summary>
    /// Game formats yielding per-position sim data. Catch-all plus every format with at least one
    /// active, solved sim.
    /// </summary>
    [JsonPropertyName("simLibraries")]
    public List<SimLibrarySummary> SimLibraries { get; set; } = [];
}
