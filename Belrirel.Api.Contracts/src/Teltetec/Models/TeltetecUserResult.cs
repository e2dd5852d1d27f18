/*
 * One subscription's score for one item, implementing ITrackable with created and updated
 * timestamps.
 */
using Belrirel.Core;

namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecUserResult : ITrackable
{
	public Guid Id { get; set; }
	public DateTime CreatedOn { get; set; }
	public DateTime UpdatedOn { get; set; }
	public Guid SubscriptionId { get; set; }
	public Guid TeltetecId { get; set; }
	public double Score { get; set; }
}
