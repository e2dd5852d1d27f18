using System.Net;

namespace Belrirel.Ui.Utilities;

public static class HttpListenerExtensions
{
    /// <summary>
    /// Waits for an incoming request until the token is cancelled.
    /// If the token is cancelled, the listener stays active and the pending accept is left running.
    /// </summary>
    /// <param name="listener">The listener to request from</param>
    /// <param name="token">The token which can cancel from the outside regardless of the internal logic</param>
    /// <returns>HttpListenerContext from a guarded call to <see cref="HttpListener.GetContextAsync"/></returns>
    public static async Task<HttpListenerContext> WaitForRequestAsync(
        this HttpListener listener,
        CancellationToken token)
    {
        // Started before the wait, so a request that arrives while cancellation is being observed
        // still completes this task.
        var accept = listener.GetContextAsync();

        // Return the race between the client arriving and the cancellation
        try
        {
            // On cancellation this throws OperationCanceledException while the accept keeps
            // running. A fault from the accept itself before cancellation propagates unchanged.
            return await accept.WaitAsync(cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // This observes the exception if GetContextAsync throws (e.g. Listener closed)
            // so the Task doesn't crash the thread pool later.
            _ = accept.ContinueWith(t => t.Exception,
                            CancellationToken.None,
                            TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
                            TaskScheduler.Default);

            throw;
        }
    }
}
