using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Messages;
using Microsoft.Extensions.Logging;
using Avalonia.Threading;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Drives cloud syncing: re-entrancy protection, abandonment, and observable progress.
/// </summary>
/// <remarks>
/// Only one sync may be in flight at a time. A mutex alone is not enough, because a request can arrive mid-pass and would otherwise vanish
/// silently; that is why a second <see cref="SyncAsync"/> raises a re-run flag instead of dropping the request. The lifecycle is handled here too:
/// cancelling a pass, waiting for the one in-flight task to finish, and never overlapping two passes.
///
/// The sync fields are read and written from the call site's context, which may be the UI thread, while a pass runs on a pool thread, so every access goes through
/// <c>_gate</c>.
/// </remarks>
public sealed partial class CloudSyncService : ObservableObject, ICloudSyncService, IDisposable
{
    private readonly IDrillHistorySyncService _drillHistorySync;
    private readonly IDrillConfigurationSyncService _drillConfigurationSync;
    private readonly IMessenger _messenger;
    private readonly ILogger<CloudSyncService> _logger;

    /// <summary>
    /// The result of one pass, so the relays fire only when that kind of record really changed.
    /// </summary>
    /// <param name="DrillHandsChanged">Whether the pass changed hand histories.</param>
    /// <param name="DrillConfigurationsChanged">Whether the pass changed drill configurations.</param>
    private readonly record struct PassOutcome(bool DrillHandsChanged, bool DrillConfigurationsChanged)
    {
        /// <summary>A pass that changed nothing: the state of an attempt that failed outright.</summary>
        public static readonly PassOutcome Nothing = new(false, false);

        /// <summary>Whether anything at all was changed.</summary>
        public bool Any => DrillHandsChanged || DrillConfigurationsChanged;

        /// <summary>Combines two outcomes: any change any pass made.</summary>
        public static PassOutcome operator |(PassOutcome left, PassOutcome right) => new(
            left.DrillHandsChanged || right.DrillHandsChanged,
            left.DrillConfigurationsChanged || right.DrillConfigurationsChanged);
    }

    /// <summary>
    /// A progress sink that calls back synchronously, on whichever thread reports.
    /// </summary>
    /// <remarks>
    /// <see cref="Progress{T}"/> marshals every report through the captured context, so reports can arrive after the report that finished first and a spinner can outlive the pass that showed
    /// it. The pass reports from its own thread, so the write has to be too.
    /// </remarks>
    private sealed class ImmediateProgress<T> : IProgress<T>
    {
        private readonly Action<T> _report;

        public ImmediateProgress(Action<T> report) => _report = report;

        /// <summary>
        /// Runs the callback before returning, so the pull waits on each handler.
        /// SetHandHistoryProgress only posts when it is off the UI thread, which keeps that wait
        /// short.
        /// </summary>
        public void Report(T value) => _report(value);
    }

    /// <summary>
    /// Written only through ApplyOnUiThread, so bindings see changes on the UI thread. A change to
    /// IsSyncing also rebuilds the coverage notice.
    /// </summary>
    [ObservableProperty] private bool _isSyncing;
    [ObservableProperty] private DrillHandSyncProgress? _handHistoryProgress;
    [ObservableProperty] private SyncCoverageNotice? _handHistoryCoverage;

    /// <summary>
    /// Replaced for each new pass, and null before the first pass and after Dispose. Cancel,
    /// StopAsync and Dispose act on whichever pass it currently belongs to.
    /// </summary>
    private CancellationTokenSource? _cts;
    /// <summary>
    /// Guards _cts, _current, _isRunning, _generation and _rerunRequested together. None of them is
    /// read or written outside it.
    /// </summary>
    private readonly Lock _gate = new();

