/*
 * Response describing an account's plan: owner user id, plan name, workspace name and club code.
 */
namespace Belrirel.Api.Contracts.Account.Plans;

public class GetAccountPlanResponse
{
    public string OwnerUserId { get; set; } = null!;
    public string PlanName { get; set; } = null!;
    public string WorkspaceName { get; set; } = null!;
    public string ClubCode { get; set; } = null!;
}
