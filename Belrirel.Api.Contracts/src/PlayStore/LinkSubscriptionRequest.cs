using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.PlayStore;

/// <summary>
/// Request to link a native Android Google Play AccessTier to the current Stripe subscription.
/// </summary>
/// <param name="AccessTierId">The AccessTier to operate on.</param>
public record LinkSubscriptionRequest(string AccessTierId) : RequestBase;
