/*
 * Carries a user's subscription state; both string fields may be null, while Balances starts as a
 * new instance rather than null.
 */
using Belrirel.Core.Billing;

namespace Belrirel.Api.Contracts.Account;

public class GetSubscriptionStatusResponse
{
    public bool ProAccessMode { get; set; }
    public string? ActivePlanCode { get; set; }
    public string? PaymentProvider { get; set; }
    public bool IsProReady { get; set; }
    public SubscriptionConsumableBalances Balances { get; set; } = new();
}
