/*
 * Returns the id of a newly created drill configuration.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public class CreateDrillConfigurationResponse
{
    public Guid DrillConfigurationId { get; set; }
}
