using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// The single home of an iOS restore attempt's state. One attempt at a
/// time — a restore that is already running cannot be honestly distinguished
/// from a hung one by the user, and a second concurrent call would force the
/// caller to define what "the answer" means for the loser — so a
/// <see cref="TryBegin"/> that finds an attempt already holding the slot
/// fails rather than waiting. The caller (a button) is expected not to call
/// it twice; this is a backstop, not a designed-around path.
///
/// Mirrors <see cref="IosPurchaseAttemptSlot"/>'s lifecycle one level
/// simpler: there is no transaction to bind, retire, or hold detached, so
/// the answer's early exits
/// (<see cref="IosRestorePurchaseError.AwaitingApproval"/>,
/// <see cref="IosRestorePurchaseError.NoSubscriptionOnStore"/>,
/// <see cref="IosRestorePurchaseError.CancelledByUser"/>) just deliver the
/// result after the attempt is retired from the slot.
/// </summary>
public sealed class IosRestoreAttemptSlot
{
    private readonly Lock _gate = new();
    private IosRestoreAttempt? _active;

    /// <summary>
    /// Claim the slot for a new restore. <c>False</c> when another attempt
    /// already holds it — the caller must not steal that attempt's answer.
    /// </summary>
    public bool TryBegin( out IosRestoreAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            // Any attempt blocks a new claim, answered or not. No terminal flag exists here, and
            // only Release empties the slot.
            if ( _active is not null )
            {
                attempt = null!;
                return false;
            }

            attempt = new IosRestoreAttempt();
            _active = attempt;
            return true;
        }
    }

    /// <summary>
    /// The attempt currently holding the slot, or <c>null</c> when the slot
    /// is empty. Read by the called-back refresh handler to find the attempt
    /// it answers, without calling <see cref="Release"/> early — the caller
    /// that owns the attempt is still blocked awaiting its answer.
    /// </summary>
    public IosRestoreAttempt? Current
    {
        get
        {
            // Read under the lock so the value is not half-way through TryBegin or Release.
            using ( _gate.EnterScope() )
            {
                return _active;
            }
        }
    }

    /// <summary>Deliver the attempt's answer and retire it from the slot.</summary>
    public void Complete( IosRestoreAttempt attempt, Result<IosReceiptValidationResponse, IosRestorePurchaseError> result )
    {
        // Released before answering, so a continuation that starts a new restore finds the slot
        // empty.
        Release( attempt );
        attempt.Tcs.TrySetResult( result );
    }

    /// <summary>
    /// Like <see cref="Complete"/>, for a terminal exit with no validator
    /// response to carry (<see cref="IosRestorePurchaseError.CancelledByUser"/>,
    /// <see cref="IosRestorePurchaseError.AwaitingApproval"/>,
    /// <see cref="IosRestorePurchaseError.NoSubscriptionOnStore"/>,
    /// <see cref="IosRestorePurchaseError.ReceiptRefreshFailed"/>) — the
    /// answer is just the typed error.
    /// </summary>
    public void Abandon( IosRestoreAttempt attempt, IosRestorePurchaseError error )
    {
        // The error converts into the same result type Complete takes, so both paths retire the
        // attempt the same way.
        Complete( attempt, error );
    }

    private void Release( IosRestoreAttempt attempt )
    {
        using ( _gate.EnterScope() )
        {
            // A stale attempt's release leaves a newer attempt in the slot untouched.
            if ( ReferenceEquals( _active, attempt ) )
            {
                _active = null;
            }
        }
    }
}
