using System.ComponentModel.DataAnnotations;
using FastEndpoints;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Query parameters for the calendar listing. Every filter is nullable, so an omitted value arrives
/// as null rather than a default date or zero. Before is inclusive, and CompletionsSince asks for
/// full details on items completed or updated after that time.
/// </summary>
public record GetCardlesRequest
{
    /// <summary>
    /// Optional. The user's local time. Used to determine which puzzles are "unlocked" or "available" for the start date.
    /// </summary>
    [QueryParam]
    public DateTimeOffset? LocalTime { get; set; }

    /// <summary>
    /// Optional start date filter. Returns cardles FROM this date forward.
    /// Usually Today.
    /// </summary>
    [QueryParam]
    public DateOnly? After { get; set; }

    /// <summary>
    /// Optional end date filter. Returns cardles up to (and including) this date.
    /// Usually Today + 30 days.
    /// </summary>
    [QueryParam]
    public DateOnly? Before { get; set; }

    /// <summary>
    /// Maximum number of items to return. Useful for "preview 30" vs "show all" functionality.
    /// </summary>
    [QueryParam]
    public int? Limit { get; set; }

    /// <summary>
    /// OPTIONAL DELTA SYNC: 
    /// If provided, the API will fetch ALL details for cardles completed OR updated after this time.
    /// This ensures accurate updates if a user refreshes a calendar widget after earning rewards.
    /// </summary>
    [QueryParam]
    public DateTimeOffset? CompletionsSince { get; set; }
}
