using System.Collections.Concurrent;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Shared.Dialogs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OpenTelemetry.Trace;
using Serilog;
using System.Collections.Immutable;
using System.Diagnostics;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// True only for a launch with no capability and no highlight, a tier in the current plan, and
    /// both cadences resolving to months. For example, current Monthly (1) against a Yearly tier
    /// (12) is true; equal months is false.
    /// </summary>
    private bool IsLongerBillingOfCurrentPlan(SubscriptionTierV2 tier) =>
        _launchContext.Capability is null
            && _launchContext.HighlightPlanKey is null
            && PlanCatalogPolicy.PlanKeyOf(tier) == _currentPlan?.Key
            && CurrentBillingCadence?.Months() is { } current
            && SubscriptionCadenceClassifier.Classify(tier.TierId, tier.Name)
                .Months() is { } longer
            && longer > current;

    /// The plan the paywall opens on for the offer it has to present:
    /// the plan that actually LIFTS the denied limit (and for Free only
    /// while a session can move off it), the plan the launch asked to
    /// highlight, or the first plan that still offers the denial. The
    /// catalog owns the rank comparison; the highlight is only trusted
    /// when it still offers what the limit needs.
    private string? HighlightedPlan(IReadOnlyList<string> offeredPlanKeys)
    {
        if (offeredPlanKeys.Count == 0)
        {
            return null;
        }

        // A First Looks debut is a chosen plan with chosen terms: the
        // switch this session performs EARNS the sale, so the paywall
        // opens on that plan rather than escalating past it.
        if (_launchContext.HighlightPlanKey is { } highlight
            && offeredPlanKeys.Contains(highlight))
        {
            return highlight;
        }

        // A lifting plan is sought only when the catalog, the needed capability and the current
        // plan are all known. The filter keeps the answer within the offered keys.
        if (_planCatalog is not null
            && _launchContext.Capability is { } needed && _currentPlan is not null
            && PlanCatalogPolicy.PlanThatLifts(
                _planCatalog, _currentPlan, needed,
                _launchContext.AccountPlan?.Capabilities,
                IsPlanChangeSession, plan => offeredPlanKeys.Contains(plan.Key)) is { } lifting)
        {
            return lifting.Key;
        }

        // A plan-management session selects the current plan too: its
        // longer cadence is then a real, resolvable switch the user can
        // make, and from that point the escalation rule above applies.
        if (LaunchMode == PaywallLaunchMode.PlanManagement && _currentPlan is not null
            && offeredPlanKeys.Contains(_currentPlan.Key))
        {
            return _currentPlan.Key;
        }

        if (LaunchMode == PaywallLaunchMode.ResubscribeRequired)
        {
            // When resubscribing, the first plan the account is not on is preferred. If every plan
            // is current, the general fallback below is used.
            var offeredPlan = AvailablePlans.FirstOrDefault(plan => !plan.IsCurrent);
            if (offeredPlan is not null)
            {
                return offeredPlan.Key;
            }
        }

        return AvailablePlans.FirstOrDefault()?.Key ?? offeredPlanKeys[0];
    }

    [RelayCommand(CanExecute = nameof(CanSelectPlan))]
    private void SelectPlan(string? planKey)
    {
        // Reselecting the plan already selected is a no-op, so the chosen product is not reset.
        if (planKey is null
            || !CanSelectPlan
            || AvailablePlans.All(p => p.Key != planKey)
            || planKey == SelectedPlanKey)
        {
            return;
        }

        // Prefer the cadence the user is already on inside a plan-management
        // session; otherwise keep the cadence they had highlighted.
        var preferredCadence = IsPlanChangeSession ? CurrentBillingCadence : null;
        preferredCadence ??= SelectedCadence();

        SelectedPlanKey = planKey;
        PublishSelectedPlan(preferredCadence, selectProduct: true);
        EndElapsedSalesOnSelection();
    }

    private SubscriptionCadence? CurrentBillingCadence
    {
        get
        {
            var currentTierId = _launchContext.AccountPlan?.CurrentTierId;
            return currentTierId is null ? null : CadenceOfTier(currentTierId);
        }
    }

    private SubscriptionCadence? SelectedCadence()
    {
        var id = SelectedProductId;
        if (id is null) return null;

        // A mobile product title takes precedence over a tier name when classifying the cadence.
        var title = MobilePlanProducts.FirstOrDefault(p => p.Id == id)?.Title
            ?? SubscriptionTiers.FirstOrDefault(t => t.TierId == id)?.Name;
        return SubscriptionCadenceClassifier.Classify(id, title);
    }

    private void PublishSelectedPlan(SubscriptionCadence? preferredCadence, bool selectProduct)
    {
        // Before the catalog has materialized, the published lists are the
        // fallback universe — they must not be narrowed by the (empty) selection.
        if (!_planCatalogApplied)
        {
            return;
        }

        SelectedProductId = null;
        SubscriptionTiers = _catalogTiers
            .Where(t => OfferedInPlan(t.TierId, SelectedPlanKey))
            .ToList();
        MobilePlanProducts = _catalogMobileProducts
            .Where(p => OfferedInPlan(p.Id, SelectedPlanKey))
            .ToList();

        // The orphan NS sheet must carry exactly what the board offers.
        var mobileIds = MobilePlanProducts.Select(p => p.Id).ToHashSet();
        // Products keeps only ids that the filtered mobile list carries, so it can never offer
        // more than the board does.
        Products = _catalogProducts.Where(p => mobileIds.Contains(p.Id)).ToList();

        OnPropertyChanged(nameof(UncategorizedMobileProducts));
        OnPropertyChanged(nameof(HasUncategorizedMobileProducts));

        if (!selectProduct || IsStripeSwitchSession)
        {
            return;
        }

        // An Unknown cadence never matches. Mobile products are searched before tiers.
        if (preferredCadence is { } cadence and not SubscriptionCadence.Unknown)
        {
            var match = MobilePlanProducts
                    .FirstOrDefault(p => SubscriptionCadenceClassifier.Classify(p.Id, p.Title) == cadence)?.Id
                ?? SubscriptionTiers.FirstOrDefault(t => t.Cadence == cadence)?.TierId;
            if (match is not null)
            {
                SelectedProductId = match;
                return;
            }
        }

        if (MobilePlanProducts.Count > 0 || Products.Count > 0)
        {
            SelectDefaultMobileProduct();
        }
        else
        {
            // This is null when the selected plan offers no tiers.
            SelectedProductId = SubscriptionTiers.FirstOrDefault()?.TierId;
        }
    }

    /// Maps the immutable pre-sale catalog, dropping the sale from rows
    /// the predicate says have ended — so a board re-derived later can
    /// never resurrect a sale that closed in the meantime.
    private void StripSaleFromCatalog(Func<string, PromotionDisplayModel?, bool> gone)
    {
        // The catalog snapshot itself is rewritten, not just the board. Every later
        // PublishSelectedPlan therefore rebuilds rows without the ended sale.
        _catalogTiers = _catalogTiers
            .Select(t => gone(t.TierId, t.Promotion) ? WithoutSale(t) : t)
            .ToList();
        _catalogMobileProducts = _catalogMobileProducts
            .Select(p => gone(p.Id, p.Promotion) ? WithoutSale(p) : p)
            .ToList();
    }

    /// Maps the immutable pre-sale catalog. Both lists are snapshotted from
    /// the Default plan at resolution; every derived sheet is rebuilt from
    /// them, so this is the one place an in-place edit (e.g. attaching the
    /// promotion) may be applied without compounding on the rebuilt board.
    private void MapCatalogMobileProducts(Func<MobilePlanProductDisplay, MobilePlanProductDisplay> map) =>
        _catalogMobileProducts = _catalogMobileProducts.Select(map).ToList();

    /// True when a product id is one the displayed plan actually offers —
    /// a purchase may only ride that plan's own offer, and the board that
    /// was sent must still match what the account is shopping from.
    private bool IsOfferedProduct(string productId)
    {
        // The catalog has not produced an offer plan yet, so the realized
        // tier/product lists are still the catalog-derived fallback (which
        // already honors the lifting-offer rule). Nothing wrongful is
        // droppable until the ledger has been absorbed.
        if (!_planCatalogApplied)
        {
            // Before the catalog is applied, any id passes unless the launch requires a lifting
            // offer. In that case every id is refused.
            return !_launchContext.RequiresLiftingOffer;
        }

        // After the catalog is applied, the id must pass every gate: the lifting-offer set when
        // required, the selected plan, and at least one of the published lists.
        return productId is not null
            && (!_launchContext.RequiresLiftingOffer
                || _offeredTierIds.Contains(productId))
            && InSelectedPlan(productId)
            && (SubscriptionTiers.Any(t => t.TierId == productId)
                || MobilePlanProducts.Any(p => p.Id == productId)
                || Products.Any(p => p.Id == productId));

    }

    private bool PurchaseBlockedByProvider(out string notice)
    {
        notice = string.Empty;
        // Plan-change sessions are never blocked here. Their routing per provider happens in
        // ExecutePlanChange.
        if (IsPlanChangeSession || _launchContext.AccountPlan is not { } snapshot)
        {
            return false;
        }

        // An explicit management provider always wins. Otherwise a store is inferred only for an
        // Active subscription from iOS or Android. Stripe is never inferred from the source.
        var provider = snapshot.ManagementProvider != PlanManagementProvider.None
            ? snapshot.ManagementProvider
            : snapshot.SubscriptionStatus == SubscriptionStatus.Active
                ? snapshot.SubscriptionSource switch
                {
                    SubscriptionSource.AppleAppStore => PlanManagementProvider.AppStore,
                    SubscriptionSource.GooglePlay => PlanManagementProvider.GooglePlay,
                    _ => PlanManagementProvider.None
                }
                : PlanManagementProvider.None;
        if (provider == PlanManagementProvider.None)
        {
            return false;
        }

        notice = provider switch
        {
            PlanManagementProvider.Stripe
                => "Your subscription needs attention. Open Manage billing in Settings to update it.",
            PlanManagementProvider.AppStore
                => "Your subscription is billed by the App Store. Manage it in your App Store subscriptions.",
            PlanManagementProvider.GooglePlay
                => "Your subscription is billed by Google Play. Manage it in Google Play subscriptions.",
            _ => "Your subscription is managed outside the app. Please contact support@app-support.example."
        };
        return true;
    }

    private async Task ExecutePlanChange(string? productIdOverride = null)
    {
        if (!TryEnsureLaunchAccount())
        {
            return;
        }

        // An explicit product id takes precedence over the current selection.
        var productId = productIdOverride ?? SelectedProductId;
        if (string.IsNullOrEmpty(productId) || !IsOfferedProduct(productId))
        {
            return;
        }

        if (_launchContext.AccountPlan is not { } snapshot
            || !PlanManagement.IsChangeableHere(snapshot, DevicePaymentPlatform))
        {
            ShowTransientStatus("Plan changes are unavailable right now. Refresh your account and try again.");
            return;
        }
        switch (snapshot.ManagementProvider)
        {
            case PlanManagementProvider.Stripe:
                await ChangeStripePlan(productId);
                return;
            case PlanManagementProvider.AppStore:
                await PurchaseSubscriptionIosAsync(productId);
                return;
            case PlanManagementProvider.GooglePlay:
                await PurchaseSubscriptionAndroidAsync(productId);
                return;
            // This covers PlanManagementProvider.None and any provider without a change path.
            default:
                ShowTransientStatus("Plan changes are unavailable right now. Refresh your account and try again.");
                return;
        }
    }

    private async Task ChangeStripePlan(string tierId)
    {
        // An ended sale is tapped no further: this build is from before it
        // ended, and the server rejects the switch naming a dead sale (#2479).
        if (RefuseTapOnEndedSale(tierId))
        {
            return;
        }

        if (!TryBeginPurchaseOperation(out var context))
        {
            return;
        }

        var displayedPlan = PlanOf(tierId);
        var planName = _planCatalog?.Find(displayedPlan)?.Name;
        var target = SubscriptionTiers.FirstOrDefault(t => t.TierId == tierId);
        var terms = StripeTermsOf(target);
        // Snapshot the sale this row offered on sale. The server attaches its
        // own long-standing sale or nothing; the application must then cite
        // nothing — never a sale stamp left from an earlier tap.
        var soldUnder = SoldUnder(tierId);
        // This is captured before the prompt so QuoteNoLongerHolds can compare it with the quote
        // as it stands after each await.
        var quoted = PlanChangeQuoteOf(tierId);
        // When the target is in the current plan and its cadence has a period name, the title
        // speaks of the billing period only, not a plan switch.
        var title = displayedPlan == _currentPlan?.Key && BillingPeriodName(target?.Cadence) is { } period
            ? $"Switch to {period} billing?"
            : planName is null ? "Change your plan?" : target?.Cadence switch
            {
                SubscriptionCadence.Monthly => $"Switch to Belrirel {planName} Monthly?",
                SubscriptionCadence.Quarterly => $"Switch to Belrirel {planName} Quarterly?",
                SubscriptionCadence.Annual => $"Switch to Belrirel {planName} Yearly?",
                _ => $"Switch to Belrirel {planName}?"
            };
        var confirmationTitle = title;

        var prompt = await _interactionService.PromptAsync(
            new PromptChoice("Confirm", null, "Cancel"),
            confirmationTitle,
            StripeChangeConfirmationBody(target, terms));
        // Another purchase operation may have taken over while the prompt was open. In that case
        // nothing is completed here, so the newer operation's state is left alone.
        if (!OwnsPurchaseOperation(in context))
        {
            return;
        }
        if (prompt != PromptResult.Accepted)
        {
            CompletePurchaseOperation(in context);
            return;
        }

        // The terms copy is itself a contract. A quote landing under the
        // confirmation — a ticking window closing, the refetch its own
        // expiry triggered reporting the window gone — would otherwise
        // send the change under consequences the user never saw.
        if (QuoteNoLongerHolds(PlanChangeQuoteOf, tierId, quoted, in context)) return;

        StatusMessage = ChangingPlanStatus;
        await TrackSubscriptionSelectedAsync(tierId, "stripe", soldUnder);
        // TrackSubscriptionSelectedAsync is another await, so ownership and the quote are checked
        // again before anything is sent.
        if (!OwnsPurchaseOperation(in context))
        {
            return;
        }
        if (QuoteNoLongerHolds(PlanChangeQuoteOf, tierId, quoted, in context)) return;
        if (!IsPurchaserSignedIn(in context))
        {
            ShowTransientStatus("Plan changes are unavailable right now. Refresh your account and try again.");
            CompletePurchaseOperation(in context);
            return;
        }
        // The paywall answers only once the request is DURABLY journalled —
        // never while the POST is still in flight. A slow successful request
        // must not time out into its reconciliation path and have that copy
        // overwritten by a success line moments later (#596). A terminal
        // outcome before the POST journals still answers through the same
        // task so the interaction cannot hang, and the wait races the queued
        // task so a paywall that stops observing still completes its purchase.
        var requestAnswered = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        var submission = _planChanges.SubmitAsync(
            PlanAction.ChangePlan, tierId, context.Token,
            sent: () => requestAnswered.TrySetResult(),
            confirmedChargeNow: ConfirmsChargeNow(terms));
        // The critical section ends at whichever comes first: the request being answered or the
        // whole submission finishing. A submission that fails before it answers still releases it.
        await RunCriticalAsync(context, async () =>
        {
            await Task.WhenAny(requestAnswered.Task, submission);
            return true;
        });
        // The full outcome is always awaited, even when the critical wait ended early on
        // requestAnswered.
        var outcome = await submission;
        if (!OwnsPurchaseOperation(in context))
        {
            return;
        }
        switch (outcome)
        {
            case PlanChangeOutcome.EarlierChangeAccepted earlier:
                if (!EnsurePurchaserSignedIn(in context))
                {
                    return;
                }
                // The earlier item must reach its OWN terminal first and
                // its activation must succeed. Either way the subscription
                // carries the earlier tier and no one confirmed this one,
                // so this request must never be activated afterwards.
                CompleteAcceptedPurchaseAwaitingRecovery(
                    in context,
                    SubscriptionChangeMessages.ForEarlierChange(
                        earlier, EarlierTargetName(earlier),
                        "Your new plan change was not sent. Close this window and "
                            + "reopen Change plan to confirm your new choice."));
                return;
            case PlanChangeOutcome.Confirmed confirmed:
                var confirmedPlan = confirmed.Plan;
                StatusMessage = ConfirmedPlanChangeStatus(confirmedPlan, tierId, planName);
                await FinishPlanChangeAsync(context, confirmedPlan, tierId);
                return;
            case PlanChangeOutcome.AcceptedPending:
            case PlanChangeOutcome.RefreshPending:
                // Both pending outcomes finish as accepted and awaiting recovery, not as completed
                // purchases.
                CompleteAcceptedPurchaseAwaitingRecovery(
                    in context, SubscriptionChangeMessages.ForUnconfirmed(outcome));
                return;
            default:
                StatusMessage = SubscriptionChangeMessages.ForUnconfirmed(outcome);
                CompletePurchaseOperation(in context);
                return;
        }
    }

    /// The terms copy the user confirms.
    ///
    /// "Free during trial" names the price AFTER the trial, not a free
    /// switch (#694): nothing is charged now, billing starts at
    /// renewal, and the trial end never moves — the copy never said a
    /// date, because the real end only exists once the switch has
    /// been confirmed. The post-trial price follows a limited sale
    /// when that sale is still running; when it is not, the paywall's
    /// own base price is what the switch will bill.
    private static string StripeChangeConfirmationBody(
        SubscriptionTierModel? target, StripeChangeTerms? terms)
    {
        var price = target?.RecurringPriceText;
        var limitedSale = target?.HasLimitedSale == true;

        string? trailingNotice = terms switch
        {
            StripeChangeTerms.TrialFree => null,
            StripeChangeTerms.TrialUpgrade => TrialUpgradeNotice,
            StripeChangeTerms.TrialUncertain => TrialUncertainNotice,
            StripeChangeTerms.ChargedNow => AppliesNowWithChargeNotice,
            StripeChangeTerms.AtPeriodEnd => AppliesAtPeriodEndNotice,
            _ => null
        };

        // For example, a TrialFree row priced "$10/mo" with a limited sale reads "$10/mo after
        // your trial and sale discount." followed by TrialChangeNotice. Without a price, only
        // TrialChangeNotice is shown.
        var head = terms is StripeChangeTerms.TrialFree
            ? price is null ? TrialChangeNotice
                : $"{price} {(limitedSale ? "after your trial and sale discount" : "after your trial")}. {TrialChangeNotice}"
            : price is null ? null
                : (limitedSale ? $"{price} after your sale discount." : $"{price}.");

        // Null parts are dropped before joining. If both are null, the body is an empty string.
        return string.Join(" ", new[] { head, trailingNotice }.OfType<string>());
    }

    /// What a switch DURING a free trial costs. Unmapped never reads free:
    /// the paywall must not claim Stripe's ordering on facts the catalog
    /// cannot prove.

    private StripeChangeTerms? StripeTermsOf(SubscriptionTierModel? target)
    {
        if (!IsAccountTrialing)
        {
            // A null AppliesNow stays null terms. The body then gets no trailing notice, and the
            // submission does not confirm a charge now.
            return AppliesNow(target) switch
            {
                true => StripeChangeTerms.ChargedNow,
                false => StripeChangeTerms.AtPeriodEnd,
                null => null
            };
        }

        // The target's own plan key is preferred. The tier-to-plan map is used only when that key
        // is blank.
        var targetPlanKey = target is null ? null
            : !string.IsNullOrWhiteSpace(target.PlanKey) ? target.PlanKey
            : _planOfTier.GetValueOrDefault(target.TierId);
        // Key AND rank must both resolve; an unproven rank never reads free.
        var targetRank = target?.PlanRank ?? _planCatalog?.Find(targetPlanKey!)?.Rank;

        return ClassifyStripeTrialChange(
            targetPlanKey, targetRank, _currentPlan?.Key, _currentPlan?.Rank) switch
            {
                StripeTrialChangeKind.Free => StripeChangeTerms.TrialFree,
                StripeTrialChangeKind.ChargeNow => StripeChangeTerms.TrialUpgrade,
                _ => StripeChangeTerms.TrialUncertain
            };
    }

    /// <summary>
    /// Same key reads Free whatever the ranks are. Otherwise ranks decide: target 2 against current
    /// 3 is Free, 3 against 2 is ChargeNow. A missing key or rank gives MayChargeNow.
    /// </summary>
    internal static StripeTrialChangeKind ClassifyStripeTrialChange(
        string? targetPlanKey, int? targetRank, string? currentPlanKey, int? currentRank)
    {
        if (string.IsNullOrWhiteSpace(targetPlanKey) || string.IsNullOrWhiteSpace(currentPlanKey))
        {
            return StripeTrialChangeKind.MayChargeNow;
        }
        // Keys compare ordinally, so "Pro" and "pro" count as different plans.
        if (string.Equals(targetPlanKey, currentPlanKey, StringComparison.Ordinal))
        {
            return StripeTrialChangeKind.Free;
        }
        return targetRank is { } target && currentRank is { } current
            ? target <= current ? StripeTrialChangeKind.Free : StripeTrialChangeKind.ChargeNow
            : StripeTrialChangeKind.MayChargeNow;
    }

    /// <summary>
    /// TrialUncertain is treated as a charge now. Only TrialFree, AtPeriodEnd and null terms send
    /// the submission as not charging now.
    /// </summary>
    private static bool ConfirmsChargeNow(StripeChangeTerms? terms) => terms
        is StripeChangeTerms.ChargedNow or StripeChangeTerms.TrialUpgrade or StripeChangeTerms.TrialUncertain;
}
