/*
 * Returns the id of the updated drill configuration.
 */
namespace Belrirel.Api.Contracts.Drills;

public class UpdateDrillConfigurationResponse
{
    public Guid DrillConfigurationId { get; set; }
}
