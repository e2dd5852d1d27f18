namespace Belrirel.Ui.Features.Paywall;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Threading;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;

public partial class PaywallViewModel
{
    /// <summary>
    /// Every property derived from sale state is listed here; a new one that is not added keeps a
    /// stale binding.
    /// </summary>
    private void RaiseSaleStateChanged()
    {
        OnPropertyChanged(nameof(IsSaleMode));
        OnPropertyChanged(nameof(IsSwitchMode));
        OnPropertyChanged(nameof(IsSwitchUnavailable));
        OnPropertyChanged(nameof(ShowSaleHeader));
        OnPropertyChanged(nameof(SaleHeadline));
        OnPropertyChanged(nameof(SaleTermsText));
        OnPropertyChanged(nameof(HasSaleTerms));
        OnPropertyChanged(nameof(PrimaryCtaText));
        OnPropertyChanged(nameof(FreeTrialCtaText));
        OnPropertyChanged(nameof(CanExecutePrimaryAction));
        OnPropertyChanged(nameof(ShowFreeTrialButton));
        OnPropertyChanged(nameof(ShowPlanSelectionContent));
        RaiseSlideChipChanged();
        OnPropertyChanged(nameof(ShowStripeSwitchInformation));
        OnPropertyChanged(nameof(ShowSelectableStripePlans));
        ExecutePrimaryActionCommand.NotifyCanExecuteChanged();
    }

    // One open is one sale session. A paywall reused after a closed session must not
    // inherit the previous session's quotes or timers.
    private void ResetSaleSession(PaywallLaunchMode mode)
    {
        StopCountdown();
        _livePromotions = [];
        _uniformPromotion = null;
        _switchPromotion = null;
        Promotion = null;
        _mobileTiers = [];
        _expiryRefreshedFor.Clear();
        _reportedUnlistedSaleOffers.Clear();
        _retiredQuotesAwaitStoreListing = false;
        _expiryRefreshPending = false;
        _saleFallbackUsed = false;
        _switchCompletedThisSession = false;
        _switchTerminal = false;
        _terminalNotice = string.Empty;
        _terminalPromotionId = null;
        _serverFreeTrialEligible = false;
        CountdownText = null;
        LaunchMode = mode;
        RaiseTrialSectionVisibilityChanged();
    }

    internal void ApplySaleSnapshot(SubscriptionPlansSnapshot snapshot)
    {
        _livePromotions = snapshot.LivePromotions;
        // A catalog that names per-plan sales has no uniform sale, even if it also carries a
        // single promotion.
        _uniformPromotion = snapshot.Promotions is null ? snapshot.Promotion : null;
        _switchPromotion = LaunchMode == PaywallLaunchMode.SwitchToSale
            ? snapshot.PromotionForPlan(_userSessionManager.GetPlanKey())
            : null;
        if (_switchPromotion is { } switchPromotion)
        {
            // Kept apart from _switchPromotion, which EndPromotions clears, so the terminal
            // analytics still carry the promotion id.
            _terminalPromotionId = switchPromotion.Id;
        }
        // The eligibility answer ships with this very catalog read.
        _serverFreeTrialEligible = snapshot.IsFreeTrialEligible;
        StripSaleNotSoldBy(snapshot);
        RetireQuotesWithdrawnBy(snapshot);
        SyncPromotion();
        UpdateCountdown();
        if (_livePromotions.Count > 0)
        {
            StartCountdown();
        }

        // The completed check runs first and requires a non-terminal switch, so a switch is marked
        // either completed or unavailable, never both.
        if (AccountAlreadyHoldsThisSwitch)
        {
            MarkSwitchAlreadyCompleted();
        }
        else
        {
            MarkSwitchTerminalIfUnavailable("sale_unavailable");
        }

        RaiseSaleStateChanged();
    }

