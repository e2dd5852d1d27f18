using System;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>Raised when a promotion link asks the app to open the paywall.</summary>
/// <param name="Mode">Checkout mode the user was sent here to start.</param>
public sealed record PromoLinkRequestedMessage(PaywallLaunchMode Mode);

/// <summary>The promotion entrance links and their mapping to paywall launch modes.</summary>
public static class PromoLinks
{
    /// <summary>The owned origin's host, for in-app link recognition.</summary>
    public const string ProductionHost = "account.storefront.example";

    public const string ProductionOrigin = "https://" + ProductionHost;

    public const string TrialPath = "/promo/trial";

    public const string TrialWithSalePath = "/promo/trial-sale";

    public static string TrialUrl => ProductionOrigin + TrialPath;

    public static string TrialWithSaleUrl => ProductionOrigin + TrialWithSalePath;

    /// <summary>
    /// Maps an absolute https URL whose path is one of the two promotion paths, from any host.
    /// Cleartext http never qualifies; query and fragment are ignored.
    /// </summary>
    public static bool TryParse(Uri? uri, out PaywallLaunchMode mode)
    {
        // Mode is Standard on every false return, so callers can read it unconditionally.
        mode = PaywallLaunchMode.Standard;
        // The host is never checked, so the promotion paths match on any https host.
        if (uri is null || !uri.IsAbsoluteUri
            || uri.Scheme != Uri.UriSchemeHttps)
            return false;

        // AbsolutePath leaves out query and fragment, so "/promo/trial?ref=1#top" still maps to
        // the trial.
        return TryParsePath(uri.AbsolutePath, out mode);
    }

    /// <summary>
    /// Maps a raw path to a promotional mode. A single trailing slash is ignored; the match is
    /// otherwise exact and case-sensitive. Every other path is a plain entrance.
    /// </summary>
    public static bool TryParsePath(string? path, out PaywallLaunchMode mode)
    {
        mode = PaywallLaunchMode.Standard;
        if (string.IsNullOrEmpty(path))
            return false;
        // The length guard keeps "/" from becoming empty. Only one slash is dropped, so
        // "/promo/trial//" stays unmatched.
        if (path.Length > 1 && path.EndsWith('/'))
            path = path[..^1];

        // String switch cases compare ordinally, so "/Promo/Trial" falls to default.
        switch (path)
        {
            case TrialPath:
                mode = PaywallLaunchMode.TrialAtRegularPrice;
                return true;
            case TrialWithSalePath:
                mode = PaywallLaunchMode.TrialWithSale;
                return true;
            default:
                return false;
        }
    }

    /// <summary>The belrirel:// action route for a promotional mode, or null for any other mode.</summary>
    public static string? ActionRouteFor(PaywallLaunchMode mode) => mode switch
    {
        PaywallLaunchMode.TrialAtRegularPrice => TrialActionRoute,
        PaywallLaunchMode.TrialWithSale => TrialWithSaleActionRoute,
        _ => null
    };

    /// <summary>Promo link that launches the trial checkout.</summary>
    public const string TrialActionRoute = "belrirel://promo-trial";

    /// <summary>Promo link that launches the trial checkout with a sale price.</summary>
    public const string TrialWithSaleActionRoute = "belrirel://promo-trial-sale";
}
