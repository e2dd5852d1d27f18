using System.ComponentModel.DataAnnotations;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecUserSubmittedAnswer
{
    public Guid Id { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid TeltetecId { get; set; }
    /// <summary>
    /// Full node id. Must be a decision node.
    /// </summary>
    public string DecisionNodeId { get; set; } = "";
    /// <summary>
    /// Stored action text is capped at 200 characters.
    /// </summary>
    [MaxLength(200)]
    public string ChosenAction { get; set; } = "";
    public Guid TeltetecHandId { get; set; }
    public double Score { get; set; }
}
