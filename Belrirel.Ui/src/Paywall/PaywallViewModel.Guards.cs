using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Features.Paywall;

// The members the other PaywallViewModel files call: the ended-sale and quote guards of a
// purchase tap, the primary action, and the launch mode's switch and tier rules.
public partial class PaywallViewModel
{
    /// <summary>True while a restore runs.</summary>
    [ObservableProperty]
    private bool _isBusy;

    /// <summary>What the store last said about the account's introductory offer.</summary>
    private sealed class IntroOfferState
    {
        public bool IntroOfferConsumed { get; set; }
    }

    private readonly IntroOfferState _provider = new();

    public bool ShowTrialChip => SlideTrialPlan is not null;

    /// <summary>
    /// The buy button: under a switch launch it starts the switch, otherwise it buys or changes to
    /// the selected product.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExecutePrimaryAction))]
    private Task ExecutePrimaryAction() => ConfirmSelectionAsync();

    /// <summary>The switch to the sale price through the platform that sells it.</summary>
    private Task SwitchToSale()
        => IsAndroidProbe() ? SwitchAndroidTrialToSale()
            : IsIosProbe() ? PurchaseIosPromotionalOffer(asTrialSwitch: true)
            : SwitchStripeTrialToSale();

    /// <summary>A plan-change session never sells the tier the account is already on.</summary>
    private bool ModeOffers(SubscriptionTierV2 tier)
        => !IsPlanChangeSession || tier.TierId != _launchContext.AccountPlan?.CurrentTierId;

    /// <summary>
    /// Refuses a tap on an offer whose shown sale has ended since it was drawn: the elapsed sale is
    /// ended (the prices redrawn without it) and the user sees the notice instead of a charge.
    /// </summary>
    private bool RefuseTapOnEndedSale(string? offerId, PromotionDisplayModel? promotion = null)
    {
        var shown = promotion
            ?? (MobilePlanProducts.Count > 0
                ? SelectedSaleDisplay(offerId)?.Promotion
                : SubscriptionTiers.FirstOrDefault(t => t.TierId == offerId)?.Promotion)
            ?? _uniformPromotion;
        if (shown is null || Live(shown) is not null)
        {
            return false;
        }

        EndElapsedSalesOnSelection();
        ShowTransientStatus(SaleNoLongerAvailableNotice);
        return true;
    }

    /// <summary>What a checkout charges: the sale only when the checkout is sold under it.</summary>
    private OfferTerms CheckoutQuoteOf(string tierId)
        => Quote(OfferTermsOf(tierId), appliesSale: StripeSoldUnder(tierId) is not null);

    /// <summary>What a plan change bills: the sale only while the offer is sold under it.</summary>
    private OfferTerms PlanChangeQuoteOf(string tierId)
        => Quote(OfferTermsOf(tierId), appliesSale: SoldUnder(tierId) is not null);

    /// <summary>
    /// True when the offer is gone or its quote changed since the user saw it; the operation is
    /// then ended with a notice so that nothing is charged under terms the user never saw.
    /// </summary>
    private bool QuoteNoLongerHolds(
        Func<string, OfferTerms> quoteOf, string tierId, OfferTerms quoted, in PurchaseOperationContext context)
    {
        if (IsOfferedProduct(tierId) && quoteOf(tierId) == quoted)
        {
            return false;
        }

        ShowTransientStatus(IosOfferChangedNotice);
        CompletePurchaseOperation(in context);
        return true;
    }
}
