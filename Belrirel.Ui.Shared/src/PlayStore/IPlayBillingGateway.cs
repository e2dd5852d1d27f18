using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Errors;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// A row's state in a Play purchase snapshot.
/// </summary>
public enum PlayPurchaseState
{
    Unavailable,
    Pending,
    Purchased
}

/// <summary>
/// Result of linking a Play purchase to the signed-in account.
/// </summary>
public enum PlayLinkOutcome
{
    Linked,
    NotThisAccount,
    NoAccount,
    Failed
}

/// <summary>
/// Result of acknowledging a Play purchase.
/// </summary>
public enum PlayAcknowledgementOutcome
{
    Acknowledged,
    Failed
}

/// <summary>
/// The Play billing steps the reconciliation sweep needs. QueryPurchasesAsync returns null when
/// Play could not be asked.
/// </summary>
public interface IPlayBillingGateway
{
    bool IsReady { get; }

    Task<IReadOnlyList<PlayPurchaseRow>?> QueryPurchasesAsync(CancellationToken token);

    bool IsKnownAcknowledged(string purchaseToken);

    void RememberAcknowledged(string purchaseToken);

    Task<Result<AndroidPurchaseValidationResponse, AndroidPurchaseError>> VerifyPurchaseAsync(PlayPurchaseRow row, CancellationToken token);

    Task<PlayLinkOutcome> LinkAsync(PlayPurchaseRow row, CancellationToken token);

    Task<PlayAcknowledgementOutcome> AcknowledgeAsync(PlayPurchaseRow row, CancellationToken token);
}
