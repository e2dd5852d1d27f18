using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

// 200 response - returned when the configuration is found
public sealed record GetDrillConfigurationResponse
{
  // The drill configuration
  public required DrillConfigurationDto DrillConfiguration { get; init; }
}