    // A switch with no sale to sell never becomes purchasable: the honest state is
    // "no longer available".
    private void MarkSwitchTerminalIfUnavailable(string terminalState)
    {
        // Idempotent: once terminal, later ticks and snapshots repeat neither the notice nor the
        // SwitchFailed event.
        if (_switchTerminal || !IsSwitchUnavailable)
        {
            return;
        }

        _switchTerminal = true;
        _terminalNotice = SaleNoLongerAvailableNotice;
        // A rejected launch account keeps its own status; the terminal notice is still stored and
        // shown by the reload's loader status.
        if (!_launchAccountRejected)
        {
            StatusMessage = _terminalNotice;
        }

        var snapshot = new System.Collections.Generic.Dictionary<string, string>
        {
            ["terminal_state"] = terminalState
        };
        if (_terminalPromotionId is { } terminalPromotion)
        {
            snapshot["promotion_id"] = terminalPromotion.ToString();
        }

        TryTrackAsync(PaywallAction.SwitchFailed, snapshot, stampSelectedPlanPromotion: false);
    }

    // The account already holds this exact switch: the already-completed notice is shown
    // instead of another purchase.
    private void MarkSwitchAlreadyCompleted()
    {
        _switchTerminal = true;
        _terminalNotice = SwitchAlreadyCompletedNotice;
        if (!_launchAccountRejected)
        {
            StatusMessage = _terminalNotice;
        }

        RaiseSaleStateChanged();
    }

    // Returns true when this procedure has reached its own ending.
    private bool SwitchNoLongerOffered(in PurchaseOperationContext context)
    {
        if (AccountAlreadyHoldsThisSwitch)
        {
            MarkSwitchAlreadyCompleted();
        }
        else
        {
            UpdateCountdown();
            // A switch that is still sellable returns false with the purchase operation left open
            // for the caller.
            if (IsSwitchMode)
            {
                return false;
            }

            UpdateCountdown();
        }
        // Every ending path closes the purchase operation here, so the caller must only return.
        CompletePurchaseOperation(context);
        return true;
    }

    /// <summary>
    /// Excludes a switch finished in this session and one already terminal, so the completed notice
    /// is raised at most once.
    /// </summary>
    private bool AccountAlreadyHoldsThisSwitch =>
        LaunchMode == PaywallLaunchMode.SwitchToSale
        && HasFreshSale
        && !_switchTerminal
        && !_switchCompletedThisSession
        && Promotion is { } promotion
        && UserConfig.Settings.Paywall.HasCompletedSwitch(_userSessionManager.GetUserId(), promotion.Id);

    private void StartCountdown()
    {
        try
        {
            // Constructing a DispatcherTimer throws once the dispatcher has shut down; the
            // label then stays absent.
            if (_countdownTimer is null)
            {
                _countdownTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                // The handler is attached only when the timer is created, so restarting never
                // stacks handlers.
                _countdownTimer.Tick += (_, _) => UpdateCountdown();
            }

            _countdownTimer.Start();
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Countdown timer unavailable");
        }
    }

    private void StopCountdown() => _countdownTimer?.Stop();

    internal void TickCountdown() => UpdateCountdown();

    private void UpdateCountdown()
    {
        var now = UtcNow;
        // A sale ends at EndsAt itself. The list is materialized because EndPromotions replaces
        // _livePromotions.
        var ended = _livePromotions.Where(promotion => now >= promotion.EndsAt).ToList();
        if (ended.Count > 0)
        {
            // Elapsed on the device's own clock first; the recomputed prices are the
            // honest display until the service confirms the closure.
            EndPromotions(ended);
        }

        RefreshCountdownText();
        // Once every sale is gone the timer has nothing left to drive. It stays armed
        // while a live sale remains.
        if (_livePromotions.Count == 0)
        {
            StopCountdown();
        }
    }

    // Selecting a plan must only ever show a live price, so a sale window that elapsed
    // while the screen sat open reconciles first.
    private void EndElapsedSalesOnSelection()
    {
        // After the session ends, selection neither ends sales nor starts a reload.
        if (_sessionEnded)
        {
            return;
        }

        UpdateCountdown();
    }

