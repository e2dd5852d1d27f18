namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// The ONE in-flight Google Play purchase. Play bills through a single Android Activity
/// callback, so at most one purchase may have a live completion at a time: a second
/// PurchaseAsync while one is live must surface AlreadyBrowsing rather than orphan the
/// first caller's TaskCompletionSource forever.
///
/// Thread-safety. The BillingClient purchase callback (arbitrary Android thread) races
/// with PurchaseAsync (main thread) and RestoreAsync (background fan-in). Terminal
/// transitions happen inside the lock and completions run after it is released, so exactly
/// one completion path wins.
/// </summary>
public sealed class AndroidPurchaseAttemptSlot
{
    /// <summary>
    /// The most recent attempt. Only TryBegin replaces it, and only once the previous one is
    /// terminal. A terminal attempt stays referenced here until then.
    /// </summary>
    private AndroidPurchaseAttempt? _active;
    private readonly System.Threading.Lock _gate = new();
    /// <summary>
    /// Tokens of settled purchases. Nothing here ever removes them, so a replayed callback or claim
    /// for one is always refused.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> _retiredTokens = new();
    /// <summary>
    /// Tokens with a verification in flight. A false result from Add is the duplicate signal that
    /// every claim relies on.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> _verifying = new();

    public bool TryBegin(
        System.IProgress<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError>? progress,
        out AndroidPurchaseAttempt? attempt) =>
        TryBegin(progress, Belrirel.Ui.Shared.PlayStore.Models.AndroidReplacementBehavior.None, out attempt);

    /// <summary>
    /// Refuses while any non-terminal attempt exists, including one whose acknowledgement is
    /// pending. A terminal attempt is simply overwritten.
    /// </summary>
    public bool TryBegin(
        System.IProgress<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError>? progress,
        Belrirel.Ui.Shared.PlayStore.Models.AndroidReplacementBehavior replacement,
        out AndroidPurchaseAttempt? attempt)
    {
        lock (_gate)
        {
            var live = _active;
            if (live is not null && !live.IsTerminal)
            {
                attempt = null;
                return false;
            }

            attempt = new AndroidPurchaseAttempt(progress, replacement);
            _active = attempt;
            return true;
        }
    }

    // Callback report must not be lost just because it raced TryBegin.
    public bool TryBindToken(string purchaseToken, out AndroidPurchaseAttempt? attempt)
    {
        lock (_gate)
        {
            attempt = null;
            if (_retiredTokens.Contains(purchaseToken)) return false; // a replay of an already-settled purchase
            var live = _active;
            if (live is null || live.IsTerminal) return false;
            // A repeated report of the bound token returns the same attempt. An unbound attempt
            // adopts the first token reported. A different token is refused once one is bound.
            if (live.PurchaseToken == purchaseToken) { attempt = live; return true; }
            if (live.PurchaseToken is null)
            {
                live.PurchaseToken = purchaseToken;
                attempt = live;
                return true;
            }
            return false;
        }
    }

    public bool TryGetActive(out AndroidPurchaseAttempt? attempt)
    {
        lock (_gate)
        {
            var live = _active;
            if (live is not null && !live.IsTerminal)
            {
                attempt = live;
                return true;
            }

            attempt = null;
            return false;
        }
    }

    /// <summary>
    /// Applies only to a Deferred replacement that has no token yet. Nothing is retired, because no
    /// token exists.
    /// </summary>
    public bool TryCompleteAcceptedWithoutPurchase()
    {
        AndroidPurchaseAttempt attempt;
        lock (_gate)
        {
            var live = _active;
            if (live is null || live.IsTerminal || live.Replacement != Models.AndroidReplacementBehavior.Deferred || live.PurchaseToken is not null) return false;
            attempt = live;
            attempt.AcceptedWithoutPurchase = true;
            attempt.IsTerminal = true;
        }
        attempt.Tcs.TrySetResult(Belrirel.Results.Result<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError>.Success());
        return true;
    }

    // Reports the pending state at most once per attempt; the report runs outside the lock.
    public void ReportPending(AndroidPurchaseAttempt attempt)
    {
        // The flag's test-and-set happens under the gate, so only one of several concurrent
        // reports wins. The handler itself never runs while the gate is held.
        lock (_gate)
        {
            if (attempt.PendingNotified)
            {
                return;
            }

            attempt.PendingNotified = true;
        }

        attempt.Progress?.Report(Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError.PurchasePending());
    }

