using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Account.Plans;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Reads the signed-in account's plan, the most recently fetched copy or a fresh one when none
/// is held. Keeps the current snapshot on a failed fetch so a fail never drops a known plan. No
/// Result type: a failed read yields the current or an entitlement-empty snapshot.
/// </summary>
public interface IAccountPlanService
{
	/// <summary>
	/// Returns AccountPlanResult rather than a Result, so callers have no ApiError branch.
	/// </summary>
	Task<AccountPlanResult> GetAsync(CancellationToken cancellationToken);

	/// <summary>
	/// The predicate decides when the wait ends, and the token is the other way out.
	/// </summary>
	Task<GetAccountPlanResponse> WaitForAsync(
		Func<GetAccountPlanResponse, bool> settled,
		CancellationToken cancellationToken);
}
