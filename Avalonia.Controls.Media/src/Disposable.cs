using System;
using System.Threading;

internal static class Disposable
{
    private sealed class ActionDisposable : IDisposable
    {
        private Action? _action;

        public ActionDisposable(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            // Exchange removes the action atomically, so it runs at most once, even when Dispose
            // is called repeatedly or from several threads.
            Interlocked.Exchange(ref _action, null)?.Invoke();
        }
    }

    /// <summary>
    /// Creates a disposable action.
    /// </summary>
    /// <param name="dispose">The action to perform when disposed.</param>
    /// <returns>The disposable.</returns>
    public static IDisposable Create(Action dispose)
    {
        // Fails when the disposable is created rather than later, at dispose time.
        if (dispose == null)
            throw new ArgumentNullException(nameof(dispose));

        return new ActionDisposable(dispose);
    }
}
