using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Response containing a list of Teltetec summaries (for the calendar view),
/// optional detailed completion data (if requested), and user streak info.
/// </summary>
/// <param name="Items">
/// The list of cardles. 
/// NOTE: 'ScenarioStates' and 'ConceptNames' may be NULL for items older than 30 days 
/// to save bandwidth, UNLESS included in the 'CompletionsSince' delta sync.
/// </param>
/// <param name="SyncTimestamp">The timestamp of this sync.</param>
/// <param name="StreakInfo">The user's current streak data.</param>
public record GetCardlesResponse(
    List<TeltetecUserCompletionInfo> Items,
    DateTimeOffset SyncTimestamp,
    TeltetecStreakInfo StreakInfo = null!
);
