using Belrirel.Api.Contracts.Account.Plans;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// A capability's state alongside the plan it resolved with, so a gated surface can badge the next
/// plan up without a second account read after the decision.
/// </summary>
public readonly record struct CapabilityRead( CapabilityAccess Access, GetAccountPlanResponse AccountPlan );
