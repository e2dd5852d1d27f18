/*
 * One chat message for the web client. Only Id and Kind default to empty strings; Text, Rating,
 * QuickHit and FullDeal stay null unless set.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebChatMessage
{
    public String Id { get; set; } = "";
    
    public String Kind { get; set; } = "";
    
    public String Text { get; set; }
    
    public String Rating { get; set; }
    
    public String QuickHit { get; set; }
    
    public String FullDeal { get; set; }
    
    public Boolean IsExpanded { get; set; }
}
