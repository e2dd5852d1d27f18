/*
 * Holds one purchase's product id and a completion source whose Task callers await for the result.
 * Continuations run asynchronously, so completing the source does not run the awaiting code inline
 * on the completing thread.
 */
using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore.Errors;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>One StoreKit attempt.</summary>
public sealed class IosPurchaseAttempt
{
    internal IosPurchaseAttempt(string productId)
    {
        ProductId = productId;
        Tcs = new TaskCompletionSource<Result<IosPurchaseError>>(
            TaskCreationOptions.RunContinuationsAsynchronously);
    }

    internal string ProductId { get; }
    internal TaskCompletionSource<Result<IosPurchaseError>> Tcs { get; }
    public Task<Result<IosPurchaseError>> Task => Tcs.Task;

    internal nint TransactionHandle { get; set; }
    internal bool IsTerminal { get; set; }
}
