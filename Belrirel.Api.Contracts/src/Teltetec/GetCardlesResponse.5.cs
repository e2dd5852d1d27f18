/*
 * Lists completion records. StreakInfo is null when the caller leaves it out.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

public record GetCardlesResponse(
    List<TeltetecUserCompletionInfo> Items,
    TeltetecStreakInfo? StreakInfo = null);
