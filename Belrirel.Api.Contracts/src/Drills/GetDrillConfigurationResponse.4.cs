/*
 * Wraps a single drill configuration, which has no initializer and starts null.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;

namespace Belrirel.Api.Contracts.Drills;

public class GetDrillConfigurationResponse
{
    public DrillConfigurationDto DrillConfiguration { get; set; }
}
