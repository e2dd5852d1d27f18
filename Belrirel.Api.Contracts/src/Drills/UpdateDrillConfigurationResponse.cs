using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for updating a drill configuration.
/// </summary>
public sealed class UpdateDrillConfigurationResponse
{
    /// <summary>
    /// The updated drill configuration, or null if the update failed.
    /// </summary>
    public DrillConfigurationDto? Configuration { get; init; }
}
