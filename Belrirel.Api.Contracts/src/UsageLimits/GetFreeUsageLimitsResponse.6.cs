/*
 * Returns string-keyed boolean limits in a dictionary that starts empty.
 */
using Belrirel.Core.Users;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.UsageLimits;

public class GetFreeUsageLimitsResponse
{
    public Dictionary<string, bool> Limits { get; set; } = [];
}
