using System.ComponentModel.DataAnnotations;
using FastEndpoints;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>Get a teltetec by ID</summary>
public record GetTeltetecByIdRequest
{
    /// <summary>
    /// Optional. The client's current time (ISO format). Used to determine "today" for the daily puzzle.
    /// </summary>
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }

    /// <summary>
    /// If true, includes the user's progress for this specific teltetec.
    /// </summary>
    [QueryParam]
    public bool IncludeProgress { get; set; } = false;

    /// <summary>
    /// Optional. Locale code for translation, e.g., "es-ES".
    /// </summary>
    [QueryParam]
    public string? Locale { get; set; }
}
