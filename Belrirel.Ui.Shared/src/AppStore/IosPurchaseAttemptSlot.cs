using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// The single home of an iOS purchase attempt's state. One attempt at a
/// time; <see cref="IosPurchaseBilling"/> answers the single threaded
/// <see cref="IosPurchaseAttempt.Task"/> at exactly one place, under the
/// same lock that retires the attempt. Structural decisions about the
/// slot live here as testable methods, because the slot is what every
/// lifecycle bug in this file is about.
/// </summary>
public sealed class IosPurchaseAttemptSlot
{
    /// <summary>
    /// One lock guards every field below, and every check-and-change on the slot happens inside a
    /// single scope of it.
    /// </summary>
    private readonly Lock _gate = new();
    /// <summary>
    /// Ordinal comparison. Retired identifiers outlive their handles, because a redelivered
    /// transaction can arrive with a new handle but the same identifier.
    /// </summary>
    private readonly HashSet<string> _retiredTransactionIdentifiers = new(StringComparer.Ordinal);
    /// <summary>
    /// Handles with an unfinished() query in flight. A handle's second claim fails until
    /// EndVerification or retirement removes it.
    /// </summary>
    private readonly HashSet<nint> _verifying = [];
    private readonly HashSet<nint> _detached = [];

    /// <summary>
    /// Assigned only by TryBegin and never reset to null, so a terminal attempt stays here for
    /// diagnostics until the next claim replaces it.
    /// </summary>
    private IosPurchaseAttempt? _active;

