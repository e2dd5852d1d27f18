namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// The state of an iOS purchase attempt's single-attempt slot, for
/// diagnostics: which attempt is active, whether its answer has been
/// delivered, and how many transactions are held verifying, detached or retired.
/// </summary>
public sealed record IosPurchaseSlotSnapshot(
    string? ProductId,
    nint TransactionHandle,
    bool IsAnswered,
    bool IsTerminal,
    int VerifyingCount,
    int DetachedCount,
    int RetiredCount )
{
    /// <summary>
    /// Whether an attempt still holds the slot — the attempt is not
    /// terminal. An answered attempt keeps the slot while its verify loop
    /// runs, which is legitimate.
    /// </summary>
    public bool HoldsTheSlot => !IsTerminal;
}
