/*
 * Runs an async operation so that starting a new run cancels the previous one, and only one body
 * runs at a time. Each ExecuteAsync call first swaps in a fresh CancellationTokenSource through
 * the base class, which cancels the earlier run's token. It then waits on the shared one-slot
 * semaphore, so the new body starts only after the earlier run's finally has released the
 * semaphore. The call returns true only if the body finished and no newer call or Cancel arrived
 * in the meantime. Cancellation results in false, while any other exception from the body
 * propagates.
 */
namespace Belrirel.AvaloniaControls.Utilities;

public sealed class ExclusiveOperation(Func<CancellationToken, Task> operation) : ExclusiveOperationBase
{
    public async Task<bool> ExecuteAsync(Action? onCancelled = null, Action? onCompleted = null)
    {
        BeginNewExclusiveOperation(onCancelled);
        // The token source is captured locally because _currentCts may be replaced by a newer call
        // at any moment.
        var localCts = _currentCts!;
        var wasCompleted = false;
        try
        {
            localCts.Token.ThrowIfCancellationRequested();
            // The token is checked again after the wait because a newer call may have cancelled
            // this one while it was queued.
            await _semaphore.WaitAsync(localCts.Token);
            localCts.Token.ThrowIfCancellationRequested();
            try
            {
                _runningTask = operation(localCts.Token);
                await _runningTask;
                _runningTask = null;
                // An operation that finished but was superseded during its run still counts as
                // cancelled, so onCompleted is skipped and the call returns false.
                localCts.Token.ThrowIfCancellationRequested();
                onCompleted?.Invoke();
                wasCompleted = true;
            }
            finally
            {
                _runningTask = null;
                using (_ctsLock.EnterScope())
                {
                    // _currentCts is cleared only if it still belongs to this call. Clearing it
                    // unconditionally would drop a newer call's source, and Cancel would then no
                    // longer reach that call.
                    if (ReferenceEquals(_currentCts,localCts))
                    {
                        _currentCts = null;
                    }
                }
                localCts.Dispose();
                _semaphore.Release();
            }
        }
        
        catch (OperationCanceledException)
        {
            // Ignored, for clean cancellation
        }
        return wasCompleted;
    }
}

public sealed class ExclusiveOperation<TParam>(Func<TParam,CancellationToken, Task> operation) : ExclusiveOperationBase
{
    public async Task<bool> ExecuteAsync(TParam parameter, Action<TParam>? onCancelled = null, Action<TParam>? onCompleted = null)
    {
        // The wrapper lambda is never null, so a cancellation callback is always registered, and
        // it invokes onCancelled with this call's parameter.
        BeginNewExclusiveOperation(()=>onCancelled?.Invoke(parameter));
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
                    // The same ownership check as the parameterless version: a newer call's token
                    // source must not be cleared.
                    if (ReferenceEquals(_currentCts,localCts))
                    {
                        _currentCts = null;
                    }
                }
                localCts.Dispose();
                _semaphore.Release();
            }
        }
        catch (OperationCanceledException)
        {
            // Ignored, for clean cancellation
        }
        return wasCompleted;
    }
}
