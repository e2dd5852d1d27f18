/*
 * Submits one answer: the item, hand and decision node identifiers, the chosen action string and
 * its score.
 */
namespace Belrirel.Api.Contracts.Teltetec;

public record SubmitTeltetecAnswerRequest
{
    public Guid TeltetecId { get; set; }
    public Guid TeltetecHandId { get; set; }
    public string DecisionNodeId { get; set; } = "";
    public string ChosenAction { get; set; } = "";
    public double Score { get; set; }
}
