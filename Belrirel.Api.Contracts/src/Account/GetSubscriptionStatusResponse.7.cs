/*
 * Response that only reports whether an active subscription exists.
 */
namespace Belrirel.Api.Contracts.Account;

public class GetSubscriptionStatusResponse
{
    public bool HasActiveSubscription { get; set; }
}
