using Belrirel.Api.Contracts.TeltetecWeb.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebSessionResponse
{
    /// <summary>
    /// SummaryId may be null, but Teltetec always starts as a new TeltetecWebState.
    /// </summary>
    public string? SummaryId { get; set; }
    public TeltetecWebState Teltetec { get; set; } = new();
}
