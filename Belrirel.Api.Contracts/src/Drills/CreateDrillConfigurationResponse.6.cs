/*
 * Returns the stored configuration's id together with its creation and update timestamps.
 */
namespace Belrirel.Api.Contracts.Drills;

public record CreateDrillConfigurationResponse(Guid Id, DateTime CreatedOn, DateTime UpdatedOn);
