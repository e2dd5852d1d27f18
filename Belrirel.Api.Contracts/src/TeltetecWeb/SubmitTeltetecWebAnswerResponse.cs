using Belrirel.Api.Contracts.TeltetecWeb.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebAnswerResponse
{
    public Guid? AnonymousSessionId { get; set; }
    public string? SummaryId { get; set; }
    public TeltetecWebAnswerResult Result { get; set; } = new();
    public PokerTableState Table { get; set; } = new();
    /// <summary>
    /// Separate flags: a hand can be complete without the whole teltetec being complete.
    /// </summary>
    public bool IsHandComplete { get; set; }
    public bool IsTeltetecComplete { get; set; }
}