    /// <summary>
    /// The pass in flight, or the one that cancelled a pass whose body has not unwound yet: the task a caller that needs the service quiet actually waits on.
    /// </summary>
    /// <remarks>
    /// This handle, not the running flag, is what resolves draining: a cancelled pass may still be unwinding after the flag is cleared, and callers of <see cref="StopAsync"/>
    /// must not start work until it has. A trailing pass lives on the same task, so each caller waits it out rather than only the first.
    /// </remarks>
    private Task _current = Task.CompletedTask;
    private bool _isRunning;
    /// <summary>
    /// Bumped only when a new pass starts, not when a request is folded into a running one. UI
    /// writes carry the value their pass started with: if pass 3 is cancelled and pass 4 starts, a
    /// late report tagged 3 is dropped.
    /// </summary>
    private int _generation;
    private bool _rerunRequested;

    /// <summary>
    /// Touched only inside ApplyOnUiThread callbacks, so it lives on the UI thread and needs no
    /// lock.
    /// </summary>
    private DrillHistoryCoverage? _lastReadCoverage;

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSyncService"/> class.
    /// </summary>
    /// <param name="drillHistorySync">The hand history sync service.</param>
    /// <param name="drillConfigurationSync">The drill-configuration sync service.</param>
    /// <param name="messenger">The messenger used to announce a persisted pull.</param>
    /// <param name="logger">The logger sink.</param>
    public CloudSyncService(
        IDrillHistorySyncService drillHistorySync,
        IDrillConfigurationSyncService drillConfigurationSync,
        IMessenger messenger,
        ILogger<CloudSyncService> logger)
    {
        _drillHistorySync = drillHistorySync;
        _drillConfigurationSync = drillConfigurationSync;
        _messenger = messenger;
        _logger = logger;
    }

    /// <summary>The pass in flight, or the one whose body has not finished unwinding; completed while idle.</summary>
    public Task Current { get { lock (_gate) { return _current; } } }

    /// <summary>
    /// Runs one full sync pass over every cloud-syncable feature, as the single shared notion of "ask the server for anything new".
    /// </summary>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task that completes when this request, and any re-run it triggered, has finished.</returns>
    /// <remarks>
    /// Concurrent callers never overlap passes. While one is running, a request raises a re-run flag and adopts the task already reporting, so a caller that waits still sees the sync
    /// the event was about. Each sync service applies its own gate: a feature that is off neither uploads nor downloads.
    ///
    /// Cancellation is linked into a per-pass source so <see cref="StopAsync"/> and <see cref="Cancel"/> can stop the pass with no caller token attached. Work a superseded pass
    /// reports is dropped by the generation check.
    /// </remarks>
    public Task SyncAsync(CancellationToken ct = default)
    {
        lock (_gate)
        {
            // Waiting behind a cancelled pass would hand the caller the very task it is here to adopt while already cancelled.
            // The flag is gone before that pass unwinds, so a check on the flag alone could not see it: _current still names it until it finishes.
            bool cancelled = _cts is { IsCancellationRequested: true };

            // A pass already in flight covers this request too (every service is idempotent). Raise the flag so one queued-up pass runs once the current one ends.
            if (_isRunning && !cancelled)
            {
                // Only the token of the caller that started the pass is linked into it. Cancelling
                // this caller's ct does not stop the pass it adopts.
                _rerunRequested = true;
                return _current;
            }

            // A cancelled pass still unwinding is waited on first, so the two never overlap.
            Task unwinding = _isRunning ? _current : Task.CompletedTask;
            // Incremented before the new pass exists, so an older pass still unwinding sees the
            // mismatch and leaves the run flag and the UI to this one.
            int generation = ++_generation;

            _isRunning = true;
            _rerunRequested = false;
            // Reached only when nothing runs or the running pass is already cancelled, so
            // disposing the old source cannot cut off a pass that still needs cancelling.
            _cts?.Dispose();
            // Linked, so cancelling the starting caller's token stops the pass, and so do Cancel,
            // StopAsync and Dispose through _cts.
            _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            CancellationToken token = _cts.Token;

            // Resuming on thread-pool threads means none of the SQLite work blocks the caller's thread (typically the UI thread).
            // Waiting first keeps two passes from ever doing SQLite work at the same time, so the changed reports below do not double up either.
            _current = Task.Run(async () =>
            {
                try
                {
                    await unwinding.ConfigureAwait(false);
                }
                catch
                {
                    // The pass being waited on gave up already and said about it; this one starts regardless.
                }

                await RunPassesAsync(generation, token).ConfigureAwait(false);
            }, CancellationToken.None);
            return _current;
        }
    }