    private void RefreshCountdownText()
    {
        var remaining = Promotion is { } promotion
            ? promotion.EndsAt - UtcNow
            : TimeSpan.Zero;
        // An expired or absent promotion hides the label rather than showing a negative time.
        if (remaining <= TimeSpan.Zero)
        {
            CountdownText = null;
            return;
        }

        // Hours is 0–23, so days are shown separately. For example, 1 day 2 h 3 min 4 s gives "1d
        // 02:03:04", and 2 h 3 min 4 s gives "02:03:04".
        CountdownText = remaining.Days > 0
            ? $"{remaining.Days}d {remaining.Hours:D2}:{remaining.Minutes:D2}:{remaining.Seconds:D2}"
            : $"{remaining.Hours:D2}:{remaining.Minutes:D2}:{remaining.Seconds:D2}";
    }

    // With no sale there is no discounted quote either.
    private static SubscriptionTierModel WithoutSale(SubscriptionTierModel tier)
        => tier with
        {
            SaleDisplayPrice = null,
            SaleRedeemUrl = null,
            Promotion = null
        };

    // The same absence of a sale on a mobile plan card.
    private static MobilePlanProductDisplay WithoutSale(MobilePlanProductDisplay display)
        => WithoutSaleQuote(display) with { Promotion = null };

    /// <summary>
    /// Clears the quote, including the trial-variant flag, but keeps Promotion; WithoutSale also
    /// drops that.
    /// </summary>
    private static MobilePlanProductDisplay WithoutSaleQuote(MobilePlanProductDisplay display)
        => display with
        {
            SaleFormattedPrice = null,
            SaleOfferId = null,
            SaleOfferToken = null,
            SaleOfferIsTrialVariant = false,
            SalePriceDescription = null,
            SaleRedeemUrl = null
        };

    // A sale card must never render an expired discount, however it came to be produced.
    private MobilePlanProductDisplay WithLiveSaleOnly(MobilePlanProductDisplay display)
        => Live(display.Promotion ?? _uniformPromotion) is not null
            ? display
            : WithoutSale(display);

    // Reverts every tile whose quote is gone. `gone` is the predicate.
    private void StripSale(Func<string, PromotionDisplayModel?, bool> gone)
    {
        StripSaleFromCatalog(gone);

        // Called on the UI thread, while bindings read SubscriptionTiers on it.
        var tiers = SubscriptionTiers.Select(t => gone(t.TierId, t.Promotion) ? WithoutSale(t) : t).ToList();
        // Records compare by value, so the list is replaced only when a tile actually lost its
        // quote.
        if (!tiers.SequenceEqual(SubscriptionTiers))
        {
            SubscriptionTiers = tiers;
        }

        var products = MobilePlanProducts.Select(p => gone(p.Id, p.Promotion) ? WithoutSale(p) : p).ToList();
        if (!products.SequenceEqual(MobilePlanProducts))
        {
            MobilePlanProducts = products;
        }

        RefreshPlanSaleTags();
    }

    // A plan's quote stays only while its sale is live and, where the catalog names
    // per-plan sales, while that plan is still sold under the sale it carries.
    private void StripSaleNotSoldBy(SubscriptionPlansSnapshot snapshot)
    {
        // Null when the catalog names no per-plan sales. With duplicate tier ids, the first entry
        // decides.
        var soldUnder = snapshot.Promotions is null
            ? null
            : snapshot.Tiers
                .GroupBy(t => t.TierId, StringComparer.Ordinal)
                .ToDictionary(g => g.Key, g => snapshot.PromotionOf(g.First())?.Id, StringComparer.Ordinal);

        // A quote is gone when neither its own sale nor the uniform sale is live. Where the
        // catalog names per-plan sales, it is also gone when the plan is now sold under a
        // different sale or is missing. For example, a card carrying sale 7 whose plan the
        // snapshot now sells under sale 9 is stripped.
        StripSale((id, carried) =>
            Live(carried ?? _uniformPromotion) is null
            || (soldUnder is not null && carried is not null
                && !(soldUnder.TryGetValue(id, out var under) && under == carried.Id)));
    }

