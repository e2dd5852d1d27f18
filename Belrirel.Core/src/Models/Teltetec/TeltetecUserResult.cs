/*
 * Stores one score for a subscription and quiz, with creation and update timestamps.
 */
namespace Belrirel.Core.Models.Teltetec;

public class TeltetecUserResult : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid TeltetecId { get; set; }
    public double Score { get; set; }
}
