/*
 * Extends TeltetecUserResult with an optional LocalTime bound from the query string.
 */
using FastEndpoints;
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

public class SubmitTeltetecResultRequest : TeltetecUserResult
{
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }
}
