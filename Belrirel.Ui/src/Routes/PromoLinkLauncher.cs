/*
 * Shows the paywall for a promo launch mode, letting only one launch run at a time through a
 * static flag shared by every instance. A call made while another launch is running returns at
 * once, and any failure is logged rather than thrown.
 */
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Routes;

/// <summary>
/// Opens paywall trial/sale surfaces from <c>belrirel://promo-trial</c> links.
/// Single-flight: duplicate OS activation events are dropped.
/// </summary>
public sealed class PromoLinkLauncher
{
    private static int _inFlight;

    private readonly PaywallService _paywallService;
    private readonly ILogger<PromoLinkLauncher> _logger;

    public PromoLinkLauncher(PaywallService paywallService, ILogger<PromoLinkLauncher> logger)
    {
        _paywallService = paywallService;
        _logger = logger;
    }

    public async Task LaunchAsync(PaywallLaunchMode mode)
    {
        // Atomically swaps 0 for 1; a prior nonzero value means another launch holds the flag.
        if (Interlocked.CompareExchange(ref _inFlight, 1, 0) != 0)
        {
            return;
        }

        try
        {
            await _paywallService.ShowPaywall(PaywallReason.ManualPaywallButton, mode, default);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Promo link launch failed for mode {Mode}", mode);
        }
        finally
        {
            // Cleared in finally, so a failed ShowPaywall call never blocks later launches.
            Interlocked.Exchange(ref _inFlight, 0);
        }
    }
}
