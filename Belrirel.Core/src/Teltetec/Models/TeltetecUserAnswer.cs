/*
 * Records one answer: the quiz, hand and decision node it belongs to, the action chosen, and its
 * score.
 */
namespace Belrirel.Core.Teltetec.Models;

public class TeltetecUserAnswer
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public Guid TeltetecHandId { get; set; }
    public string DecisionNodeId { get; set; } = "";
    public string ChosenAction { get; set; } = "";
    public double Score { get; set; }
}
