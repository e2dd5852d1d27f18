/*
 * Passes an OAuth redirect back to the code waiting for it: WaitForCallbackAsync returns a task
 * that HandleCallback completes with the callback URI, or that is cancelled once the timeout
 * elapses.
 */
using System;
using System.Threading.Tasks;

namespace Belrirel.Core.SignIn;

public static class MobileOAuthCallbackHandler
{
    private static TaskCompletionSource<Uri>? _pending;

    public static Task<Uri> WaitForCallbackAsync(TimeSpan timeout)
    {
        // Only one wait can be pending, so starting a new one cancels the earlier task.
        _pending?.TrySetCanceled();
        var pending = new TaskCompletionSource<Uri>();
        _pending = pending;
        // The timer captures this particular source, so a replacement source is never cancelled by
        // it, and TrySetCanceled does nothing once a result has been set.
        Task.Delay(timeout).ContinueWith(_ => pending.TrySetCanceled());
        return pending.Task;
    }

    public static void HandleCallback(Uri callbackUri)
    {
        // A callback that arrives with no pending wait is dropped.
        _pending?.TrySetResult(callbackUri);
        _pending = null;
    }
}
