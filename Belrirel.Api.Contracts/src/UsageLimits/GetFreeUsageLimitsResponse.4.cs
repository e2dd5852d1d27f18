/*
 * Pairs an unlimited flag with a list of per-feature usage entries.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.UsageLimits;

public record GetFreeUsageLimitsResponse(bool IsUnlimited, List<FeatureUsage> Features);
