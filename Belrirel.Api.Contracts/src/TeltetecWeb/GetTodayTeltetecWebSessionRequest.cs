/*
 * All four values bind from the query string; IncludeChatHistory is false when omitted, and the
 * others are null.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class GetTodayTeltetecWebSessionRequest
{
    [QueryParam]
    public Guid? AnonymousSessionId { get; set; }

    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }

    [QueryParam]
    public string? Locale { get; set; }

    [QueryParam]
    public bool IncludeChatHistory { get; set; }
}
