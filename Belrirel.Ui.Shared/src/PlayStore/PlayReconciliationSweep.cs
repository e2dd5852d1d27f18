using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Errors;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// Transport- and service-neutral recovery of Play purchases that no live caller will settle:
/// it verifies, links and acknowledges PURCHASED rows, and records debt whenever a pass
/// cannot finish.
/// </summary>
public sealed class PlayReconciliationSweep
{
    private readonly IPlayBillingGateway _gateway;
    private readonly AndroidPurchaseAttemptSlot _slot;
    private readonly Action _recordDebt;
    /// <summary>
    /// A mutex used only by ReconcilePendingAttemptAsync.
    /// </summary>
    private readonly SemaphoreSlim _pendingReconciliation = new(1, 1);

    public PlayReconciliationSweep(
        IPlayBillingGateway gateway,
        AndroidPurchaseAttemptSlot slot,
        Action recordDebt)
    {
        _gateway = gateway;
        _slot = slot;
        _recordDebt = recordDebt;
    }

    // Without a ready gateway the sweep cannot query Play; keep the debt so a later wake retries.
    public async Task RunAsync(CancellationToken token)
    {
        if (!_gateway.IsReady) { _recordDebt(); return; }

        // Settle a pending-notified attempt first; its token is skipped below.
        string? alreadyReconciled = await ReconcilePendingAttemptAsync(token).ConfigureAwait(false);

        // A live attempt settles its own purchase; keep the debt and retry on a later wake.
        if (_slot.HasLiveAttempt)
        {
            _recordDebt();
            return;
        }

        // An acknowledgement still pending for the live attempt fails once Play no longer
        // lists its token.
        string? caller;
        // Captured before the query so the rows can be checked for this token.
        string? ackPendingToken = _slot.TryGetAcknowledgePendingToken(out caller) ? caller : null;
        bool ackPendingSeen = false;

        IReadOnlyList<PlayPurchaseRow>? rows = await _gateway.QueryPurchasesAsync(token).ConfigureAwait(false);
        if (rows is null) { _recordDebt(); return; }

        foreach (var row in rows)
        {
            // A row in any state counts as seen, including Pending and Unavailable.
            if (row.PurchaseToken is { Length: > 0 } token0 && token0 == ackPendingToken) ackPendingSeen = true;

            if (row.State == PlayPurchaseState.Unavailable)
            {
                // The debt is recorded, but the remaining rows are still processed.
                _recordDebt();
            }
            else if (row.State == PlayPurchaseState.Purchased)
            {
                var purchaseToken = row.PurchaseToken;
                if (purchaseToken is not { Length: > 0 }) { _recordDebt(); continue; }
                if (purchaseToken == alreadyReconciled) continue; // verified this very pass already

                if (row.IsAcknowledged)
                {
                    // Already acknowledged natively: remember it and settle any attempt waiting on it.
                    _gateway.RememberAcknowledged(purchaseToken);
                    // A no-op unless a live attempt is acknowledge-pending on this token.
                    _slot.TryCompleteAcknowledged(purchaseToken);
                    continue;
                }

                // A live attempt owns this token's verification.
                if (_slot.IsTokenOwnedByLiveAttempt(purchaseToken)) { _recordDebt(); continue; }
                // A purchase started mid-pass stops the whole pass; the remaining rows wait for a
                // later wake.
                if (_slot.HasLiveAttempt) { _recordDebt(); return; }
                await ReconcilePurchasedAsync(row, purchaseToken, token).ConfigureAwait(false);
            }
        }

        // Reached only after the full loop. An early return never fails the attempt from a partial
        // listing.
        if (ackPendingToken is not null && !ackPendingSeen)
        {
            _slot.TryFailAcknowledgePending(ackPendingToken, AndroidPurchaseError.InvalidPurchase());
        }
    }