    /// <summary>
    /// Recounts how much hand history this device still holds locally.
    /// </summary>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task that completes once the packet's coverage notice has been refreshed.</returns>
    /// <remarks>
    /// A passive local read with no pull behind it. Failing to read is
    /// reported and swallowed: the coverage notice is a courtesy to the user and must never take the packet down with it.
    /// </remarks>
    public async Task RefreshHistoryCoverageAsync(CancellationToken ct = default)
    {
        try
        {
            // The read takes no token, so a cancel is only seen after it returns. The check below
            // then discards a result nobody wants any more.
            DrillHistoryCoverage coverage = await _drillHistorySync.GetHistoryCoverageAsync().ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();
            // Posted when off the UI thread, so this method can return before the notice has
            // updated.
            ApplyOnUiThread(() =>
            {
                _lastReadCoverage = coverage;
                RebuildCoverageNotice();
            });
        }
        catch (OperationCanceledException)
        {
            // Superseded by the refresh that cancelled this one; the reader behind it owns the new number.
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not read drill history coverage; leaving it unreported.");

            // A reads-empty answer is honest: it raises the required line, which is what a device whose pull failed earns.
            ApplyOnUiThread(() =>
            {
                _lastReadCoverage = null;
                RebuildCoverageNotice();
            });
        }
    }

    /// <summary>
    /// Rebuilds the coverage notice whenever the busy state changes.
    /// </summary>
    /// <param name="value">The new busy state.</param>
    partial void OnIsSyncingChanged(bool value) => RebuildCoverageNotice();

    /// <summary>
    /// Rebuilds <see cref="HandHistoryCoverage"/> from the last read and the busy state.
    /// </summary>
    /// <remarks>
    /// Called after either input changes, so the notice never goes stale. Runs on
    /// the thread the caller runs on; callers marshal to the UI thread before reaching here.
    /// </remarks>
    private void RebuildCoverageNotice()
    {
        DrillHistoryCoverage? read = _lastReadCoverage;
        // No read means no notice at all. Otherwise the notice depends on IsSyncing, so the same
        // read gives a different notice while a pass runs.
        HandHistoryCoverage = read is null
            ? null
            : SyncCoverageNotice.For(read, IsSyncing);
    }

    /// <summary>
    /// Requests cancellation of the pass in flight, without waiting.
    /// </summary>
    public void Cancel()
    {
        lock (_gate)
        {
            // Cleared so a cancelled pass ends its loop rather than starting a trailing pass; the
            // next SyncAsync starts fresh behind it. Before any pass has started, _cts is null and
            // this does nothing.
            _rerunRequested = false;
            _cts?.Cancel();
        }
    }

    /// <summary>
    /// Requests cancellation of the pass in flight and waits for it to wind down, without disposing the service.
    /// </summary>
    /// <returns>A task that completes once the pass in flight has exited.</returns>
    public async Task StopAsync()
    {
        Task current;
        lock (_gate)
        {
            _rerunRequested = false;
            _cts?.Cancel();
            // Only the pass known at this moment is waited on. A SyncAsync that arrives after the
            // lock is released is not.
            current = _current;
        }

        try
        {
            // Awaited outside the lock, because the pass itself takes _gate in order to finish.
            await current.ConfigureAwait(false);
        }
        catch
        {
            // Cancellation and failure both mean the pass has exited; stopping is all this is waiting for.
        }
    }

