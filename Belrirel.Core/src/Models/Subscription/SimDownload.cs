/*
 * Records one sim download by a subscription, naming the sim info and the street.
 */
using Poker.Enums;

namespace Belrirel.Core.Models.Subscription;

public class SimDownload
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid SimInfoId { get; set; }

    public Street Street { get; set; }
}
