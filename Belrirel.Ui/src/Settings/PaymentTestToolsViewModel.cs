/*
 * Drives a settings panel of payment test commands. Each command first checks a gate: IsEnabled,
 * read from the injected delegate, or ShowAppStoreTools, which also needs iOS diagnostics. It then
 * calls the link-fault controls, reads StoreKit, clears the trial eligibility helper or refreshes
 * the session. Results reach the view through bound strings: Status holds feedback, and
 * LinkFaultStatus is read again from the diagnostics after each link-fault change. Both gates are
 * computed rather than stored, so Refresh has to be called before the view sees them change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Settings;

/// <summary>
/// The Account page's hidden payment-testing panel. Its commands fault purchase links, read the StoreKit state,
/// reset the trial eligibility cache and refresh the session; each does nothing while the tools are disabled.
/// </summary>
public sealed partial class PaymentTestToolsViewModel : ObservableObject
{
    private readonly UserSessionManager _sessions;
    private readonly IIosPaymentDiagnostics? _ios;
    /// <summary>
    /// Invoked on every IsEnabled read instead of being cached, so the answer can change after
    /// construction without the view model knowing.
    /// </summary>
    private readonly Func<bool> _isEnabled;

    [ObservableProperty]
    private string _linkFaultStatus;

    [ObservableProperty]
    private string _linkFailureCount = "1";

    [ObservableProperty]
    private string _storeKitState = "";

    [ObservableProperty]
    private string _status = "";

    public PaymentTestToolsViewModel(UserSessionManager sessions, IIosPaymentDiagnostics? ios, Func<bool> isEnabled)
    {
        _sessions = sessions;
        _ios = ios;
        _isEnabled = isEnabled;
        // Starts from the diagnostics' own description when they exist, and is empty where no iOS
        // diagnostics were supplied.
        _linkFaultStatus = ios?.LinkFaults.Describe() ?? string.Empty;
    }

    /// <summary>Whether developer tools have been opened on this install.</summary>
    public bool IsEnabled => _isEnabled();

    /// <summary>True only where the iOS payment diagnostics exist and the tools are enabled; otherwise the StoreKit commands are hidden.</summary>
    public bool ShowAppStoreTools => _ios != null && IsEnabled;

    /// <summary>
    /// Raises change notifications for the two computed gates, which have no field to trigger them,
    /// and re-reads the link-fault description.
    /// </summary>
    public void Refresh()
    {
        OnPropertyChanged(nameof(IsEnabled));
        OnPropertyChanged(nameof(ShowAppStoreTools));
        if (_ios != null)
        {
            LinkFaultStatus = _ios.LinkFaults.Describe();
        }
    }

    [RelayCommand]
    private void FailNextLinks()
    {
        if (!ShowAppStoreTools)
        {
            return;
        }
        // NumberStyles.None rejects signs, whitespace and separators. "3" gives a count of 3,
        // while "0", "-1" and " 2" all show the prompt instead.
        if (!int.TryParse(LinkFailureCount, NumberStyles.None, CultureInfo.InvariantCulture, out var count) || count < 1)
        {
            Status = "Enter how many links should fail (1 or more).";
            return;
        }
        // The null-forgiving operator rests on ShowAppStoreTools having checked _ios. A false
        // result from FailNext shows the message, and the fault description is re-read either way.
        Status = _ios!.LinkFaults.FailNext(count) ? string.Empty : "Unavailable on this build or API.";
        LinkFaultStatus = _ios.LinkFaults.Describe();
    }

    [RelayCommand]
    private void FailLinksUntilTurnedOff()
    {
        if (!ShowAppStoreTools)
        {
            return;
        }
        Status = _ios!.LinkFaults.FailUntilTurnedOff() ? string.Empty : "Unavailable on this build or API.";
        LinkFaultStatus = _ios.LinkFaults.Describe();
    }

    [RelayCommand]
    private void StopFailingLinks()
    {
        // Gated only on diagnostics being present, not on IsEnabled, so faults can still be turned
        // off after the tools are disabled.
        if (_ios == null)
        {
            return;
        }
        _ios.LinkFaults.TurnOff();
        Status = string.Empty;
        LinkFaultStatus = _ios.LinkFaults.Describe();
    }

    [RelayCommand]
    private void ReadStoreKitState()
    {
        if (!ShowAppStoreTools)
        {
            return;
        }
        // Any exception while reading transactions, the purchase slot or the user id becomes text
        // in StoreKitState instead of escaping the command.
        try
        {
            StoreKitState = Describe(_ios!.UnfinishedTransactions(), _ios.PurchaseSlot(), _sessions.GetUserId());
        }
        catch (Exception e)
        {
            StoreKitState = "Reading StoreKit failed: " + e.Message;
        }
    }

    [RelayCommand]
    private void ClearTrialEligibilityCache()
    {
        if (!IsEnabled)
        {
            return;
        }
        MobileHelper.InvalidateIntroOfferEligibility();
        Status = "Trial eligibility cache cleared; the paywall checks it again when it next opens.";
    }

    [RelayCommand]
    private async Task RefreshSessionNow()
    {
        if (!IsEnabled)
        {
            return;
        }
        if (!_sessions.IsLoggedIn)
        {
            Status = "Nobody is signed in.";
            return;
        }

        Status = "Refreshing the session…";
        // The entitlement is read after the await whatever the outcome, but only a successful
        // refresh shows it. The time uses the local clock.
        var result = await _sessions.RefreshToken();
        var state = _sessions.GetEntitlement();
        var when = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        Status = result.IsSuccess
            ? $"Session refreshed at {when}: {state.Status}, plan {state.PlanKey}, source {state.Source}."
            : $"Session refresh failed at {when}: {result.Error.Details}";
    }

    internal static string Describe(
        IReadOnlyList<IosQueuedTransactionInfo> transactions, IosPurchaseSlotSnapshot slot, string? signedInUserId)
    {
        var builder = new StringBuilder();
        // The signed-in id and each transaction's stamp go through the same mapping, so the
        // comparison below sets like against like.
        var signedIn = IosTransactionCoordinator.ApplicationUsernameFor(signedInUserId);

        builder.AppendLine(transactions.Count switch
        {
            0 => "No unfinished StoreKit transactions.",
            1 => "1 unfinished StoreKit transaction:",
            _ => $"{transactions.Count} unfinished StoreKit transactions:",
        });

        foreach (var transaction in transactions)
        {
            var stamp = IosTransactionCoordinator.ApplicationUsernameFor(transaction.StampedUserId);
            // A null mapped stamp reads "not stamped". Otherwise the stamp is labelled by whether
            // it equals the signed-in account's mapped value.
            var account = stamp == null
                ? "not stamped"
                : stamp == signedIn ? stamp + " (signed-in account)" : stamp + " (another account)";
            builder.Append("• ").Append(transaction.ProductId ?? "?").Append(" — ").AppendLine(transaction.State);
            builder.Append("  id ").Append(transaction.TransactionId ?? "none");
            var original = transaction.OriginalTransactionId;
            // The original id is printed only when present and different from the transaction's
            // own id.
            if (original != null && original != transaction.TransactionId)
            {
                builder.Append(", original ").Append(original);
            }
            builder.AppendLine();
            if (transaction.TransactionDateUtc is { } at)
            {
                // The "u" pattern gives a sortable invariant timestamp ending in Z, and the line
                // is skipped when there is no date.
                builder.Append("  at ").AppendLine(at.ToString("u", CultureInfo.InvariantCulture));
            }
            builder.Append("  user ").AppendLine(account);
        }

        builder.Append("Purchase slot: ");
        // A null ProductId means no attempt is recorded. Otherwise one line reports the holder,
        // the answer state and whether the handle is non-zero.
        if (slot.ProductId == null)
        {
            builder.AppendLine("no attempt yet.");
        }
        else
        {
            builder.Append(slot.HoldsTheSlot ? "held by " : "free; last attempt ")
                .Append(slot.ProductId)
                .Append(slot.IsAnswered ? ", answered" : ", waiting for its answer")
                .Append(slot.TransactionHandle == 0 ? ", no transaction bound" : ", transaction bound")
                .AppendLine(".");
        }

        // The three counters are appended in every case, even when the slot has never been used.
        builder.Append(CultureInfo.InvariantCulture,
            $"Verifying {slot.VerifyingCount}, detached {slot.DetachedCount}, retired {slot.RetiredCount}.");
        return builder.ToString();
    }
}
