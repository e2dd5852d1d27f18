/*
 * Keeps the paywall view model's derived bindings in step with its observable state. Each partial
 * On...Changed method is a hook that the CommunityToolkit source generator calls when the matching
 * observable property gets a new value. The hook raises PropertyChanged for the computed
 * properties that read that value, so Avalonia bindings query them again. Shared Raise... helpers
 * group notifications that several hooks need, such as RaiseGateChanged for the gate notice and
 * unlock badges. Some hooks also derive state again, by syncing the promotion or refreshing sale
 * tags and countdown text.
 */
using System.Collections.Generic;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// ViewModel for the paywall product catalog. Holds the store products (iOS) and the
/// Stripe subscription tiers (desktop).
/// </summary>
public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// Raises every gate-related computed property in one call. The carousel index, plan list and
    /// selected plan key hooks call it, and it ends by refreshing the slide chip.
    /// </summary>
    private void RaiseGateChanged()
    {
        OnPropertyChanged(nameof(GateUnlockPlan));
        OnPropertyChanged(nameof(ShowGateNotice));
        OnPropertyChanged(nameof(GateNoticeTitle));
        OnPropertyChanged(nameof(GateNoticeDescription));
        OnPropertyChanged(nameof(GateUnlockCtaText));
        OnPropertyChanged(nameof(ShowUnlockStar));
        OnPropertyChanged(nameof(ShowUnlockCrown));
        RaiseSlideChipChanged();
    }

    partial void OnMobilePlanProductsChanged(List<MobilePlanProductDisplay> value)
    {
        OnPropertyChanged(nameof(MonthlyProduct));
        OnPropertyChanged(nameof(AnnualProduct));
        OnPropertyChanged(nameof(UncategorizedMobileProducts));
        OnPropertyChanged(nameof(HasUncategorizedMobileProducts));
        SyncPromotion();
        RaiseCompositionPresentationChanged();
        // CanExecutePrimaryAction is raised for bindings, and the command is told on its own,
        // since the relay command checks CanExecute again only when NotifyCanExecuteChanged is
        // called.
        OnPropertyChanged(nameof(CanExecutePrimaryAction));
        ExecutePrimaryActionCommand.NotifyCanExecuteChanged();
    }

    partial void OnSubscriptionTiersChanged(List<SubscriptionTierModel> value)
    {
        SyncPromotion();
        RaiseCompositionPresentationChanged();
        OnPropertyChanged(nameof(PlanChangeInformation));
    }

    partial void OnStatusMessageChanged(string value)
    {
        // Called on every change to the message, whatever the new value is.
        StopTransientStatus();
    }

    partial void OnIsPurchasingChanged(bool value)
    {
        RaisePurchaseAvailabilityChanged();
    }

    partial void OnSelectedProductIdChanged(string value)
    {
        RaisePurchaseAvailabilityChanged();
        RaiseCompositionPresentationChanged();
        OnPropertyChanged(nameof(PlanChangeInformation));
    }

    partial void OnHasUserHadFreeTrialChanged(bool value)
    {
        RaiseTrialSectionVisibilityChanged();
        OnPropertyChanged(nameof(PrimaryCtaText));
        RefreshPlanSaleTags();
    }

    partial void OnShowingPlanSelectionChanged(bool value)
    {
        RaiseTrialSectionVisibilityChanged();
        RefreshPlanSaleTags();
    }

    partial void OnCarouselSelectedIndexChanged(int value)
    {
        RaiseGateChanged();
    }

    partial void OnAvailablePlansChanged(IReadOnlyList<PlanSelectionItem> value)
    {
        RaiseCurrentPlanPresentationChanged();
        OnPropertyChanged(nameof(SelectedPlan));
        RaiseCompositionPresentationChanged();
        RaiseGateChanged();
    }

    partial void OnSelectedPlanKeyChanged(string value)
    {
        OnPropertyChanged(nameof(PrimaryCtaText));
        OnPropertyChanged(nameof(SelectedPlan));
        OnPropertyChanged(nameof(ShowCurrentPlanCard));
        RaiseGateChanged();
    }

    partial void OnLaunchModeChanged(PaywallLaunchMode value)
    {
        // The launch mode feeds both sale state and the per-plan sale tags, so both are refreshed.
        RaiseSaleStateChanged();
        RefreshPlanSaleTags();
    }

    partial void OnPromotionChanged(PromotionDisplayModel value)
    {
        RefreshCountdownText();
        RaiseSaleStateChanged();
    }
}
