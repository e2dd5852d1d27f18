/*
 * State of a pending purchase as seen in a snapshot.
 */
namespace Belrirel.Ui.Shared.PlayStore;

public enum AndroidPendingPurchaseSnapshotState
{
    Pending,
    Purchased,
    Absent
}
