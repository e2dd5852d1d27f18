using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing a single-board flop report payload.
/// </summary>
/// <param name="found">Indicates whether the requested long-query row was found.</param>
/// <param name="report">The available single-board report when found.</param>
public sealed class FlopReportEagerResponse(bool found, FlopReportEager? report) : ResponseBase
{
    /// <summary>
    /// Indicates whether the optional <see cref="Report"/> property is not null
    /// and therefore safe to access.
    /// </summary>
    public bool Found { get; } = found;

    /// <summary>
    /// Gets the optional single-board flop report.
    /// Access this property only when <see cref="Found"/> is <see langword="true"/>.
    /// </summary>
    public FlopReportEager? Report { get; } = report;
}