    // Synchronous, top-level body (never an async method) so the lock-held
    // check-and-claim can never have an await suspension point inside it — same
    // shape and rationale as TryBegin.
    public AndroidVerificationClaim TryClaimForVerification(string purchaseToken, out AndroidPurchaseAttempt? attempt)
    {
        lock (_gate)
        {
            attempt = null;
            if (_retiredTokens.Contains(purchaseToken)) return AndroidVerificationClaim.Unowned; // a replay of an already-settled purchase
            var live = _active;
            // No live attempt: nothing in this slot owns the token.
            if (live is null || live.IsTerminal) return AndroidVerificationClaim.Unowned;
            // An attempt bound to another token does not own this one.
            if (live.PurchaseToken is not null && live.PurchaseToken != purchaseToken) return AndroidVerificationClaim.Unowned;
            // A duplicate claim returns the attempt only when it is bound to this exact token.
            // Otherwise the out value stays null.
            if (!_verifying.Add(purchaseToken))
            {
                if (live.PurchaseToken == purchaseToken) attempt = live;
                return AndroidVerificationClaim.AlreadyVerifying;
            }

            // Claiming binds an unbound attempt, the same way TryBindToken does.
            if (live.PurchaseToken is null)
            {
                live.PurchaseToken = purchaseToken;
            }

            attempt = live;
            return AndroidVerificationClaim.Claimed;
        }
    }

    /// <summary>
    /// Claims a Play-reported token for reconciliation. Declined while a live attempt that
    /// has not yet reached its acknowledgement holds the slot; an acknowledge-pending
    /// attempt does not block the claim.
    /// </summary>
    public bool TryBeginReconciliationVerification(string purchaseToken)
    {
        lock (_gate)
        {
            var live = _active;
            // Any live attempt not yet acknowledging blocks the claim, whatever its token. A token
            // already verifying is also refused by Add.
            if (live is not null && !live.IsTerminal && !live.AcknowledgePending) return false;
            return _verifying.Add(purchaseToken);
        }
    }

    /// <summary>
    /// Ignores attempt state entirely; it only deduplicates.
    /// </summary>
    internal bool TryBeginVerification(string purchaseToken)
    {
        lock (_gate)
        {
            return _verifying.Add(purchaseToken);
        }
    }

    /// <summary>
    /// Must follow every successful Add. A token left behind makes later claims return
    /// AlreadyVerifying and keeps Absent snapshots pending.
    /// </summary>
    public void EndVerification(string purchaseToken)
    {
        lock (_gate)
        {
            _verifying.Remove(purchaseToken);
        }
    }

    public void MarkAcknowledgePending(AndroidPurchaseAttempt attempt)
    {
        lock (_gate)
        {
            attempt.AcknowledgePending = true;
        }
    }

    // Worker-only poll for an unsettled acknowledgement whose caller/hook may have died.
    // The local flag stays owned by the live attempt; no behavioral attempt methods run here.
    public bool TryGetAcknowledgePendingToken(out string? purchaseToken)
    {
        lock (_gate)
        {
            var live = _active;
            if (live is not null && !live.IsTerminal && live.AcknowledgePending)
            {
                var token = live.PurchaseToken;
                // A null or empty token yields nothing, even while the acknowledgement is pending.
                if (token is { Length: > 0 })
                {
                    purchaseToken = token;
                    return true;
                }
            }

            purchaseToken = null;
            return false;
        }
    }

    // Worker-only, await-free poll. Only a notified local attempt whose acknowledgement
    // has not started is eligible for Pending-row reconciliation.
    public bool TryGetPendingNotifiedToken(out string? purchaseToken)
    {
        lock (_gate)
        {
            var live = _active;
            if (live is not null && !live.IsTerminal && live.PendingNotified && !live.AcknowledgePending)
            {
                var token = live.PurchaseToken;
                if (token is { Length: > 0 })
                {
                    purchaseToken = token;
                    return true;
                }
            }

            purchaseToken = null;
            return false;
        }
    }

