using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Checks browser connectivity before the authenticated subscription flow
/// starts so WebAssembly offline banners do not delay online native requests.
/// </summary>
/// <inheritdoc />
public sealed class SubscriptionConnectivityProbe : ISubscriptionConnectivityProbe
{
    /// <summary>
    /// Overrides the runtime platform check in tests only.
    /// </summary>
    internal Func<bool> IsBrowserProbe { get; set; } = OperatingSystem.IsBrowser;

    /// <summary>
    /// Overrides the browser connectivity read in tests only.
    /// </summary>
    internal Func<CancellationToken, Task<bool>> ReadBrowser { get; set; } = ReadBrowserAsync;

    private readonly ILogger<SubscriptionConnectivityProbe> _logger;

    /// <summary>
    /// Creates a connectivity probe with the provided diagnostic logger.
    /// </summary>
    public SubscriptionConnectivityProbe(
        ILogger<SubscriptionConnectivityProbe> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<bool> IsOnlineAsync(
        CancellationToken cancellationToken)
    {
        // Outside a browser no check runs and the device is always assumed online.
        if (!IsBrowserProbe())
        {
            return true;
        }

        try
        {
            return await ReadBrowser(cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown rather than logged, so a cancelled purchase stops instead
            // of being reported as online.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex,
                "The browser connectivity check failed; continuing with the normal request path");
            // Any other failure counts as online, so a failing browser check never blocks the
            // subscription flow.
            return true;
        }
    }

    /// <summary>
    /// Reads the browser connectivity state; reports online in this build.
    /// </summary>
    private static Task<bool> ReadBrowserAsync(
        CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }
}
