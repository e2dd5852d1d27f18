using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Models;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// A pending Play purchase flow awaiting its result. A cancellation resolves it silently (null); any other failure surfaces via <see cref="Task"/>.
/// </summary>
public sealed class AndroidPurchaseAttempt
{
    internal AndroidPurchaseAttempt(IProgress<PlayStore.Errors.AndroidPurchaseError>? progress, AndroidReplacementBehavior replacement)
    {
        Progress = progress;
        Replacement = replacement;
        // Continuations run asynchronously, so completing the source from a billing callback does
        // not run awaiting code inline on that callback's thread.
        Tcs = new TaskCompletionSource<Result<PlayStore.Errors.AndroidPurchaseError>>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    internal IProgress<PlayStore.Errors.AndroidPurchaseError>? Progress { get; }

    /// <summary>
    /// This is set once at construction, so an attempt always requests the behaviour it was created
    /// with.
    /// </summary>
    public AndroidReplacementBehavior Replacement { get; }

    /// <summary>True when Play confirmed the requested change without launching the purchase sheet
    /// (see <see cref="IAndroidDealer.ConfirmPendingPlanChangeAsync"/>).</summary>
    public bool AcceptedWithoutPurchase { get; internal set; }

    internal TaskCompletionSource<Result<PlayStore.Errors.AndroidPurchaseError>> Tcs { get; }

    /// <summary>The result to await. Resolves to a failure, never throws, unless the OS never delivers a result.</summary>
    public Task<Result<PlayStore.Errors.AndroidPurchaseError>> Task => Tcs.Task;

    internal string? PurchaseToken { get; set; }

    public bool PendingNotified { get; internal set; }

    internal bool AcknowledgePending { get; set; }

    internal bool IsTerminal { get; set; }
}