    // A priced offer that no longer exists in this catalog snapshot must no longer be
    // buyable: its quote is retired and the catalog waits for the store listing.
    private void RetireQuotesWithdrawnBy(SubscriptionPlansSnapshot snapshot)
    {
        var tiers = snapshot.Tiers.GroupBy(t => t.TierId, StringComparer.Ordinal)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);
        // Returns before touching the flag, so a snapshot with nothing withdrawn never clears an
        // earlier retirement.
        if (!_catalogMobileProducts.Any(p => QuoteWithdrawnBy(snapshot, tiers, p))
            && !MobilePlanProducts.Any(p => QuoteWithdrawnBy(snapshot, tiers, p)))
        {
            return;
        }

        // Set before the cards are rewritten, and only when at least one quote is withdrawn.
        _retiredQuotesAwaitStoreListing = true;
        MapCatalogMobileProducts(p => !QuoteWithdrawnBy(snapshot, tiers, p) ? p : WithoutSale(p));
        var products = MobilePlanProducts.Select(p => !QuoteWithdrawnBy(snapshot, tiers, p) ? p : WithoutSale(p)).ToList();
        if (!products.SequenceEqual(MobilePlanProducts))
        {
            MobilePlanProducts = products;
        }

        RefreshPlanSaleTags();
    }

    private bool QuoteWithdrawnBy(
        SubscriptionPlansSnapshot snapshot,
        IReadOnlyDictionary<string, SubscriptionTierV2> tiers,
        MobilePlanProductDisplay card)
    {
        var offerId = card.SaleOfferId;
        // A card with no sale offer, or whose plan is absent from this snapshot, is never treated
        // as withdrawn here.
        if (offerId is null || !tiers.TryGetValue(card.Id, out var tier))
        {
            return false;
        }

        // A trial variant is withdrawn once the account is no longer eligible or its offer
        // id no longer matches; an ordinary quote once its offer id no longer matches.
        var trialOfferId = IsIosProbe.Invoke() ? null : tier.SaleTrialOfferId;
        // A plan that names no offer at all leaves the card's quote in place.
        if (tier.SaleOfferId is null && trialOfferId is null)
        {
            return false;
        }

        return card.SaleOfferIsTrialVariant
            ? !snapshot.IsFreeTrialEligible || !string.Equals(offerId, trialOfferId, StringComparison.Ordinal)
            : !string.Equals(offerId, tier.SaleOfferId, StringComparison.Ordinal);
    }

    private void EndPromotions(IReadOnlyList<PromotionDisplayModel> ended, string terminalState = "sale_expired")
    {
        if (ended.Count == 0)
        {
            return;
        }

        var endedIds = ended.Select(p => p.Id).ToHashSet();
        // The switch promotion is consumed and the terminal state keeps its id.
        if (_switchPromotion is { } switchPromotion && endedIds.Contains(switchPromotion.Id))
        {
            _terminalPromotionId = switchPromotion.Id;
            _switchPromotion = null;
        }
        var uniformEnded = _uniformPromotion is { } uniform && endedIds.Contains(uniform.Id);
        if (uniformEnded)
        {
            _uniformPromotion = null;
        }

        _livePromotions = _livePromotions.Where(p => !endedIds.Contains(p.Id)).ToList();

        // Groups that stay tied to a still-live sale keep it, even when one group's window
        // closed before another's: a group whose own state named the ended sale loses it,
        // a group whose state named a different live sale - and a uniform sale that outlives
        // a closed per-group one - stays discounted. Reverting by the live set alone would
        // strip the group belonging to the sale that is still running.
        StripSale((_, carried) =>
            uniformEnded || carried is { } owner && endedIds.Contains(owner.Id));

        SyncPromotion();
        RefreshCountdownText();
        if (_livePromotions.Count == 0)
        {
            StopCountdown();
        }

        if (AccountAlreadyHoldsThisSwitch)
        {
            MarkSwitchAlreadyCompleted();
        }
        else
        {
            MarkSwitchTerminalIfUnavailable(terminalState);
        }

        RaiseSaleStateChanged();

        // Each promotion id triggers at most one reload per session, so later ticks or a 409 for a
        // sale already ended do not reload again. The set is cleared only by ResetSaleSession.
        var newlyEnded = false;
        foreach (var id in endedIds)
        {
            newlyEnded |= _expiryRefreshedFor.Add(id);
        }

        if (!newlyEnded)
        {
            return;
        }

        // While a purchase runs, the reload is deferred by the flag, never dropped.
        if (IsPurchasing)
        {
            // Deferred until the purchase settles, never dropped.
            _expiryRefreshPending = true;
            return;
        }

        // The current status is passed along for restoring only while an accepted purchase awaits
        // recovery.
        var refresh = RefreshTiersAfterExpiryAsync(_sessionId, _acceptedPurchaseAwaitingRecovery ? StatusMessage : null);
        LastExpiryRefresh = refresh;
    }

    // The reload may not keep the product the customer chose. Only a still-offered choice
    // is kept, and nothing is kept while the customer is already acting on a product.
    private async Task RefreshTiersAfterExpiryAsync(
        Guid owningSessionId,
        string? statusToRestore = null,
        bool restoreAsTransient = false)
    {
        // Captured before the first await. A purchase begun during the reload changes the counter,
        // and then the old status is not restored over it.
        var selected = SelectedProductId;
        var operationsBegun = _purchaseOperationsBegun;
        try
        {
            if (IsIosProbe.Invoke())
            {
                await LoadIosProducts(_cts.Token);
            }
            else if (IsAndroidProbe.Invoke())
            {
                await LoadAndroidProducts(_cts.Token);
            }
            else
            {
                await LoadStripeSubscriptionPlans(_cts.Token);
            }

            // Runs only after a successful load; on failure the reloaded lists stay as loaded and
            // the selection is not touched.
            KeepSelectionAfterReload(owningSessionId, selected);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Tier refresh after sale expiry failed");
        }
        finally
        {
            // A reload that finishes after this session ended or was replaced leaves the screen
            // alone.
            if (owningSessionId == _sessionId && !_sessionEnded)
            {
                if (_switchTerminal)
                {
                    // A reload cannot resurrect a retired sale or a completed switch, so
                    // the message the screen ended on holds.
                    SetLoaderStatus(_terminalNotice);
                }
                else if (statusToRestore is { Length: > 0 }
                         && operationsBegun == _purchaseOperationsBegun
                         && !IsPurchasing
                         && !_launchAccountRejected)
                {
                    if (restoreAsTransient)
                    {
                        ShowTransientStatus(statusToRestore);
                    }
                    else
                    {
                        StatusMessage = statusToRestore;
                    }
                }
            }
        }
    }

    private void KeepSelectionAfterReload(Guid owningSessionId, string? selected)
    {
        // Nothing is restored when the reload kept the choice, the session changed or ended, a
        // purchase is running, or this is a Stripe switch session.
        if (selected is null || selected == SelectedProductId || owningSessionId != _sessionId
            || _sessionEnded || IsPurchasing || IsStripeSwitchSession)
        {
            return;
        }

        // The old choice must exist in the reloaded lists and still be offered.
        if ((SubscriptionTiers.Any(t => t.TierId == selected)
             || MobilePlanProducts.Any(p => p.Id == selected))
            && IsOfferedProduct(selected))
        {
            SelectedProductId = selected;
        }
    }

    private async Task SwitchStripeTrialToSale()
    {
        if (Promotion is not { } promotion)
        {
            return;
        }

        if (!TryBeginPurchaseOperation(out var context))
        {
            return;
        }

        StatusMessage = "Switching to the sale price...";
        await TrackSubscriptionSelectedAsync("trial-to-sale", "stripe", promotion);
        if (!EnsurePurchaserSignedIn(context) || context.UserId is not { } purchaser)
        {
            return;
        }

        // Checked again after the awaits above, since the sale may have ended or been completed
        // meanwhile.
        if (SwitchNoLongerOffered(context))
        {
            return;
        }

        var result = await RunCriticalAsync(context, () =>
            _salesApiClient.SwitchTrialToSaleAsync(purchaser, promotion.Id, context.Token));

        if (result.IsError)
        {
            // An operation that no longer owns the purchase leaves status and state to the one
            // that does.
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            // A conflict means the sale is gone, so it is ended locally as expired.
            if ((int?)result.Error.StatusCode == 409)
            {
                StatusMessage = SaleNoLongerAvailableNotice;
                EndPromotions([promotion], "sale_expired");
                await TrackSwitchFailedAsync("stripe", "conflict");
            }
            else
            {
                ShowTransientStatus("Could not switch to the sale price. Please try again later.");
                await TrackSwitchFailedAsync("stripe", "api_error");
                _logger.LogError(
                    result.Error.Exception, "Trial-to-sale failed: {Details} {StatusCode}",
                    result.Error.Details, result.Error.StatusCode);
            }

            EndFailedSwitch(context);
            return;
        }

        if (!result.Value.Converted)
        {
            if (!OwnsPurchaseOperation(context))
            {
                return;
            }

            ShowTransientStatus("The switch could not be completed.");
            await TrackSwitchFailedAsync("stripe", "not_converted");
            EndFailedSwitch(context);
            return;
        }

        await RecordAcceptedSwitchAsync(context, promotion.Id, "stripe");
        // Sign-in is rechecked after each await, since the purchaser may sign out meanwhile.
        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        await DispatchRefreshTokenAfterAcceptedSwitch();
        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        StatusMessage = "You're on the sale price!";
        // Set before the pause, so the result stands even if the screen closes another way.
        _result = true;
        RaiseSaleStateChanged();
        // Leaves the success message visible before the screen closes.
        await Task.Delay(1500);
        if (!EnsurePurchaserSignedIn(context))
        {
            return;
        }

        await TryClose();
        CompletePurchaseOperation(context);
    }

    private void EndFailedSwitch(in PurchaseOperationContext context)
    {
        if (EnsurePurchaserSignedIn(context))
        {
            CompletePurchaseOperation(context);
        }
    }

    // A card sells the switch when its sale price belongs to the switch promotion.
    private bool SellsTheSwitch(MobilePlanProductDisplay display, PromotionDisplayModel switchPromotion)
        => display.HasSalePrice
            && PromotionOfOffer(display.Id)?.Id == switchPromotion.Id;

    /// <summary>
    /// On Android, a card also needs a Play offer token to buy the switch.
    /// </summary>
    private bool BuysTheSwitch(
        MobilePlanProductDisplay display, PromotionDisplayModel switchPromotion, bool needsPlayToken)
        => IsOfferedProduct(display.Id)
           && SellsTheSwitch(display, switchPromotion)
           && (!needsPlayToken || display.SaleOfferToken is not null);

    private bool AnyCardBuysTheSwitch(PromotionDisplayModel switchPromotion, bool needsPlayToken)
        => MobilePlanProducts.Any(p => BuysTheSwitch(p, switchPromotion, needsPlayToken));

    // The ordinary card keeps its own selection only when it buys the switch itself or no
    // card does. `null` keeps the ordinary card.
    private string? SwitchDefaultInsteadOf(string? ordinary)
    {
        if (!IsSwitchMode || Promotion is not { } promotion)
        {
            return null;
        }

        var needsPlayToken = IsAndroidProbe.Invoke();
        var ordinaryCard = ordinary is null
            ? null
            : MobilePlanProducts.FirstOrDefault(p => p.Id == ordinary);
        // The ordinary choice is kept when it buys the switch itself.
        if (ordinaryCard is not null && BuysTheSwitch(ordinaryCard, promotion, needsPlayToken))
        {
            return null;
        }

        // Null when no card buys the switch, which keeps the ordinary card.
        return MobilePlanProducts.FirstOrDefault(p => BuysTheSwitch(p, promotion, needsPlayToken))?.Id;
    }
}
