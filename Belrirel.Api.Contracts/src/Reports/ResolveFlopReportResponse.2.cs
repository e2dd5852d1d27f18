namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Result of a cold-start attempt: either the drill is already cached (text), or the persistent
/// drill-resolver tier has matched an existing library (resolved with drill id + content hash).
/// </summary>
public class ResolveFlopReportResponse
{
    /// <summary>
    /// Empty string rather than null when unset; the same holds for ContentHash.
    /// </summary>
    public string Status { get; set; } = "";
    public System.Guid DrillId { get; set; }
    public string ContentHash { get; set; } = "";
}
