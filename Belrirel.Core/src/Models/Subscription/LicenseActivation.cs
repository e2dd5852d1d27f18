/*
 * Records one machine activation of a subscription's license, with an active flag and tracked
 * times.
 */
namespace Belrirel.Core.Models.Subscription;
public class LicenseActivation
{
    public Guid Id { get; set; }
    public Guid SubscriptionId { get; set; }

    public string MachineId { get; set; }

    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public bool IsActive { get; set; }
}
