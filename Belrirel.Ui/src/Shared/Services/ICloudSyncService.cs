using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Ui.Features.Drills.Services;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Implements INotifyPropertyChanged so IsSyncing, HandHistoryProgress and HandHistoryCoverage can
/// be bound. Current is a Task, so awaiting it observes the pass finishing or faulting. Cancel and
/// StopAsync both cancel, but only StopAsync waits for the pass to end.
/// </summary>
public interface ICloudSyncService : INotifyPropertyChanged
{
	/// <summary>
	/// True while a full sync pass is running, for any trigger. Drives the navigation sync
	/// indicator so a passive most-recent refresh animates the same as a user-initiated sync.
	/// </summary>
	bool IsSyncing { get; }

	/// <summary>
	/// Progress of the drill-history download stream, idle unless a large backfill is in
	/// flight. The Custom Drills page binds to it for the progress bar.
	/// </summary>
	DrillHandSyncProgress HandHistoryProgress { get; }

	/// <summary>
	/// The persisted drill-history coverage notice, or null once a full backfill completed.
	/// Recomputed at the end of every sync pass as a pure function of the persisted flag and
	/// the gap-edge shape: a truncation edge whose gap still filters to zero local rows means
	/// the user cannot sync further back, so the notice drops.
	/// </summary>
	SyncCoverageNotice? HandHistoryCoverage { get; }

	/// <summary>
	/// Re-reads the persisted coverage flag and reruns the notice recompute without a network
	/// probe. Called when a coverage-mutating best-effort fetch completes, for example the
	/// paged config pull trimming the oldest configs, so the popover that opens right after
	/// shows the notice condition that already holds rather than the previous pass state.
	/// </summary>
	Task RefreshHistoryCoverageAsync(CancellationToken ct = default);

	/// <summary>
	/// The running or last sync pass.
	/// </summary>
	Task Current { get; }

	/// <summary>
	/// Starts or joins a sync pass and waits for it. An explicit authenticated call escalates
	/// a passive pass already in flight into a user sync.
	/// </summary>
	Task SyncAsync(CancellationToken ct = default);

	/// <summary>
	/// Cancels the running pass if there is one.
	/// </summary>
	void Cancel();

	/// <summary>
	/// Cancels the running pass and waits for it to finish.
	/// </summary>
	Task StopAsync();
}
