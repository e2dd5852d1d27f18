/*
 * Id of the newly created configuration, plus a success flag.
 */
namespace Belrirel.Api.Contracts.Drills;

using System;

public class CreateDrillConfigurationResponse
{
    public Guid ConfigurationId { get; set; }

    public bool Success { get; set; }
}
