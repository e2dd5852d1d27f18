/*
 * Wraps a full Teltetec web state together with a summary id that defaults to null.
 */
using Belrirel.Api.Contracts.TeltetecWeb.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebSessionResponse
{
    public String SummaryId { get; set; }
    
    public TeltetecWebState Teltetec { get; set; } = new();
}
