/*
 * Names the drill configuration to update by its id alone.
 */
using Belrirel.Api.Contracts.Drills.Models;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

public class UpdateDrillConfigurationRequest
{
    public Guid DrillConfigurationId { get; set; }
}
