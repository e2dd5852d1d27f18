namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Read-only observation of App Store purchase state.
/// </summary>
public interface IIosPaymentDiagnostics
{
    IosLinkFaults LinkFaults { get; }

    /// <summary>
    /// Snapshots the transactions StoreKit handed back unfinished.
    /// </summary>
    IReadOnlyList<IosQueuedTransactionInfo> UnfinishedTransactions();

    /// <summary>
    /// Slot snapshot, read alongside UnfinishedTransactions when diagnosing purchase state.
    /// </summary>
    IosPurchaseSlotSnapshot PurchaseSlot();
}
