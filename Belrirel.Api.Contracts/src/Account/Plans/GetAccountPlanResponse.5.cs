/*
 * Describes a user's plan as four tier flags, a plan code that defaults to "free", and an
 * access-code list that starts empty.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Account.Plans;

public class GetAccountPlanResponse
{
    public bool IsPro { get; set; }
    public bool IsPlus { get; set; }
    public bool IsFreeTrialPro { get; set; }
    public bool IsFreeTrialPlus { get; set; }
    public string PlanCode { get; set; } = "free";
    public List<string> AccessCodes { get; set; } = [];
}