    /// <summary>
    /// Runs one pass, then any passes a caller asked for while it was running, stopping at the first one nobody asked for.
    /// </summary>
    /// <param name="generation">The generation marking this request.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task that completes when no further pass has been requested.</returns>
    private async Task RunPassesAsync(int generation, CancellationToken ct)
    {
        // Owned until the run flag is cleared, so neither the finally after the loop nor an unexpected exception out of it can clear the flag that a newer request owns.
        bool ownsRunFlag = true;
        // Accumulated across trailing passes, so one completion message reports every change the
        // whole run made.
        PassOutcome notify = PassOutcome.Nothing;

        try
        {
            SetIsSyncing(generation, true);

            // A request that arrives while a pass is awaiting between two SQLite calls only raises the flag; this loop is what makes that request take effect.
            while (true)
            {
                notify |= await RunPassAsync(generation, ct).ConfigureAwait(false);

                lock (_gate)
                {
                    // The newer pass now owns _isRunning and the re-run flag. ownsRunFlag stays
                    // true, but the finally checks the generation again and leaves both alone.
                    if (_generation != generation)
                    {
                        // A newer request took over while this pass was running.
                        break;
                    }

                    // A cancelled run never starts a trailing pass, even when one was requested
                    // before the cancel.
                    if (!_rerunRequested || ct.IsCancellationRequested)
                    {
                        _rerunRequested = false;
                        _isRunning = false;
                        ownsRunFlag = false;
                        break;
                    }

                    // Cleared before the trailing pass, so a request that arrives during it raises
                    // the flag afresh.
                    _rerunRequested = false;
                }

                _logger.LogDebug("Running a trailing cloud sync pass: one was requested while the previous pass was in flight.");
            }
        }
        finally
        {
            // Still owned only if the loop threw. Without this, _isRunning would stay true, and
            // every later request would only raise the re-run flag and get back the finished task.
            if (ownsRunFlag)
            {
                lock (_gate)
                {
                    if (_generation == generation)
                    {
                        _rerunRequested = false;
                        _isRunning = false;
                    }
                }
            }

            // Recounted before the spinner clears, so the coverage notice reflects what the pass changed.
            await RefreshHistoryCoverageAsync().ConfigureAwait(false);

            // Reached even when the recount failed, since RefreshHistoryCoverageAsync catches
            // every exception. Dropped for a superseded generation, so an older pass cannot clear
            // the spinner of the pass that replaced it.
            SetIsSyncing(generation, false);
            SetHandHistoryProgress(generation, value: null);

            // Not gated by generation, so a superseded pass still announces what it changed. The
            // messenger runs recipients on this pool thread, not on the UI thread.
            if (notify.Any)
            {
                _messenger.Send(new CloudSyncCompletedMessage(notify.DrillHandsChanged,
                    notify.DrillConfigurationsChanged));
            }
        }
    }

    /// <summary>
    /// Runs one pass: uploads pending hands, syncs drill configurations, then pulls server hands.
    /// </summary>
    /// <param name="generation">The generation marking this request.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>Whether the pass changed anything the packet can show, by record kind.</returns>
    private async Task<PassOutcome> RunPassAsync(
        int generation,
        CancellationToken ct)
    {
        long startedAt = Stopwatch.GetTimestamp();

        // Starting at Empty means the logs and the returned outcome read zeros for any step that
        // never finished.
        DrillHandUploadResult handsUploaded = DrillHandUploadResult.Empty;
        DrillHandPullResult handsPulled = DrillHandPullResult.Empty;
        DrillConfigurationSyncResult configurations = DrillConfigurationSyncResult.Empty;

        try
        {
            handsUploaded = await _drillHistorySync.UploadPendingHandsAsync(ct).ConfigureAwait(false);
            // Checked between steps, so a cancel stops the pass before the next service starts
            // even when the previous one returned normally.
            ct.ThrowIfCancellationRequested();

            configurations = await _drillConfigurationSync.SyncAsync(ct).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            // Driven from this thread so the busy state reflects often; going through Progress<T> would queue these back through the dispatcher.
            var progress = new ImmediateProgress<DrillHandSyncProgress>(
                report => SetHandHistoryProgress(generation, report));

            handsPulled = await _drillHistorySync.PullServerHandsAsync(progress, ct).ConfigureAwait(false);

            _logger.LogInformation(
                "Cloud sync complete in {ElapsedMs}ms: drill hands {HandsUploaded} up / {HandsInserted} new, {HandsUpdated} updated, {HandsDeleted} removed down; configurations {ConfigsUploaded} up / {ConfigsChanged} changed, {ConfigsRemoved} removed down.",
                (int)Stopwatch.GetElapsedTime(startedAt).TotalMilliseconds,
                handsUploaded.Uploaded,
                handsPulled.Inserted,
                handsPulled.Updated,
                handsPulled.Deleted,
                configurations.PushedCount,
                configurations.Changed.Count,
                configurations.DeletedLocalIds.Count);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation(
                "Cloud sync cancelled after {ElapsedMs}ms: drill hands {HandsUploaded} up / {HandsChanged} changed down; configurations {ConfigsUploaded} up / {ConfigsChanged} changed down.",
                (int)Stopwatch.GetElapsedTime(startedAt).TotalMilliseconds,
                handsUploaded.Uploaded,
                handsPulled.Changed,
                configurations.PushedCount,
                configurations.Changed.Count);
        }
        catch (Exception ex)
        {
            // Swallowed: a failed pass is retried later, or by the next sync.
            _logger.LogError(
                ex,
                "Cloud sync pass failed after {ElapsedMs}ms: drill hands {HandsUploaded} up / {HandsChanged} changed down; configurations {ConfigsUploaded} up / {ConfigsChanged} changed down.",
                (int)Stopwatch.GetElapsedTime(startedAt).TotalMilliseconds,
                handsUploaded.Uploaded,
                handsPulled.Changed,
                configurations.PushedCount,
                configurations.Changed.Count);
        }

        // Outside the try so still counts when a later sync threw after one had already persisted its rows.
        return new PassOutcome(
            handsPulled.Changed > 0 || handsUploaded.DeletedOnServer > 0,
            configurations.Changed.Count > 0 || configurations.DeletedLocalIds.Count > 0);
    }

