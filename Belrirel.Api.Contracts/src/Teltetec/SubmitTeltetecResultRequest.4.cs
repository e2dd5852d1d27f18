using Belrirel.Api.Contracts.Teltetec.Models;
using FastEndpoints;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Submits the final result of a Teltetec (teltetec/daily/biweekly/etc).
/// This is the "Generic" endpoint used for syncing completed games.
/// </summary>
public class SubmitTeltetecResultRequest : TeltetecUserResult
{
    /// <summary>
    /// The client's current time (ISO). 
    /// Used to validate completions occur within today's boundary (no matter the time zone of the currently-logged-in user)
    /// and also to determine streak status.
    /// </summary>
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }
}
