/*
 * Carries the query-string parameters for listing a user's drill hand history: paging, optional
 * filters and sort options, each bound by FastEndpoints through its QueryParam attribute.
 */
using FastEndpoints;
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request contract for listing drill hand history.
/// Applies to the authenticated user and the requested pagination.
/// </summary>
public class ListDrillHandsRequest
{
    [QueryParam]
    public int Page { get; set; }

    /// <summary>
    /// Defaults to 20 when the query omits it, unlike the drill configuration list, which defaults
    /// to 50.
    /// </summary>
    [QueryParam]
    public int PageSize { get; set; } = 20;

    [QueryParam]
    public Guid? SimLibraryId { get; set; }

    [QueryParam]
    public Guid? SessionId { get; set; }

    [QueryParam]
    public Guid? PokerSimId { get; set; }

    [QueryParam]
    public DrillType? DrillType { get; set; }

    [QueryParam]
    public AbsolutePosition? HeroPosition { get; set; }

    [QueryParam]
    public bool? IsIncorrect { get; set; }

    [QueryParam]
    public Street? Street { get; set; }

    [QueryParam]
    public DateTimeOffset? PlayedAfter { get; set; }

    [QueryParam]
    public DateTimeOffset? PlayedBefore { get; set; }

    /// <summary>
    /// SortBy is a free-form string with no accepted values defined in this contract, and
    /// SortDescending defaults to true.
    /// </summary>
    [QueryParam]
    public string? SortBy { get; set; }

    [QueryParam]
    public bool SortDescending { get; set; } = true;
}
