using System.Threading.Channels;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// The reconciliation debt-and-wakeup loop. The channel only routes the doorbell to the loop;
/// _hasDebt alone decides whether a wakeup runs the sweep (Volatile, since a wakeup can be
/// posted from a thread the loop isn't on). Each sweep pass is bounded by a timeout, and a
/// failed or timed-out pass keeps its debt for the next wakeup.
/// </summary>
public sealed class PlayReconciliationWorker : IAsyncDisposable
{
    private readonly Channel<byte> _wakeups;
    private readonly Func<CancellationToken, Task> _sweep;
    private readonly TimeSpan _sweepTimeout;
    private readonly Action<Exception>? _onFault;
    private readonly CancellationTokenSource _shutdown = new();
    private Task? _loop;
    private int _hasDebt = 1; // presumed on entry: a purchase from before this worker started may still be unsettled

    public PlayReconciliationWorker(
        Func<CancellationToken, Task> sweep,
        TimeSpan sweepTimeout,
        Action<Exception>? onFault = null)
    {
        // With capacity one and DropWrite, repeated signals collapse into one queued wakeup;
        // _hasDebt carries the intent.
        _wakeups = Channel.CreateBounded<byte>(new BoundedChannelOptions(1) { FullMode = BoundedChannelFullMode.DropWrite, SingleReader = true });
        _sweep = sweep;
        _sweepTimeout = sweepTimeout;
        _onFault = onFault;
    }

    public bool HasDebt => Volatile.Read(ref _hasDebt) != 0;

    public void RecordDebt() => Volatile.Write(ref _hasDebt, 1);

    public void SignalDebt()
    {
        // The debt is written before the doorbell, so the wakeup it triggers sees the flag.
        RecordDebt();
        _wakeups.Writer.TryWrite(0);
    }

    public void Start()
    {
        // A second call keeps the existing loop.
        _loop ??= Task.Run(() => RunAsync(_shutdown.Token));
    }

    public async Task RunAsync(CancellationToken token)
    {
        try
        {
            await foreach (var _ in _wakeups.Reader.ReadAllAsync(token).ConfigureAwait(false))
            {
                // Cleared before sweeping. Debt recorded during the pass sets it again but only
                // runs at the next wakeup.
                if (Interlocked.Exchange(ref _hasDebt, 0) == 0)
                {
                    continue;
                }

                using var pass = CancellationTokenSource.CreateLinkedTokenSource(token);
                // Cancels this pass only. A timeout falls into the general catch, keeping debt and
                // reporting the fault.
                pass.CancelAfter(_sweepTimeout);
                try
                {
                    await _sweep(pass.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    RecordDebt();
                    throw;
                }
                catch (Exception exception)
                {
                    // Keep the debt and contain the fault on this long-lived loop.
                    RecordDebt();
                    _onFault?.Invoke(exception);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Shutdown ends the loop quietly.
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Cancellation ends the loop quietly; awaiting it ensures no pass is still using the
        // source when it is disposed.
        await _shutdown.CancelAsync().ConfigureAwait(false);
        if (_loop is not null)
        {
            try { await _loop.ConfigureAwait(false); } catch (OperationCanceledException) { }
        }
        _shutdown.Dispose();
    }
}
