using System;

namespace Belrirel.Api.Contracts.Drills;

public class UpdateDrillConfigurationResponse
{
    public Guid ConfigurationId { get; set; }

    /// <summary>
    /// Defaults to false, so an unset response reports failure.
    /// </summary>
    public bool Success { get; set; }
}
