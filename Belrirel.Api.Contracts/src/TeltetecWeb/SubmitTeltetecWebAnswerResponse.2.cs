/*
 * Returned after a Teltetec web answer: the answer result, the updated table, completion flags for
 * the hand and the whole Teltetec, and optional session and summary ids.
 */
using Belrirel.Api.Contracts.TeltetecWeb.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebAnswerResponse
{
    public Guid? AnonymousSessionId { get; set; }
    
    public String SummaryId { get; set; }
    
    public Boolean IsHandComplete { get; set; }
    public  Boolean IsTeltetecComplete { get; set; }
    
    public  TeltetecWebAnswerResult Result { get; set; } = new();
    
    public PokerTableState Table { get; set; } = new();
}
