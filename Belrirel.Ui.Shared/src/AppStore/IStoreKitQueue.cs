/*
 * Access to the StoreKit payment queue: adding payments, listing unfinished paid transactions,
 * finishing one, and reading the receipt as JSON.
 */
namespace Belrirel.Ui.Shared.AppStore;

public interface IStoreKitQueue
{
    bool CanMakePayments { get; }

    void AddPayment(string productId, string applicationUsername);

    IReadOnlyList<IosQueuedTransaction> UnfinishedPaidTransactions();

    void Finish(IosQueuedTransaction transaction);

    string ReadReceiptJson();
}
