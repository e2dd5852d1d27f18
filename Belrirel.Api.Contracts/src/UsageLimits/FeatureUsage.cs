/*
 * Reports one feature's used count, limit, remaining allowance and reset time.
 */
using System;

namespace Belrirel.Api.Contracts.UsageLimits;

public record FeatureUsage(FreeLimitedFeature Feature, int Used, int Limit, int Remaining, DateTime ResetTimeUtc);
