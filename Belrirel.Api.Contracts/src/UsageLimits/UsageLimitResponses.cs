/*
 * Reports per-feature free usage, limit, remaining count and UTC reset time, plus an
 * active-subscription flag.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.UsageLimits;

public record GetFreeUsageLimitsResponse(
    bool HasActiveSubscription,
    List<FeatureUsage> Features
);

public record FeatureUsage(
    FreeLimitedFeature Feature,
    int Used,
    int Limit,
    int Remaining,
    DateTime ResetTimeUtc
);
