/*
 * Result of one Teltetec web answer: chosen and correct node ids with labels, a score, a rating
 * and feedback texts. Rating and FullDeal default to null.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebAnswerResult
{
    public String ChosenNodeId { get; set; } = "";
    
    public String ChosenActionLabel { get; set; } = "";
    
    public String CorrectNodeId { get; set; } = "";
    
    public String CorrectActionLabel { get; set; } = "";
    
    public Double Score { get; set; }
    
    public String Rating { get; set; }
    
    public  String QuickHit { get; set; } = "";
    
    public String FullDeal { get; set; } 
}
