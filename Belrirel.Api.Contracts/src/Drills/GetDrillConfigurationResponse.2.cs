using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Unlike the create and update responses, Configuration here is required and non-nullable.
/// </summary>
public sealed class GetDrillConfigurationResponse : ResponseBase
{
    /// <summary>
    /// The drill configuration with its associated relationships.
    /// </summary>
    [Required]
    public DrillConfigurationDto Configuration { get; init; } = null!;
}
