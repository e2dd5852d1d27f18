/*
 * Enum of the two features with free-tier usage limits, numbered from zero.
 */
namespace Belrirel.Api.Contracts.UsageLimits;

public enum FreeLimitedFeature
{
    SimBrowserPostflopSims,
    LeaderboardDrills,
}
