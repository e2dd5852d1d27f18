using FastEndpoints;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request contract for listing drill configurations.
/// Applies to the authenticated user and the requested pagination.
/// </summary>
public class ListDrillConfigurationsRequest
{
    /// <summary>
    /// Requested page.
    /// </summary>
    [QueryParam]
    public int Page { get; set; }

    /// <summary>
    /// Items per page. Defaults to 50 when omitted.
    /// </summary>
    [QueryParam]
    public int PageSize { get; set; } = 50;

    /// <summary>
    /// Optional SimLibrary filter.
    /// </summary>
    [QueryParam]
    public Guid? SimLibraryId { get; set; }

    /// <summary>
    /// Optional PokerSim filter. A config matches if this PokerSimId is contained in its PokerSimIds list.
    /// </summary>
    [QueryParam]
    public Guid? PokerSimId { get; set; }
}
