using System;

using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request model for submitting drill hand decisions
/// </summary>
public class SubmitDrillHandsRequest
{
    [Required]
    public Guid ConfigurationId { get; set; }
    
    /// <summary>
    /// MinLength(1) rejects an empty string; a null value is left to Required.
    /// </summary>
    [Required]
    [MinLength(1)]
    public string Decisions { get; set; } = null!; // Base64 encoded AES encrypted JSON
}
