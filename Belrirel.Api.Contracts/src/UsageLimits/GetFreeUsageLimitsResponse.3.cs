/*
 * Carries a single required integer limit for free usage.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.UsageLimits;

public class GetFreeUsageLimitsResponse
{
    public required int AdvisorsPerfectTradeLimit { get; set; }
}
