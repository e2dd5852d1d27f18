/*
 * Returns a subscription's id, status and cancel-at-period-end flag.
 */
namespace Belrirel.Api.Contracts.StripePayments;

public class TrialToSaleResponse
{
    public string SubscriptionId { get; set; }
    public string Status { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
}
