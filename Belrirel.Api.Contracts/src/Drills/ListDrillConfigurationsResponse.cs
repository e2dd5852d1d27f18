using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Paginated drill configuration list response.
/// </summary>
public class ListDrillConfigurationsResponse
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
    /// Total drill configuration rows matching the filters.
    /// </summary>
    public int TotalResultCount { get; set; }

    /// <summary>
    /// Configurations in the requested page.
    /// </summary>
    public List<DrillConfigurationDto> Items { get; set; } = [];
}
