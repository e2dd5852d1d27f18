namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Lightweight response acknowledging an upsert operation.
/// </summary>
public record UpdateDrillConfigurationResponse(
    DateTime CreatedOn,
    DateTime UpdatedOn);
