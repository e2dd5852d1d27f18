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

    /// <summary>
    /// Adds a fixed delay to every request while on.
    /// </summary>
    public static bool IsLatencyEnabled { get; set; }

    private static readonly TimeSpan SimulatedLatency = TimeSpan.FromSeconds(2);

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (IsFailureEnabled)
        {
            return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable) { RequestMessage = request };
        }

        if (IsLatencyEnabled || IsStoppageEnabled)
        {
            // A held request waits until stoppage is turned off (its delay source is cancelled)
            // or the caller gives up.
            using var delay = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _pendingLatencyDelays.Add(delay);
            try
            {
                await Task.Delay(IsStoppageEnabled ? Timeout.InfiniteTimeSpan : SimulatedLatency, delay.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                // Released by turning stoppage off.
            }
        }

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
