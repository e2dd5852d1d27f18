using Belrirel.Core.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for getting a drill configuration
/// </summary>
public class GetDrillConfigurationResponse
{
    /// <summary>
    /// Web defaults still write nulls, so an unset value goes out as configuration: null.
    /// </summary>
    public DrillConfiguration? Configuration { get; set; }
}
