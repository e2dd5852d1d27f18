/*
 * Holds the cancellation and mutual-exclusion state shared by ExclusiveOperation classes.
 * _currentCts is the token source of the most recent call, and _ctsLock guards swapping it.
 * _semaphore allows one operation body at a time, and _runningTask is set while a body is running.
 */
namespace Belrirel.AvaloniaControls.Utilities;

public abstract class ExclusiveOperationBase
{
    protected CancellationTokenSource? _currentCts;
    protected readonly SemaphoreSlim _semaphore = new(1, 1);
    protected Task? _runningTask;
    protected readonly Lock _ctsLock = new();

    /// <summary>
    /// This is true only while a body is executing, not while a call is still waiting on the
    /// semaphore.
    /// </summary>
    public bool IsRunning => _runningTask is not null;

    protected void BeginNewExclusiveOperation(Action? onCancelled = null)
    {
        CancellationTokenSource? cancel = null;
        // Cancel is called outside the lock because it runs registered callbacks synchronously,
        // and those callbacks must not run while the lock is held.
        using (_ctsLock.EnterScope())
        {
            // Only a source that is not already cancelled is remembered for cancelling, so each
            // earlier run is cancelled once.
            if (_currentCts is {IsCancellationRequested: false})
            {
                cancel = _currentCts;
            }
            _currentCts = new CancellationTokenSource();
            if(onCancelled != null)
            {
                // The callback is tied to the new token, so it fires when a later call or Cancel
                // cancels this run.
                _currentCts.Token.Register(onCancelled);
            }
        }
        if (cancel is { IsCancellationRequested: false })
        {
            cancel.Cancel();
        }
    }

    /// <summary>
    /// Works like BeginNewExclusiveOperation but uses CancelAsync, so callbacks of the replaced run
    /// can be awaited instead of running inline.
    /// </summary>
    protected async Task BeginNewExclusiveOperationAsync(Action? onCancelled = null)
    {
        CancellationTokenSource? cancel = null;
        using (_ctsLock.EnterScope())
        {
            if (_currentCts is {IsCancellationRequested: false})
            {
                cancel = _currentCts;
            }
            _currentCts = new CancellationTokenSource();
            if (onCancelled != null)
            {
                _currentCts.Token.Register(onCancelled);
            }
        }
        if (cancel is { IsCancellationRequested: false })
        {
            await cancel.CancelAsync();
        }
    }
    
    /// <summary>
    /// Cancels whichever run currently owns _currentCts. When there is no run or it is already
    /// cancelled, this does nothing.
    /// </summary>
    public void Cancel()
    {
        var localCts = _currentCts;
        if (localCts is { IsCancellationRequested: false })
        {
            _currentCts.Cancel();
        }
    }
    
    public Task CancelAsync()
    {
        var localCts = _currentCts;
        if (localCts is { IsCancellationRequested: false })
        {
            return _currentCts.CancelAsync();
        }
        return Task.CompletedTask;
    }
}
