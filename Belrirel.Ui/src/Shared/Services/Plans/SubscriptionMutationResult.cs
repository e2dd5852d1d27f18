using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// What came back from a subscription mutation, reduced to what the screen says.
/// </summary>
public abstract record SubscriptionMutationResult
{
	/// <summary>
	/// A private constructor lets only the nested records derive, so these five cases are the whole
	/// set and a switch over them is complete. Undecided defaults MayHaveReachedApi to true, the
	/// cautious reading when a caller does not state it.
	/// </summary>
	private SubscriptionMutationResult()
	{
	}

	/// <summary>
	/// The server accepted the change; its answer names the operation this request said it was.
	/// </summary>
	public sealed record Accepted(SubscriptionMutationResponse Response) : SubscriptionMutationResult;

	/// <summary>
	/// The server reported a reason the change could not be carried through. The code
	/// is the server's; <see cref="Message"/> is the server's display message.
	/// </summary>
	public sealed record Refused(string Code, string Message) : SubscriptionMutationResult;

	/// <summary>
	/// No finished answer came back. <see cref="MayHaveReachedApi"/> tells whether the change
	/// may already have reached the server.
	/// </summary>
	public sealed record Undecided(ApiError? Error, bool MayHaveReachedApi = true) : SubscriptionMutationResult;

	/// <summary>
	/// The signed-in account has no subscription to act on.
	/// </summary>
	public sealed record NoSubscription : SubscriptionMutationResult;

	/// <summary>
	/// The request was rejected as sent. Retrying it as it stands cannot succeed.
	/// </summary>
	public sealed record Invalid(ApiError Error) : SubscriptionMutationResult;
}
