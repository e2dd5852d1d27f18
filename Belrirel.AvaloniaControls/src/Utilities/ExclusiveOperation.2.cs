using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Each call cancels the previous call's token before waiting. Only the newest call can report
/// completion, and the semaphore keeps bodies from overlapping.
/// </summary>
public sealed class ExclusiveOperation(Func<CancellationToken, Task> operation) : ExclusiveOperationBase
{
    /// <summary>
    /// Executes the wrapped operation as an exclusive async task, with lock-scoped CTS handling and correct cancellation semantics.
    /// </summary>
    /// <param name="onCancelled">Optional callback if operation is cancelled.</param>
    /// <param name="onCompleted">Optional callback if operation completes.</param>
    public async Task<bool> ExecuteAsync(Action? onCancelled = null, Action? onCompleted = null)
    {
        BeginNewExclusiveOperation(onCancelled);
        // The field is captured because a later call replaces _currentCts. This call then keeps
        // cancelling and disposing only its own source.
        var localCts = _currentCts!;
        var wasCompleted = false;

        try
        {
            localCts.Token.ThrowIfCancellationRequested();
            await _semaphore.WaitAsync(localCts.Token);

            // Checked again after the wait, because a newer call may have cancelled this one while
            // it was queued.
            localCts.Token.ThrowIfCancellationRequested();
            try
            {
                _runningTask = operation(localCts.Token);
                await _runningTask;
                _runningTask = null;
                // Even if the body finishes, a cancellation that arrived meanwhile makes the call
                // return false and skips onCompleted.
                localCts.Token.ThrowIfCancellationRequested();
                onCompleted?.Invoke();
                wasCompleted = true;
            }
            finally
            {
                _runningTask = null;
                using (_ctsLock.EnterScope())
                {
                    // The field is cleared only while it still holds this call's source, so a
                    // newer call's source stays in place and can still be cancelled.
                    if (ReferenceEquals(_currentCts, localCts))
                        _currentCts = null;
                }
                localCts.Dispose();

                // Released in finally so that a body that throws or is cancelled never blocks
                // later calls.
                _semaphore.Release();
            }
        }
        catch (OperationCanceledException)
        {
            //Allow natural finish
        }

        return wasCompleted;
    }
}

public sealed class ExclusiveOperation<TParam>(Func<TParam, CancellationToken, Task> operation)
    : ExclusiveOperationBase
{
    /// <summary>
    /// Executes the wrapped operation as an exclusive async task, with lock-scoped CTS handling and correct cancellation semantics.
    /// </summary>
    /// <param name="parameter">The parameter value to pass to the wrapped operation along with the CTS</param>
    /// <param name="onCancelled">Optional callback if operation is cancelled.</param>
    /// <param name="onCompleted">Optional callback if operation completes.</param>
    public async Task<bool> ExecuteAsync(TParam parameter, Action<TParam>? onCancelled = null, Action<TParam>? onCompleted = null)
    {
        // onCancelled is wrapped so that it receives the same parameter the operation got.
        BeginNewExclusiveOperation(() => onCancelled?.Invoke(parameter));
        var localCts = _currentCts!;
        var wasCompleted = false;

        try
        {
            localCts.Token.ThrowIfCancellationRequested();
            await _semaphore.WaitAsync(localCts.Token);

            localCts.Token.ThrowIfCancellationRequested();
            try
            {
                _runningTask = operation(parameter, localCts.Token);
                await _runningTask;
                _runningTask = null;
                localCts.Token.ThrowIfCancellationRequested();
                onCompleted?.Invoke(parameter);
                wasCompleted = true;
            }
            finally
            {
                _runningTask = null;
                using (_ctsLock.EnterScope())
                {
                    if (ReferenceEquals(_currentCts, localCts))
                        _currentCts = null;
                }
                localCts.Dispose();

                _semaphore.Release();
            }
        }
        catch (OperationCanceledException)
        {
            //natural finish
        }

        return wasCompleted;
    }
}

/// <summary>
/// IsRunning tracks _runningTask, which is cleared when the body ends, however it ends.
/// </summary>
public abstract class ExclusiveOperationBase
{
    public bool IsRunning => _runningTask is not null;
    protected CancellationTokenSource? _currentCts;
    protected Task? _runningTask;
    protected readonly SemaphoreSlim _semaphore = new(1, 1);
    protected readonly Lock _ctsLock = new();

    protected void BeginNewExclusiveOperation(Action? onCancelled = null)
    {
        CancellationTokenSource? oldCts = null;
        // The new source is swapped in under the lock, but the old one is cancelled outside it, so
        // cancellation callbacks (including onCancelled) run without holding the lock.
        using (_ctsLock.EnterScope())
        {
            if (_currentCts is { IsCancellationRequested: false })
                oldCts = _currentCts;
            _currentCts = new CancellationTokenSource();
            if (onCancelled is not null)
                _currentCts.Token.Register(onCancelled);
        }

        if (oldCts is { IsCancellationRequested: false })
            oldCts.Cancel();
    }
    protected async Task BeginNewExclusiveOperationAsync(Action? onCancelled = null)
    {
        CancellationTokenSource? oldCts = null;
        using (_ctsLock.EnterScope())
        {
            if (_currentCts is { IsCancellationRequested: false })
                oldCts = _currentCts;
            _currentCts = new CancellationTokenSource();
            if (onCancelled is not null)
                _currentCts.Token.Register(onCancelled);
        }

        if (oldCts is { IsCancellationRequested: false })
            await oldCts.CancelAsync();
    }

    public void Cancel()
    {
        if (_currentCts is { IsCancellationRequested: false })
            _currentCts.Cancel();
    }

    public Task CancelAsync()
    {
        if (_currentCts is { IsCancellationRequested: false })
            return _currentCts.CancelAsync();

        return Task.CompletedTask;
    }
}
