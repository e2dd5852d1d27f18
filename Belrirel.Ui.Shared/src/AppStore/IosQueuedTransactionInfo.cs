/*
 * Carries a queued store transaction's identifiers, state text, stamped user id and optional UTC
 * date.
 */
namespace Belrirel.Ui.Shared.AppStore;

public sealed record IosQueuedTransactionInfo(
    string ProductId,
    string State,
    string TransactionId,
    string OriginalTransactionId,
    string StampedUserId,
    DateTime? TransactionDateUtc);
