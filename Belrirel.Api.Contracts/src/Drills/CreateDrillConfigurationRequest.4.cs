/*
 * Carries a name, description and favorite flag for a new drill configuration; none are marked
 * Required.
 */
using Belrirel.Api.Contracts.Drills.Models;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

public class CreateDrillConfigurationRequest
{
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsFavorite { get; set; }
}
