/*
 * Query options for a lookup: an optional LocalTime, and IncludeProgress, which defaults to false.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.Teltetec;

public record GetTeltetecByIdRequest
{
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }

    [QueryParam]
    public bool IncludeProgress { get; set; }
}
