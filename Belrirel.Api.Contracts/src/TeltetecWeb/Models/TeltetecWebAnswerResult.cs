namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebAnswerResult
{
    public string ChosenNodeId { get; set; } = "";
    public string ChosenActionLabel { get; set; } = "";
    public string CorrectNodeId { get; set; } = "";
    public string CorrectActionLabel { get; set; } = "";
    /// <summary>
    /// Score is a double here, whereas TeltetecWebResultSummaryHand stores an integer score.
    /// </summary>
    public double Score { get; set; }
    public string? Rating { get; set; }
    public string QuickHit { get; set; } = "";
    public string? FullDeal { get; set; }
}
