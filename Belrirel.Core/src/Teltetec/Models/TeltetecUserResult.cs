/*
 * Stores a subscription's score for one Teltetec, with creation and update timestamps, and
 * implements ITrackable.
 */
namespace Belrirel.Core.Teltetec.Models;

public class TeltetecUserResult : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid TeltetecId { get; set; }
    public double Score { get; set; }
}