    /// <summary>
    /// Returns the reviewed token so RunAsync skips it, even when the transition was Ignored or
    /// cancelled. Returns null when nothing was reviewed.
    /// </summary>
    public async Task<string?> ReconcilePendingAttemptAsync(CancellationToken token)
    {
        string? pendingToken;
        // An unlocked pre-check that avoids the semaphore and a query when nothing is pending.
        if (!_slot.TryGetPendingNotifiedToken(out pendingToken))
        {
            return null;
        }

        if (!_gateway.IsReady)
        {
            _recordDebt();
            return null;
        }

        // Serialize pending reconciliation so overlapping passes never classify the same
        // attempt at once.
        await _pendingReconciliation.WaitAsync(token).ConfigureAwait(false);
        // The try starts after WaitAsync, so a cancelled wait never releases a slot it did not
        // take.
        try
        {
            // Re-read after waiting: the attempt may have changed meanwhile.
            if (!_slot.TryGetPendingNotifiedToken(out pendingToken))
            {
                return null;
            }

            IReadOnlyList<PlayPurchaseRow>? rows;
            try
            {
                rows = await _gateway.QueryPurchasesAsync(token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Keep the debt so the next wake retries.
                _recordDebt();
                throw;
            }
            if (rows is null)
            {
                _recordDebt();
                return null;
            }

            // Every row for this exact token participates, so a PURCHASED row is never hidden
            // by an earlier PENDING one.
            var reviewedRows = rows.Where(r => r.PurchaseToken == pendingToken).ToList();

            // Purchased beats any Pending row; no rows at all means Absent.
            var purchased = reviewedRows.FirstOrDefault(r => r.State == PlayPurchaseState.Purchased);
            var snapshotState = purchased is not null ? AndroidPendingPurchaseSnapshotState.Purchased
                : reviewedRows.Count > 0 ? AndroidPendingPurchaseSnapshotState.Pending
                : AndroidPendingPurchaseSnapshotState.Absent;

            // Ignored and CompletedAsCancelled need no further work here.
            switch (_slot.ReconcilePendingSnapshot(pendingToken, snapshotState))
            {
                case AndroidPendingPurchaseTransition.RemainsPending:
                    // Still pending: retry at the worker's next wake.
                    _recordDebt();
                    break;
                case AndroidPendingPurchaseTransition.RequiresVerificationAndAcknowledgement:
                    // Play now reports the purchase: verify, link and acknowledge it.
                    await ReconcilePurchasedAsync(purchased!, pendingToken, token).ConfigureAwait(false);
                    break;
            }

            return pendingToken;
        }
        finally
        {
            _pendingReconciliation.Release();
        }
    }

    /// <summary>
    /// Verify, then link, then acknowledge. Inconclusive steps record debt. Authoritative failures
    /// only fail an acknowledge-pending attempt on this token.
    /// </summary>
    private async Task ReconcilePurchasedAsync(PlayPurchaseRow row, string purchaseToken, CancellationToken token)
    {
        if (row.IsAcknowledged || _gateway.IsKnownAcknowledged(purchaseToken))
        {
            _gateway.RememberAcknowledged(purchaseToken);
            _slot.TryCompleteAcknowledged(purchaseToken);
            return;
        }

        // Declined while a purchase is live or the token is already verifying.
        if (!_slot.TryBeginReconciliationVerification(purchaseToken)) { _recordDebt(); return; }
        try
        {
            var verification = await _gateway.VerifyPurchaseAsync(row, token).ConfigureAwait(false);
            // Any other disposition falls through to linking.
            switch (AndroidPurchaseReconciliationPolicy.ClassifyAcknowledgementVerification(verification))
            {
                case AndroidAcknowledgementVerificationDisposition.AuthoritativelyInvalid:
                    _slot.TryFailAcknowledgePending(purchaseToken, AndroidPurchaseError.InvalidPurchase());
                    return;
                case AndroidAcknowledgementVerificationDisposition.Retry:
                    // Verification was not conclusive: retry on a later wake.
                    _recordDebt();
                    return;
            }

            // Rechecked after each await, because a purchase may begin meanwhile.
            if (_slot.HasLiveAttempt) { _recordDebt(); return; }
            switch (await _gateway.LinkAsync(row, token).ConfigureAwait(false))
            {
                // For a row with no waiting attempt this is a no-op and records no debt.
                case PlayLinkOutcome.NotThisAccount:
                    _slot.TryFailAcknowledgePending(purchaseToken, AndroidPurchaseError.PurchaseNotOwned());
                    return;
                case PlayLinkOutcome.NoAccount:
                case PlayLinkOutcome.Failed:
                    _recordDebt();
                    return;
            }

            if (_slot.HasLiveAttempt) { _recordDebt(); return; }
            if (await _gateway.AcknowledgeAsync(row, token).ConfigureAwait(false)
                is PlayAcknowledgementOutcome.Failed)
            {
                _recordDebt();
                return;
            }

            // Remembered first, so later passes stop early at the IsKnownAcknowledged check.
            _gateway.RememberAcknowledged(purchaseToken);
            _slot.TryCompleteAcknowledged(purchaseToken);
        }
        finally
        {
            // Always releases the claim, including on exceptions. Remove is a no-op if settling
            // already cleared it.
            _slot.EndVerification(purchaseToken);
        }
    }

}
