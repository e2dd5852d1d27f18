/*
 * Query parameters for fetching today's Teltetec web session: an optional anonymous session id,
 * the client's local time, a locale and a flag for including chat history, which defaults to
 * false.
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
    public String Locale { get; set; }
    
    [QueryParam]
    public Boolean IncludeChatHistory { get; set; }
}
