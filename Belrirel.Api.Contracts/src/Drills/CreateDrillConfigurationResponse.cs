using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

// 201 response - returned when the configuration is created successfully
public sealed record CreateDrillConfigurationResponse
{
  // The deterministic ID of the created/updated drill configuration
  public required Guid DrillConfigId { get; init; }
}