    /// <summary>
    /// Claim the slot for a new attempt. <c>False</c> when another attempt
    /// holds it — a double claim must fail, not steal another attempt's
    /// answer.
    /// </summary>
    public bool TryBegin( string productId, out IosPurchaseAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            // Only IsTerminal frees the slot. An attempt that is answered but not terminal still
            // blocks a new claim.
            if ( _active is { IsTerminal: false } )
            {
                attempt = null!;
                return false;
            }

            attempt = new IosPurchaseAttempt( productId );
            _active = attempt;
            return true;
        }
    }

    /// <summary>
    /// Bind a transaction delivered by <c>transactionUpdates</c> to the
    /// active attempt, trying every refusal before any has had an effect.
    /// A retired identifier is refused BEFORE the detached check: a
    /// transaction that was answered and later left the queue has a new
    /// handle, and the retiry would otherwise find it neither detached nor
    /// matching the BOUND handle and overwrite the answer.
    /// </summary>
    public bool TryBindTransaction( nint transactionHandle, string? transactionIdentifier, string productId, out IosPurchaseAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            attempt = null!;

            // A null or empty identifier skips the retired check, so only the handle rules below
            // can refuse it.
            if ( transactionIdentifier is { Length: > 0 } identifier
                 && _retiredTransactionIdentifiers.Contains( identifier ) )
            {
                return false;
            }

            if ( _detached.Contains( transactionHandle ) )
            {
                return false;
            }

            var active = _active;
            if ( active is null || active.IsTerminal )
            {
                // The matching attempt has gone: an AsyncEnumerable replay
                // from an earlier listener, or a redelivery the slot already
                // refused. Not current business.
                return false;
            }

            // A redelivery of the handle already bound returns the same attempt instead of
            // refusing it.
            if ( active.TransactionHandle == transactionHandle )
            {
                attempt = active;
                return true;
            }

            // Handle 0 means not yet bound. The first transaction for the attempt's product claims
            // it, and a transaction for any other product is refused.
            if ( active.TransactionHandle == 0 && productId == active.ProductId )
            {
                active.TransactionHandle = transactionHandle;
                attempt = active;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Begin an <c>unfinished()</c> query. <c>False</c> when one is already
    /// in flight for this handle — a concurrent query we redelivered — so
    /// the caller can cancel the duplicate's unit.
    /// </summary>
    public bool TryBeginVerification( nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            // HashSet.Add returns false for a handle already present, which is the duplicate
            // signal.
            return _verifying.Add( transactionHandle );
        }
    }

    /// <summary>Release an <c>unfinished()</c> query's claim on the handle.</summary>
    public void EndVerification( nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            _verifying.Remove( transactionHandle );
        }
    }

    /// <summary>
    /// Report that StoreKit accepted the charge but money has not moved
    /// (PIX, boleto, Family Sharing awaiting approval). The caller KEEPS the
    /// StoreKit transaction — unfinished, with its unit alive — so the queue
    /// re-delivers it once the outcome resolves; the attempt ends so the user is
    /// unblocked now.
    /// </summary>
    public void ReportAcceptedPendingVerification( IosPurchaseAttempt attempt )
    {
        // Takes no lock and leaves IsTerminal unset, so the attempt keeps the slot after this
        // answer. Only the first answer delivered to the task counts.
        attempt.Tcs.TrySetResult( IosPurchaseError.PurchaseAcceptedPendingVerification() );
    }

    /// <summary>Report the answer a verification produced. <c>False</c> when one another path got there first.</summary>
    public bool ReportVerified( IosPurchaseAttempt attempt )
    {
        return attempt.Tcs.TrySetResult( Result<IosPurchaseError>.Success() );
    }

    /// <summary>
    /// Retire the attempt and deliver the given answer, without retiring
    /// any transaction.
    /// </summary>
    public void Release( IosPurchaseAttempt attempt, Result<IosPurchaseError> result )
    {
        using ( _gate.EnterScope() )
        {
            // Marked terminal under the lock before the answer is set, so a reader under the lock
            // never sees an answered attempt that still looks live.
            attempt.IsTerminal = true;
        }

        attempt.Tcs.TrySetResult( result );
    }

    /// <summary>
    /// Report a <c>Pending.deferred</c>. The transaction — already
    /// <c>App.Detach</c>ed by the caller — is remembered here by handle so
    /// a redelivery is refused without a closed slot being reopened, and
    /// the attempt is answered <c>AwaitingApproval</c> after the same lock
    /// that retires it.
    /// </summary>
    public void ReportDeferred( IosPurchaseAttempt attempt, nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            attempt.IsTerminal = true;
            _detached.Add( transactionHandle );
        }

        attempt.Tcs.TrySetResult( IosPurchaseError.AwaitingApproval() );
    }

    /// <summary>
    /// Decide whether a delivered transaction still needs a verdict — the
    /// listener's only gate, in one place so <c>transactionUpdates</c> and
    /// <c>unfinished()</c> cannot disagree. True while any part of the
    /// current attempt's loop is still alive: a request mid-flight, or an
    /// attempt bound to the handle that has not been answered yet. Retying
    /// there would connect twice or overwrite the answer.
    /// </summary>
    public bool IsAwaitingVerdict( nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            // An in-flight query counts whether or not any attempt is active.
            if ( _verifying.Contains( transactionHandle ) )
            {
                return true;
            }

            // An attempt that is already answered gets no further verdict, even while it still
            // holds the slot.
            return _active is { IsTerminal: false } active
                   && active.TransactionHandle == transactionHandle
                   && !active.Task.IsCompleted;
        }
    }

    /// <summary>
    /// Mark a transaction's work as OVER: it has been finished with an
    /// answer or left the queue, and is now settled. This is NOT closing
    /// the caller out — that is <see cref="Complete"/>, which also
    /// delivers the answer. Retires the bound attempt's slot in the same
    /// turn, and remembers the identifier so the listener will not retry
    /// the transaction when it leaves its queue.
    /// </summary>
    public void Settle( nint transactionHandle, string? transactionIdentifier )
    {
        using ( _gate.EnterScope() )
        {
            // Retiring first also drops the handle from the verifying and detached sets.
            RetireLocked( transactionHandle, transactionIdentifier );

            var active = _active;
            if ( active is { IsTerminal: false } && active.TransactionHandle == transactionHandle )
            {
                // The caller that answered it never marked the attempt
                // terminal — reap it so it cannot hold the slot closed.
                active.IsTerminal = true;
            }
        }
    }

    /// <summary>
    /// Release an attempt whose transaction left the queue WITHOUT being
    /// finished — the answered-then-left case. Its handle is held detached
    /// but its identifier is not retired.
    /// </summary>
    public void ReleaseLeftTransaction( nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            var active = _active;
            if ( active is { IsTerminal: false } && active.TransactionHandle == transactionHandle )
            {
                active.IsTerminal = true;
                _detached.Add( transactionHandle );
            }
        }
    }

    /// <summary>
    /// Deliver the attempt's answer, settling the slot and the
    /// transaction's retirement under the SAME lock in ONE turn, so a
    /// listener cannot run between them and wait forever on a transaction
    /// that has already been answered.
    /// </summary>
    public void Complete( IosPurchaseAttempt attempt, nint transactionHandle, string? transactionIdentifier, Result<IosPurchaseError> result )
    {
        using ( _gate.EnterScope() )
        {
            RetireLocked( transactionHandle, transactionIdentifier );

            attempt.IsTerminal = true;
        }

        attempt.Tcs.TrySetResult( result );
    }

    /// <summary>
    /// The caller walked away without an answer. NOT a settlement: the
    /// caller is leaving a transaction that may still be sitting
    /// unfinished in the queue, and the listener will pick it up.
    /// </summary>
    public void Abandon( IosPurchaseAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            attempt.IsTerminal = true;
        }

        attempt.Tcs.TrySetCanceled();
    }

    /// <summary>
    /// Wait for the attempt's single answer. Cancelling the token stops
    /// waiting: the attempt is retired and the wait ends cancelled.
    /// </summary>
    public async Task<Result<IosPurchaseError>> WaitForAnswerAsync( IosPurchaseAttempt attempt, CancellationToken token )
    {
        // A token that can never cancel needs no registration.
        if ( !token.CanBeCanceled )
        {
            return await attempt.Task.ConfigureAwait( false );
        }

        // Disposing the registration when the await ends stops a late cancel from racing the
        // answer. StopWaiting also refuses an attempt that is already completed.
        using var registration = token.Register( () => StopWaiting( attempt ) );
        return await attempt.Task.ConfigureAwait( false );
    }

    /// <summary>
    /// Stop waiting without an answer: retire the attempt and hold the
    /// transaction it bound detached, under the same lock the answerers
    /// retire theirs with. <c>False</c> when the attempt was already
    /// answered or retired, because nothing here is theirs to retire.
    /// </summary>
    public bool StopWaiting( IosPurchaseAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            if ( attempt.IsTerminal || attempt.Task.IsCompleted )
            {
                return false;
            }

            attempt.IsTerminal = true;
            // A handle of 0 was never bound, so there is nothing to hold detached.
            if ( attempt.TransactionHandle != 0 )
            {
                _detached.Add( attempt.TransactionHandle );
            }
        }

        attempt.Tcs.TrySetCanceled();
        return true;
    }

    /// <summary>
    /// Close the active attempt bound to a transaction whose identifier
    /// has already been retired. A retired transaction has a verdict, so
    /// the attempt is answered with success, and retired under this same
    /// lock, so a caller that walks in the next instant reads the outcome
    /// and not a refusal of a transaction that was already consumed.
    /// </summary>
    public bool TryCompleteWithSettledTransaction( nint transactionHandle, string? transactionIdentifier )
    {
        IosPurchaseAttempt settled;
        using ( _gate.EnterScope() )
        {
            // A transaction with no identifier can never count as retired.
            if ( transactionIdentifier is not { Length: > 0 } identifier
                 || !_retiredTransactionIdentifiers.Contains( identifier ) )
            {
                return false;
            }

            var active = _active;
            // The explicit zero check matters because handle 0 would otherwise match an attempt
            // that was never bound.
            if ( transactionHandle == 0 || active is not { IsTerminal: false } || active.TransactionHandle != transactionHandle || active.Task.IsCompleted )
            {
                return false;
            }

            active.IsTerminal = true;
            settled = active;
        }

        // Answered outside the lock. False when another path set the task first, even though the
        // attempt is now terminal.
        return settled.Tcs.TrySetResult( Result<IosPurchaseError>.Success() );
    }

    /// <summary>
    /// A transaction left the queue before it was answered, so its handle
    /// names a transaction that no longer exists: a future redelivery is a
    /// NEW transaction with a new handle. Forgetting the handle keeps the
    /// set bounded by the queue and lets that new transaction through.
    /// </summary>
    public void ForgetRemovedTransaction( nint transactionHandle )
    {
        using ( _gate.EnterScope() )
        {
            _detached.Remove( transactionHandle );
        }
    }

    /// <summary>
    /// An answered attempt legitimately stays in the slot while its unit
    /// stays alive, waiting for the charge to be confirmed or refused. It
    /// is NOT held by a blocked purchase call, and must not be counted as
    /// one when deciding whether that call was superseded.
    /// </summary>
    public bool IsHeldByAnsweredAttempt()
    {
        using ( _gate.EnterScope() )
        {
            // Non-terminal but already answered, the state left behind by
            // ReportAcceptedPendingVerification or ReportVerified.
            return _active is { IsTerminal: false } active && active.Task.IsCompleted;
        }
    }

    /// <summary>Describe the attempt in the slot, for diagnostics.</summary>
    public string DescribeActive()
    {
        using ( _gate.EnterScope() )
        {
            return _active is { } active
                ? $"product={active.ProductId} handle={active.TransactionHandle} terminal={active.IsTerminal} answered={active.Task.IsCompleted}"
                : "none";
        }
    }

    /// <summary>
    /// Whether a transaction identifier has been retired — the listener
    /// uses this to tell its SECOND observation of a transaction apart from
    /// new business.
    /// </summary>
    public bool IsTransactionRetired( string? transactionIdentifier )
    {
        string identifier;
        // An empty identifier is treated the same as a missing one: never retired.
        if ( transactionIdentifier is { Length: > 0 } value )
        {
            identifier = value;
        }
        else
        {
            return false;
        }

        using ( _gate.EnterScope() )
        {
            return _retiredTransactionIdentifiers.Contains( identifier );
        }
    }

    /// <summary>Retire a settled transaction's ability to bind a future attempt.</summary>
    public void RetireTransaction( nint transactionHandle, string? transactionIdentifier )
    {
        using ( _gate.EnterScope() )
        {
            RetireLocked( transactionHandle, transactionIdentifier );
        }
    }

    /// <summary>
    /// Report the slot's state, by value, for diagnostics. Counts, not
    /// contents: an identifier and a handle are enough to match against
    /// the log. <see cref="IosPurchaseSlotSnapshot.HoldsTheSlot"/> carries
    /// the derived answer, so a consumer does not reintroduce it.
    /// </summary>
    public IosPurchaseSlotSnapshot Snapshot()
    {
        using ( _gate.EnterScope() )
        {
            return new IosPurchaseSlotSnapshot(
                _active?.ProductId,
                _active?.TransactionHandle ?? 0,
                _active?.Task.IsCompleted ?? false,
                _active?.IsTerminal ?? true,
                _verifying.Count,
                _detached.Count,
                _retiredTransactionIdentifiers.Count );
        }
    }

    private void RetireLocked( nint transactionHandle, string? transactionIdentifier )
    {
        // Remember identifiers as well as handles: a redelivered transaction
        // can arrive with a new handle but the same identifier.
        if ( transactionIdentifier is { Length: > 0 } identifier )
        {
            _retiredTransactionIdentifiers.Add( identifier );
        }

        // Once both sets forget the handle, the same handle value can bind again. Refusing the old
        // transaction then rests on its identifier alone.
        _verifying.Remove( transactionHandle );
        _detached.Remove( transactionHandle );
    }
}
