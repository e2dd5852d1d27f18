/*
 * Holds shared parts of the paywall view model: a check that matches a subscription tier to the
 * current billing cadence, fixed timing values, a ranked list of store level and cadence pairs,
 * and small record types that bundle purchase, catalog-load and offer data.
 */
using System.Security.Claims;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.StripePayments.Models;
using Microsoft.Extensions.Logging;
using Supabase.Gotrue;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// Compares cadence only, so tiers of different levels with the same cadence all return true.
    /// </summary>
    private bool IsCurrentBillingCadence(
        Belrirel.Ui.Shared.StripePayments.Models.SubscriptionTierModel t)
    {
        return t.Cadence == CurrentBillingCadence;
    }

    internal static readonly TimeSpan TransientStatusDuration =
        TimeSpan.FromSeconds(4);

    internal static readonly TimeSpan TransientStatusFadeDuration =
        TimeSpan.FromMilliseconds(300);

    private static readonly TimeSpan IntroOfferEligibilityWait =
        TimeSpan.FromSeconds(5);

    /// <summary>
    /// Entry order is the ranking: max comes before pro, and within max annual precedes lifetime
    /// and monthly, so reordering entries changes which pair comes first.
    /// </summary>
    private static readonly (string Level, SubscriptionCadence Cadence)[]
        AppStoreLevelsHighestFirst =
        [
            ("max", SubscriptionCadence.Annual),
            ("max", SubscriptionCadence.Lifetime),
            ("max", SubscriptionCadence.Monthly),
            ("pro", SubscriptionCadence.Annual),
            ("pro", SubscriptionCadence.Monthly),
        ];

    /// <summary>
    /// The last two members default to null and false, so callers may omit them.
    /// </summary>
    private readonly record struct PurchaseOperationContext(
        Guid SessionId,
        CancellationToken Token,
        string? UserId,
        PaywallReason Reason,
        PaywallLaunchMode LaunchMode,
        bool SaleFallbackUsed,
        string? StorePlanChangeTarget = null,
        bool PurchaserHadAccess = false);

    private sealed record CatalogLoadEntry(
        Guid Session,
        PaymentPlatform Platform,
        TaskCompletionSource Proxy);

    private readonly record struct OfferTerms(
        Guid? PromotionId,
        string? SaleOfferId,
        bool SaleOfferIsTrialVariant,
        string SalePrice,
        string RegularPrice,
        string? Trial,
        bool TrialEligible,
        CheckoutIntentV2 Route);
}
