/*
 * Response carrying free-tier usage limits, whose Limits value may be null.
 */
namespace Belrirel.Api.Contracts.UsageLimits;

public sealed record GetFreeUsageLimitsResponse(
	BelrirelFreeUsageLimitsV1? Limits
);
