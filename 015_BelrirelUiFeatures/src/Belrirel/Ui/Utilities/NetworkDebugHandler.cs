using System.Collections.Concurrent;

namespace Belrirel.Ui.Utilities;

public class NetworkDebugHandler : DelegatingHandler
{
    /// <summary>
    /// Static, so these switches affect every handler instance at once.
    /// </summary>
    public static bool IsFailureEnabled { get; set; }

    private static bool _isStoppageEnabled = false;

    // Tracks active delays so we can cancel them when stoppage is turned off
    private static readonly ConcurrentBag<CancellationTokenSource> _pendingLatencyDelays = [];

    public static bool IsStoppageEnabled
    {
        get => _isStoppageEnabled;
        set
        {
            _isStoppageEnabled = value;
            // If the switch is flipped OFF, immediately release all held requests
            if (!value)
            {
                // Turning stoppage off cancels and drains every tracked delay source.
                CancelAllPendingDelays();
            }
        }
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }

    private static void CancelAllPendingDelays()
    {
        while (_pendingLatencyDelays.TryTake(out var cts))
        {
            try
            {
                // Cancel throws if a registered callback throws. That error, or one from Dispose,
                // is swallowed so draining continues.
                cts.Cancel();
                cts.Dispose();
            }
            catch
            {
                // Ignore dispose-related thread safety exceptions
            }
        }
    }
}
