/*
 * Submits the chosen node id for a Teltetec web hand, with an optional anonymous session id and
 * locale.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebAnswerRequest
{
    public Guid? AnonymousSessionId { get; set; }
    
    public String Locale { get; set; }
    
    public String ChosenNodeId { get; set; } = "";
}
