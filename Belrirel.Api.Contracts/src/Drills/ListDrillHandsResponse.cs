using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Paginated drill hand history response.
/// </summary>
public class ListDrillHandsResponse
{
    /// <summary>
    /// Current page returned by the server.
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    /// Total number of pages for the applied filters.
    /// </summary>
    public int PageCount { get; set; }

    /// <summary>
    /// Total hands matching the filters.
    /// </summary>
    public int TotalResultCount { get; set; }

    /// <summary>
    /// Hands in the requested page.
    /// </summary>
    public List<DrillHandHistory> Items { get; set; } = [];
}
