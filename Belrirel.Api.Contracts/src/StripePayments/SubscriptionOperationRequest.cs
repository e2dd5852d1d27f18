using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to operate on an account's subscription state.
/// </summary>
/// <param name="Operation">Subscription operation to execute.</param>
/// <param name="IsFromCancelFlow">Indicates whether the request originated from a cancellation flow.</param>
/// <param name="IsFromWinbackFlow">Indicates whether the request originated from a winback flow.</param>
public record SubscriptionOperationRequest(
    SubscriptionOperation Operation,
    bool? IsFromCancelFlow,
    bool? IsFromWinbackFlow
) : RequestBase;
