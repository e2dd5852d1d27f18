/*
 * Request and response contracts for a paged, filtered listing of drill hands. Through the
 * FastEndpoints QueryParam attribute, ListDrillHandsRequest takes every property from the query
 * string, and any nullable filter the caller leaves out stays null. ListDrillHandsResponse returns
 * one page of DrillHandHistory items with its page number, page count and total result count.
 */
using FastEndpoints;
using Belrirel.Api.Contracts.Drills.Models;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

public class ListDrillHandsRequest
{
    [QueryParam]
    public int Page { get; set; }

    /// <summary>
    /// Defaults to 20 when the query string gives no page size, while Page defaults to 0.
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
    public DateTime? PlayedAfter { get; set; }

    [QueryParam]
    public DateTime? PlayedBefore { get; set; }

    [QueryParam]
    public string? SortBy { get; set; }

    /// <summary>
    /// Sorting is descending unless the caller passes false.
    /// </summary>
    [QueryParam]
    public bool SortDescending { get; set; } = true;
}

public class ListDrillHandsResponse
{
    public List<DrillHandHistory> Items { get; set; } = new();
    public int Page { get; set; }
    public int PageCount { get; set; }
    public int TotalResultCount { get; set; }
}
