using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing all boards for a selected turn card.
/// </summary>
public sealed class FlopReportBoardsResponse(bool found) : ResponseBase
{
    /// <summary>
    /// Get-only; set solely through the constructor parameter of the same name.
    /// </summary>
    public bool Found { get; } = found;
}
