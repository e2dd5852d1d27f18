namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Wording for a subscription change's outcome, shared by the paywall and the plans page so the
/// two say the same thing about the same outcome. Which outcome a caller is holding — among them
/// <see cref="PlanChangeOutcome.EarlierChangeAccepted"/>, which is not the change that was just
/// attempted at all — is theirs to decide; these only turn an outcome into words for it.
/// </summary>
public static class SubscriptionChangeMessages
{
    /// <summary>
    /// ForUnconfirmed falls back to this for any outcome it does not list.
    /// </summary>
    public const string Undecided =
        "We could not confirm the change. Your plan may already have changed; try again to check.";
    /// <summary>
    /// Also appended by PendingTextOf when an earlier change is still settling.
    /// </summary>
    public const string AcceptedPending = "Your change was accepted and will show shortly.";
    public const string RefreshPending = "Your plan changed. Refresh your account to use it.";
    public const string Busy = "Another plan change is still being processed. Try again in a moment.";
    public const string Disabled = "Plan changes are unavailable right now.";
    public const string NoSubscription =
        "We could not find a subscription to change. Refresh your account and try again.";
    public const string Invalid = "Your subscription could not be changed. Please contact support@cardroom-help.example.";
    public const string Unavailable = "Plan changes are unavailable right now. Refresh your account and try again.";
    public const string CancelNotSent =
        "Your cancellation was not sent. Review your plan, then choose Cancel again if you still want to cancel.";
    public const string ResumeNotSent =
        "Your request to keep your current plan was not sent. Review your plan, then choose "
        + "Keep my current plan again if you still want to continue.";
    public const string PlanChangeNotSent =
        "Your new plan change was not sent. Close this window and reopen Change plan to confirm "
        + "your new choice.";
    /// <summary>
    /// ForUnconfirmed uses this instead of the server's message whenever a refusal carries the code
    /// charge_confirmation_required.
    /// </summary>
    public const string ChargeTermsChanged =
        "This change now ends your free trial and charges you. Close this window and open it "
        + "again to see the current terms.";
    public const string PriceChangedWhileConfirming =
        "The price changed while you were confirming. Check the current price and confirm again.";
    /// <summary>
    /// ForRefusal uses this only when the server's message is null, empty or whitespace.
    /// </summary>
    public const string GenericRefusal = "Your subscription could not be changed right now. Please try again later.";

    /// <summary>
    /// The server's own refusal message where it gave one, otherwise a general one.
    /// </summary>
    public static string ForRefusal(string? message)
        => !string.IsNullOrWhiteSpace(message) ? message : GenericRefusal;

    /// <summary>
    /// Words for any outcome other than a confirmed change.
    /// </summary>
    public static string ForUnconfirmed(PlanChangeOutcome outcome)
        => outcome switch
        {
            PlanChangeOutcome.RefreshPending => RefreshPending,
            PlanChangeOutcome.AcceptedPending => AcceptedPending,
            PlanChangeOutcome.Refused { Code: "charge_confirmation_required" } => ChargeTermsChanged,
            PlanChangeOutcome.Refused refused => ForRefusal(refused.Message),
            PlanChangeOutcome.Busy => Busy,
            PlanChangeOutcome.Disabled => Disabled,
            PlanChangeOutcome.NoSubscription => NoSubscription,
            PlanChangeOutcome.Invalid => Invalid,
            PlanChangeOutcome.EarlierChangeAccepted earlier => ForEarlierChange(earlier, null, string.Empty),
            _ => Undecided
        };

    /// <summary>
    /// What earlier change <see cref="PlanChangeOutcome.EarlierChangeAccepted"/> reports, said as
    /// a fact about that earlier change — never as something this device did, which a caller that
    /// was only showing what it did just now would be wrong to claim. Which action it reports is
    /// already settled against what was shown; what its target plan means is the caller's to say,
    /// since only the caller knows what its own page calls that plan.
    /// </summary>
    public static string ForEarlierAction(PlanAction action, string? targetPlanName)
        => action switch
        {
            PlanAction.Cancel => "Your earlier cancellation was accepted.",
            PlanAction.Resume => "Your earlier request to keep your current plan was accepted.",
            PlanAction.ChangePlan when !string.IsNullOrWhiteSpace(targetPlanName)
                => $"Your earlier change to Belrirel {targetPlanName} was accepted.",
            _ => "Your earlier plan change was accepted."
        };

    /// <summary>
    /// Joins the facts <see cref="PlanChangeOutcome.EarlierChangeAccepted"/> carries with the one
    /// thing only the caller knows: what it shows after reloading its own account, or, where that
    /// account can no longer be shown, what a person is told to do next about <em>this</em> page's
    /// outcome.
    /// </summary>
    public static string ForEarlierChange(
        PlanChangeOutcome.EarlierChangeAccepted earlier, string? targetPlanName, string nextStep)
        => Join(ForEarlierAction(earlier.Action, targetPlanName), ChargeTextOf(earlier), PendingTextOf(earlier), nextStep);

    /// <summary>
    /// Only for an immediate plan change whose charge the person agreed to: stated as a fact once
    /// the account shows that exact target as current and active, otherwise as a reminder of what
    /// was agreed.
    /// </summary>
    private static string? ChargeTextOf(PlanChangeOutcome.EarlierChangeAccepted earlier)
    {
        // A charge sentence is added only for an immediate plan change whose charge was agreed to.
        // A cancel or resume never gets one.
        if (earlier.Action != PlanAction.ChangePlan || !earlier.ConfirmedChargeNow)
        {
            return null;
        }

        // Only settlements that carry the account's plan can prove the charge happened.
        var settled = earlier.Settlement switch
        {
            PlanChangeOutcome.Confirmed confirmed => confirmed.Plan,
            PlanChangeOutcome.RefreshPending refreshPending => refreshPending.Plan,
            _ => null
        };
        // Stated as done only when the current tier equals the target exactly (ordinal) and the
        // status is Active. Target "t2" still showing "t1", or any other status, gives the
        // reminder instead.
        return settled is not null && earlier.TargetTierId is not null
            && string.Equals(settled.CurrentTierId, earlier.TargetTierId, StringComparison.Ordinal)
            && settled.SubscriptionStatus == Api.Contracts.Account.Models.SubscriptionStatus.Active
            ? EarlierTrialEndedAndCharged
            : EarlierChargeWasConfirmed;
    }

    public const string EarlierTrialEndedAndCharged =
        "Your free trial ended and you were charged for the new plan.";
    public const string EarlierChargeWasConfirmed =
        "You confirmed that this change could end your free trial and charge you for the new plan now. " +
        "Check your account to see the result.";

    /// <summary>
    /// A Confirmed settlement adds no pending sentence, since nothing is left to wait for.
    /// </summary>
    private static string? PendingTextOf(PlanChangeOutcome.EarlierChangeAccepted earlier)
        => earlier.Settlement switch
        {
            PlanChangeOutcome.AcceptedPending => AcceptedPending,
            PlanChangeOutcome.RefreshPending => RefreshPending,
            _ => null
        };

    /// <summary>
    /// Drops null and empty parts, so a sentence left out adds no stray space. A cancel settled as
    /// AcceptedPending, with an empty next step, reads "Your earlier cancellation was accepted.
    /// Your change was accepted and will show shortly."
    /// </summary>
    private static string Join(params string?[] sentences)
        => string.Join(" ", sentences.Where(sentence => !string.IsNullOrEmpty(sentence)));
}
