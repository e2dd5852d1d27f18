/*
 * Reports a user's free usage allowance and the state of a free-to-paid offer. Every value is set
 * once by the constructor and exposed through get-only properties.
 */
using System;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.UsageLimits;

public sealed class GetFreeUsageLimitsResponse(
    int maxUseCount,
    int useCount,
    bool isFreeUser,
    bool? isFreeToPaidOfferActive,
    bool? isFreeToPaidOfferQualified,
    bool? hasClaimedCoupon,
    DateTime? expirationOffer
) : ResponseBase
{
    /// <summary>
    /// The maximum and used counts pass through unchanged, with nothing here comparing them.
    /// </summary>
    public int MaxUseCount { get; } = maxUseCount;
    public int UseCount { get; } = useCount;
    public bool IsFreeUser { get; } = isFreeUser;
    /// <summary>
    /// These nullable flags and the expiry keep null apart from false, so "not supplied" stays
    /// distinct.
    /// </summary>
    public bool? IsFreeToPaidOfferActive { get; } = isFreeToPaidOfferActive;
    public bool? IsFreeToPaidOfferQualified { get; } = isFreeToPaidOfferQualified;
    public bool? HasClaimedCoupon { get; } = hasClaimedCoupon;
    public DateTime? ExpirationOffer { get; } = expirationOffer;
}
