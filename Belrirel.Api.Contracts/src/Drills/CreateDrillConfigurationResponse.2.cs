using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for creating a drill configuration.
/// </summary>
public sealed class CreateDrillConfigurationResponse
{
    /// <summary>
    /// The created drill configuration.
    /// </summary>
    public DrillConfigurationDto? Configuration { get; init; }
}
