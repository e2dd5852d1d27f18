/*
 * Next step decided for a pending Android purchase.
 */
namespace Belrirel.Ui.Shared.PlayStore;

public enum AndroidPendingPurchaseTransition
{
    RemainsPending,
    RequiresVerificationAndAcknowledgement,
    CompletedAsCancelled,
    Ignored
}
