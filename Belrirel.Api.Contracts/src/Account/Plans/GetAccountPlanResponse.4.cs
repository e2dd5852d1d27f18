/*
 * Plan, billing interval, plan type, store state and cancellation status of an account's
 * subscription; every string field may be null, including when the JSON omits it.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account.Plans;

public class GetAccountPlanResponse
{
    public string? Plan { get; set; } = null!;
    public string? Interval { get; set; } = null!;
    public string? ActiveType { get; set; }
    public string? PlanType { get; set; } = null!;
    public string? RevenueCatState { get; set; } = null!;
    public bool IsActive { get; set; } = false!;
    public bool CancelAtPeriodEnd { get; set; }
    public string? SubscriptionStatus { get; set; }
}
