using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// One restore's single threaded answer. Shaped like the purchase path's
/// attempt, ONE level deeper: the caller gets a
/// <see cref="IosReceiptValidationResponse"/> (the entitlement outcome),
/// not a bare yes/no.
/// </summary>
public sealed class IosRestoreAttempt
{
    internal IosRestoreAttempt()
    {
        // Continuations run asynchronously, so the restore caller's code never runs inline on the
        // thread that calls TrySetResult.
        Tcs = new TaskCompletionSource<Result<IosReceiptValidationResponse, IosRestorePurchaseError>>(
            TaskCreationOptions.RunContinuationsAsynchronously );
    }

    internal TaskCompletionSource<Result<IosReceiptValidationResponse, IosRestorePurchaseError>> Tcs { get; }

    /// <summary>The attempt's single answer.</summary>
    public Task<Result<IosReceiptValidationResponse, IosRestorePurchaseError>> Task => Tcs.Task;
}