    public AndroidPendingPurchaseTransition ReconcilePendingSnapshot(
        string purchaseToken,
        AndroidPendingPurchaseSnapshotState state)
    {
        AndroidPurchaseAttempt attempt;
        lock (_gate)
        {
            var live = _active;
            // Only the notified, not-yet-acknowledging attempt bound to this exact token is
            // reconciled.
            if (live is null || live.IsTerminal || !live.PendingNotified || live.AcknowledgePending ||
                live.PurchaseToken != purchaseToken)
            {
                return AndroidPendingPurchaseTransition.Ignored;
            }

            switch (state)
            {
                case AndroidPendingPurchaseSnapshotState.Pending:
                    return AndroidPendingPurchaseTransition.RemainsPending;
                case AndroidPendingPurchaseSnapshotState.Purchased:
                    // Set under the gate. From here the attempt no longer counts for
                    // HasLiveAttempt or TryGetPendingNotifiedToken, so the sweep may verify it.
                    live.AcknowledgePending = true;
                    return AndroidPendingPurchaseTransition.RequiresVerificationAndAcknowledgement;
                case AndroidPendingPurchaseSnapshotState.Absent:
                    // A verification already in flight decides the outcome.
                    if (_verifying.Contains(purchaseToken))
                    {
                        return AndroidPendingPurchaseTransition.RemainsPending;
                    }

                    // Play no longer lists the token and nothing is verifying it. The token is
                    // retired and the caller sees UserCancelled.
                    attempt = live;
                    attempt.IsTerminal = true;
                    _retiredTokens.Add(purchaseToken);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        attempt.Tcs.TrySetResult(Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError.UserCancelled());
        return AndroidPendingPurchaseTransition.CompletedAsCancelled;
    }

    public bool TryFailAcknowledgePending(string purchaseToken, Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError error) =>
        TrySettleAcknowledgePending(purchaseToken, error);

    public bool TryCompleteAcknowledged(string purchaseToken) =>
        TrySettleAcknowledgePending(
            purchaseToken,
            Belrirel.Results.Result<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError>.Success());

    // Settles the live attempt only while its acknowledgement is pending for this exact token.
    private bool TrySettleAcknowledgePending(string purchaseToken, Belrirel.Results.Result<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError> outcome)
    {
        AndroidPurchaseAttempt attempt;
        lock (_gate)
        {
            // Never let a stale or future caller complete a different purchase.
            var live = _active;
            // Stale, terminal, not-yet-acknowledging or other-token attempts all return false
            // without touching anything.
            if (live is null || live.IsTerminal || !live.AcknowledgePending || live.PurchaseToken != purchaseToken)
            {
                return false;
            }

            attempt = live;
            attempt.IsTerminal = true;
            // Retiring the token makes later replays return false or Unowned.
            _retiredTokens.Add(purchaseToken);
            _verifying.Remove(purchaseToken);
        }

        attempt.Tcs.TrySetResult(outcome);
        return true;
    }

    public void Complete(AndroidPurchaseAttempt attempt, string? purchaseToken, Belrirel.Results.Result<Belrirel.Ui.Shared.PlayStore.Errors.AndroidPurchaseError> result)
    {
        lock (_gate)
        {
            // An explicit token wins over the bound one. If both are null, nothing is retired.
            var token = purchaseToken ?? attempt.PurchaseToken;
            if (token is not null)
            {
                _retiredTokens.Add(token);
                _verifying.Remove(token);
            }

            // Terminal flips inside the lock, before the completion runs: a continuation that
            // synchronously opens the next buy's attempt must never observe this one as still live.
            attempt.IsTerminal = true;
        }

        // TrySetResult is a no-op once the task has completed, so the first settle's result
        // stands.
        attempt.Tcs.TrySetResult(result);
    }

    // The caller gave up waiting; the attempt stops blocking new purchases.
    public void Abandon(AndroidPurchaseAttempt attempt)
    {
        lock (_gate)
        {
            attempt.IsTerminal = true;
        }

        // A no-op if a result was already set.
        attempt.Tcs.TrySetCanceled();
    }

    internal bool IsTokenRetired(string purchaseToken)
    {
        lock (_gate)
        {
            return _retiredTokens.Contains(purchaseToken);
        }
    }

    // True only while a live attempt that has not reached its acknowledgement holds this token.
    public bool IsTokenOwnedByLiveAttempt(string purchaseToken)
    {
        lock (_gate)
        {
            var live = _active;
            // An acknowledge-pending attempt is excluded so the sweep can finish its
            // acknowledgement.
            return live is not null && !live.IsTerminal && !live.AcknowledgePending && live.PurchaseToken == purchaseToken;
        }
    }

    // Pure read under the gate; no gateway call, no event, no await.
    public bool HasLiveAttempt
    {
        get
        {
            lock (_gate)
            {
                var live = _active;
                return live is not null && !live.IsTerminal && !live.AcknowledgePending;
            }
        }
    }
}
