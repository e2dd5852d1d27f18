using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Models;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    // Waits for the account to show the requested plan (or a scheduled change
    // towards it), refreshes the session and reports the outcome.
    private async Task ConfirmPlanChangeAsync(PurchaseOperationContext context, string target)
    {
        StatusMessage = ConfirmingPlanStatus;

        GetAccountPlanResponse? plan = null;
        try
        {
            plan = await _accountPlans.WaitForAsync(
                response => string.Equals(response.CurrentTierId, target, StringComparison.Ordinal)
                    || response.PendingChange is not null,
                context.Token);
        }
        catch (OperationCanceledException)
        {
            // A cancelled wait is handled like an unconfirmed plan: the purchase completes as
            // accepted and awaiting recovery.
            plan = null;
        }

        // Another operation may have taken over during the wait; its result is then dropped
        // without touching the screen.
        if (!OwnsPurchaseOperation(in context))
            return;

        if (plan is null || !IsPurchaserSignedIn(in context))
        {
            CompleteAcceptedPurchaseAwaitingRecovery(in context, "Your change was accepted and will show shortly.", null);
            return;
        }

        var refresh = await _userSessionManager.RefreshToken();

        // The refresh awaits, so sign-in is checked again before the result is used.
        if (!EnsurePurchaserSignedIn(in context))
            return;

        if (refresh.IsError)
        {
            CompleteAcceptedPurchaseAwaitingRecovery(in context, "Your plan changed. Refresh your account to use it.", null);
            return;
        }

        // A tier other than the target means the wait matched only on a pending change, so the
        // effective date is shown.
        StatusMessage = !string.Equals(plan.CurrentTierId, target, StringComparison.Ordinal)
            ? $"Your plan changes on {plan.PendingChange?.EffectiveAtUtc.ToLocalTime():d}."
            : $"Your plan is now Belrirel {plan.Plan.Name}.";

        await FinishPlanChangeAsync(context, plan, target);
    }

    private async Task ConfirmSelectionAsync()
    {
        if (LaunchMode == PaywallLaunchMode.SwitchToSale)
        {
            // A second confirm after a finished switch only closes the screen.
            if (_switchCompletedThisSession)
            {
                await TryClose();
                return;
            }

            if (!TryEnsureLaunchAccount())
                return;

            if (IsSwitchMode)
            {
                await SwitchToSale();
                return;
            }

            // The account already holds this switch, so it is recorded as done instead of starting
            // another.
            if (AccountAlreadyHoldsThisSwitch)
                MarkSwitchAlreadyCompleted();

            return;
        }

        if (!TryEnsureLaunchAccount())
            return;

        if (IsPlanChangeSession)
        {
            await ExecutePlanChange(null);
            return;
        }

        if (!string.IsNullOrEmpty(SelectedProductId))
            await PurchaseStripe(SelectedProductId);
    }

#if PENDING_FEATURES // nothing calls it yet; it waits for the mobile halves (README: Left out of the build)
    // Without a snapshot every Play product is offered. With one, only the
    // base plans the account is authorized for are requested and shown.
    private async Task<ICollection<AndroidSubscriptionProduct>> GetAndroidSubscriptionProductsAsync(
        SubscriptionPlansSnapshot? snapshot,
        CancellationToken token)
    {
        if (snapshot is null)
            return await _androidPaymentService.GetSubscriptionProducts(token);

        var catalog = PlanCatalog.From(snapshot.Plans);
        var tiers = snapshot.Tiers
            .Where(tier => catalog is null || catalog.Contains(tier.Id))
            .ToList();
        var authorized = tiers
            .Select(tier => tier.GooglePlayBasePlanId)
            .ToHashSet();

        // A catalog that authorizes no base plan offers nothing, rather than falling back to every
        // product.
        if (catalog is not null && authorized.Count == 0)
            return new List<AndroidSubscriptionProduct>();

        ICollection<AndroidSubscriptionProduct> products;
        // When every authorized base plan is a historical one with no offer, the plain product
        // list is fetched; the filter below still trims it.
        if (authorized.Count > 0
            && authorized.IsSubsetOf(PlayCatalog.HistoricalBasePlanIds)
            && tiers.All(tier => tier.GooglePlayOfferId is null))
        {
            products = await _androidPaymentService.GetSubscriptionProducts(token);
        }
        else
        {
            var basePlans = catalog is not null
                ? tiers.Select(tier => new PlayBasePlan(tier.GooglePlayBasePlanId, tier.GooglePlayOfferId)).ToList()
                : null;
            products = await _androidPaymentService.GetSubscriptionProducts(basePlans, token);
        }

        return catalog is not null
            ? products.Where(product => authorized.Contains(product.BasePlanId)).ToList()
            : products;
    }
#endif

    // A check that does not answer within the wait counts as unknown
    // eligibility, so no trial is offered.
    private async Task<bool?> CheckIntroOfferEligibilityAsync<TError>(
        string store,
        Func<CancellationToken, Task<Result<bool, TError>>> check,
        Action<TError> onFailure,
        CancellationToken token)
    {
        using var timeout = new CancellationTokenSource(IntroOfferEligibilityWait, _timeProvider);
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token);

        try
        {
            var result = await check(linked.Token);
            return result.Match<bool?>(
                isEligible => isEligible,
                error =>
                {
                    onFailure(error);
                    return null;
                });
        }
        catch (OperationCanceledException) when (!token.IsCancellationRequested)
        {
            _logger.LogWarning(
                "{Store} intro offer eligibility check gave no answer within {Wait}; no trial is offered",
                store,
                IntroOfferEligibilityWait);
            return null;
        }
    }
}
