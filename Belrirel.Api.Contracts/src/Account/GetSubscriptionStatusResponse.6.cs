/*
 * Reports one flag: whether the account currently has an active subscription.
 */
namespace Belrirel.Api.Contracts.Account;
public class GetSubscriptionStatusResponse
{
    public bool HasActiveSubscription { get; set; }
}
