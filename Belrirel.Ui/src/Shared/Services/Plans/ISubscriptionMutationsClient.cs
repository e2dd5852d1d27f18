using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Runs subscription plan mutations against the API. Every call carries a fresh operation id.
/// Responses echo the caller operation id and account snapshot, matching the signed-in account on
/// current fields and refreshing Stripe source fields, exact consequences and plan gates. Never
/// throws.
/// </summary>
public interface ISubscriptionMutationsClient
{
	/// <summary>
	/// Pass a new Guid on every call, as the note above requires. Only ChangePlanAsync takes a tier
	/// and the charge-now confirmation.
	/// </summary>
	Task<SubscriptionMutationResult> ChangePlanAsync(
		string targetTierId,
		Guid operationId,
		string expectedUserId,
		bool confirmedChargeNow,
		CancellationToken cancellationToken);

	Task<SubscriptionMutationResult> CancelAsync(
		Guid operationId,
		string expectedUserId,
		CancellationToken cancellationToken);

	Task<SubscriptionMutationResult> ResumeAsync(
		Guid operationId,
		string expectedUserId,
		CancellationToken cancellationToken);
}
