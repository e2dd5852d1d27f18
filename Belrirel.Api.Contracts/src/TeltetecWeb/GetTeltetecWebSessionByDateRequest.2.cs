/*
 * Requests a Teltetec web session for a date. Direction, AnonymousSessionId and Locale carry the
 * FastEndpoints QueryParam attribute; Date does not, and Direction and Locale may be null.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class GetTeltetecWebSessionByDateRequest
{
    public DateOnly Date { get; set; }

    [QueryParam]
    public String Direction { get; set; }
    
    [QueryParam]
    public Guid? AnonymousSessionId { get; set; }
    
    [QueryParam]
    public String Locale { get; set; }
}
