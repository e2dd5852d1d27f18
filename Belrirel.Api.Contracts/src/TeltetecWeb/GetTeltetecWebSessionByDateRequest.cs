/*
 * Date carries no binding attribute, while Direction, AnonymousSessionId and Locale are marked as
 * optional query-string parameters for FastEndpoints.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class GetTeltetecWebSessionByDateRequest
{
    public DateOnly Date { get; set; }

    [QueryParam]
    public string? Direction { get; set; }

    [QueryParam]
    public Guid? AnonymousSessionId { get; set; }

    [QueryParam]
    public string? Locale { get; set; }
}
