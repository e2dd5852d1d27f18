/*
 * Fixed legal page URIs the paywall links to, held as static fields so each is parsed only once.
 */
namespace Belrirel.Ui.Features.Paywall;

internal static class PaywallLegalUris
{
    public static readonly Uri BelrirelTermsOfService = new("https://coach-app.example/legal/terms-of-service");

    public static readonly Uri PrivacyPolicy = new("https://coach-app.example/legal/privacy-policy");

    public static readonly Uri AppleTermsOfService = new("https://www.apple.com/legal/internet-services/itunes/dev/stdeula/");

    /// <summary>
    /// Always resolves to the app's own terms, not the Apple terms.
    /// </summary>
    public static Uri TermsOfService => BelrirelTermsOfService;
}
