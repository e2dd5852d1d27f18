/*
 * Four optional query parameters: a local time, After and Before dates, and a Limit count. Each is
 * null when absent.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.Teltetec;

public record GetCardlesRequest
{
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }

    [QueryParam]
    public DateOnly? After { get; set; }

    [QueryParam]
    public DateOnly? Before { get; set; }

    [QueryParam]
    public int? Limit { get; set; }
}
