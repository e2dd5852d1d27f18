using System;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.UserLogin;

/// <summary>
/// Handles OAuth callbacks on mobile platforms where localhost callback server doesn't work.
/// Uses a pending task pattern to wait for the user to complete OAuth in the browser.
/// </summary>
public static class MobileOAuthCallbackHandler
{
    private static TaskCompletionSource<Uri>? _pending;

    /// <summary>
    /// Start waiting for an OAuth callback. Returns a task that completes when the callback URI is received.
    /// </summary>
    public static Task<Uri> WaitForCallbackAsync(TimeSpan timeout)
    {
        // Starting a new wait cancels the previous one, so only the most recent caller can receive
        // a callback.
        _pending?.TrySetCanceled(); // Cancel any previous pending wait
        var pending = new TaskCompletionSource<Uri>();
        _pending = pending;

        // Auto-cancel after timeout
        _ = Task.Delay(timeout).ContinueWith(_ => pending.TrySetCanceled());

        // On timeout the task ends as cancelled, not faulted.
        return pending.Task;
    }

    /// <summary>
    /// Called by platform deep link handler when the OAuth callback URI is received.
    /// </summary>
    public static void HandleCallback(Uri callbackUri)
    {
        // With no wait in progress, or after a timeout, the callback is dropped.
        _pending?.TrySetResult(callbackUri);
        _pending = null;
    }
}