    /// <summary>
    /// Applies a busy-state change to the observable layer, dropping it if a newer request has already superseded this one.
    /// </summary>
    /// <param name="generation">The generation marking this request.</param>
    /// <param name="value">The new busy state.</param>
    private void SetIsSyncing(int generation, bool value) =>
        ApplyOnUiThread(generation, () => IsSyncing = value);

    /// <summary>
    /// Applies a progress report to the observable layer, dropping it if a newer request has already superseded this one.
    /// </summary>
    /// <param name="generation">The generation marking this request.</param>
    /// <param name="value">The report, or <see langword="null"/> when the pass is over.</param>
    private void SetHandHistoryProgress(int generation, DrillHandSyncProgress? value) =>
        ApplyOnUiThread(generation, () => HandHistoryProgress = value);

    /// <summary>
    /// Runs a mutation on the UI thread, inline when already on it.
    /// </summary>
    /// <param name="apply">The mutation to run.</param>
    private static void ApplyOnUiThread(Action apply)
    {
        // Inline when already on the UI thread, so the write lands before the caller goes on.
        if (Dispatcher.UIThread.CheckAccess())
        {
            apply();
            return;
        }
        // Fire-and-forget: the caller continues before the write lands.
        Dispatcher.UIThread.Post(apply);
    }

    /// <summary>
    /// Runs a mutation on the UI thread, dropping it if a newer request has superseded the given generation.
    /// </summary>
    /// <param name="generation">The generation marking the request.</param>
    /// <param name="apply">The mutation to run.</param>
    private void ApplyOnUiThread(int generation, Action apply)
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ApplyIfCurrent();
            return;
        }

        Dispatcher.UIThread.Post(ApplyIfCurrent);
        return;

        void ApplyIfCurrent()
        {
            lock (_gate)
            {
                // Checked when the callback runs, not when it was posted, so a report queued just
                // before a newer SyncAsync started is still dropped.
                if (_generation != generation)
                {
                    return;
                }
            }

            // Runs outside the lock, so property-change handlers on the UI thread never hold
            // _gate.
            apply();
        }
    }

    /// <summary>
    /// Releases the cancellation token source.
    /// </summary>
    /// <remarks>
    /// Called by the DI container when the service scope is disposed (e.g., app shutdown).
    /// Cancels any running sync and releases unmanaged resources.
    /// </remarks>
    public void Dispose()
    {
        // Does not wait for the pass, so _current may still be unwinding after this returns. Once
        // _cts is null, a later Cancel or StopAsync can no longer reach that pass.
        lock (_gate)
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
        }
    }
}
