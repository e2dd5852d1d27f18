/*
 * Reports whether a subscription change succeeded; only the constructor sets the flag.
 */
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.StripePayments;

public sealed class SubscriptionMutationResponse(
    bool success
) : ResponseBase
{
    public bool Success { get; } = success;
}
