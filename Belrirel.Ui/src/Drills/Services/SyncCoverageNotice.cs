namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// A short note explaining that this device holds only recent drills — because it
/// caught up within the most recent window only, or because the backlog is still
/// downloading. Null when local history is complete or not being mirrored.
/// </summary>
public sealed record SyncCoverageNotice(string Label, string Message)
{
    public static SyncCoverageNotice? For(DrillHistoryCoverage coverage, bool isSyncing)
    {
        // This check runs first, so a complete or unmirrored history gets no notice even if
        // HasCaughtUp is set.
        if (coverage.IsComplete || !coverage.IsMirroring)
            return null;

        if (coverage.HasCaughtUp)
            return new SyncCoverageNotice(
                "Recent drills only",
                "This device has only your most recent drills.");

        // isSyncing is only consulted here; a caught-up device shows "Recent drills only" even
        // mid-sync.
        return isSyncing
            ? new SyncCoverageNotice(
                "Still syncing",
                "Your drill history is still downloading to this device.")
            : new SyncCoverageNotice(
                "Partial history",
                "This device hasn't finished downloading your drill history. It'll continue the next time the app syncs.");
    }
}
