namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Structured progress of the local Drill hand-history sync.
/// TotalOnServer may be null when the total isn't known.
/// </summary>
public sealed record DrillHandSyncProgress(int HandsHeld, int? TotalOnServer)
{
    /// Reads as a count-up while fetching; once the estimate is reached, or
    /// when it isn't known, it's simply a running count.
    public string Description => this switch
    {
        { TotalOnServer: int total } when total > HandsHeld
            => $"Syncing hand history — {HandsHeld:N0} of {total:N0}",
        _ => $"Syncing hand history — {HandsHeld:N0} hands",
    };
}
