using System.Net;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Account;

public partial class AccountDeletionViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// The exact phrase the user types to confirm they understand deletion is permanent. Deliberately not localized: a translated
    /// phrase would let users confirm in a language whose meaning they don't control.
    /// </summary>
    public const string RequiredVerificationPhrase = "delete";

    /// <summary>
    /// Wording References :
    /// https://developer.apple.com/app-store/review/guidelines/#manage-billing
    /// https://support.apple.com/102360
    /// </summary>
    private const string AppleCancellationSteps =
        "On your iPhone or iPad, open Settings > your name > Subscriptions > Belrirel Poker, then choose Cancel Subscription or Cancel Free Trial. Use the Apple Account you subscribed with.";

    private const string AppleSubscriptionStillRenews =
        "Your Apple subscription still renews. Cancel it in Settings, then try again.";

    private const string AppleReminder =
        "If you also have a subscription billed through the Apple App Store, cancel it first. Your account cannot be deleted while it still renews.";

    private const string SolvovanReminder =
        "If you also have a subscription billed through Solvovan Poker, deleting your account does not affect it. Cancel it there.";

    private const string SupportRequiredMessage =
        "We couldn't finish deleting your account from this session. If you can still sign in, try again from Settings; otherwise contact support.";

    private const string UnconfirmedDeletionMessage =
        "We couldn't confirm account deletion. Please try again.";

    private static readonly Uri AppleSubscriptionsUri = new("https://apps.apple.com/account/subscriptions");

    private readonly IAccountService _accountService;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILauncherService _launcherService;
    private readonly ILogger<AccountDeletionViewModel> _logger;

    /// <summary>
    /// The account this dialog chose to delete. Every retry revalidates against it before asking the API for a token, so a retry
    /// that is deliberately left visible can never spend a token belonging to a different account.
    /// </summary>
    private readonly string? _initiatingUserId;

    /// <summary>
    /// The access token the account is deleted with, kept so a retry can reuse it while it is still usable. Held only in memory and never displayed.
    /// </summary>
    private string? _deletionToken;

    /// <summary>
    /// Stays false unless CompleteDeletion runs, so cancelling before deletion reports false.
    /// </summary>
    private bool _result;

    [ObservableProperty]
    private bool _subscriptionCancelledForUser;

    [ObservableProperty]
    private bool _subscriptionMustBeCancelledByUser;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    private bool _subscriptionAcknowledged;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    private bool _permanentAcknowledged;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    private string? _verificationText;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    [NotifyCanExecuteChangedFor(nameof(TryAgainCommand))]
    [NotifyCanExecuteChangedFor(nameof(CancelCommand))]
    private bool _isDeleting;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HeaderText))]
    [NotifyPropertyChangedFor(nameof(ShowConfirmation))]
    [NotifyPropertyChangedFor(nameof(ShowAppleSubscriptionBlock))]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    [NotifyCanExecuteChangedFor(nameof(TryAgainCommand))]
    private bool _isDeleted;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HeaderText))]
    [NotifyPropertyChangedFor(nameof(ShowConfirmation))]
    [NotifyPropertyChangedFor(nameof(ShowAppleSubscriptionBlock))]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    [NotifyCanExecuteChangedFor(nameof(TryAgainCommand))]
    private bool _isAppleSubscriptionBlocked;

    [ObservableProperty]
    private string? _blockReason;

    [ObservableProperty]
    private string? _subscriptionSettingsGuidance;

    [ObservableProperty]
    private string? _errorMessage;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DeleteAccountCommand))]
    [NotifyCanExecuteChangedFor(nameof(TryAgainCommand))]
    private bool _requiresSupport;

    /// <summary>
    /// The stable <c>name</c> the API carries for Belrirel refusing deletion of an account whose subscription a store still bills.
    /// Localized names are display metadata; this one is the contract.
    /// </summary>
    private const string AppleSubscriptionErrorName = "appleSubscription";

    public AccountDeletionViewModel(
        IAccountService accountService,
        UserSessionManager userSessionManager,
        ILauncherService launcherService,
        ILogger<AccountDeletionViewModel> logger)
    {
        _accountService = accountService;
        _userSessionManager = userSessionManager;
        _launcherService = launcherService;
        _logger = logger;
        // Captured once at construction, so every later token check is tied to the account the
        // dialog opened for, even if the session changes.
        _initiatingUserId = _userSessionManager.GetUserId();

        var subscriptionSource = _userSessionManager.GetSubscriptionSource();
        // Stripe, GooglePlay and Admin plans end as part of deletion. Apple and Solvovan plans need
        // the user's own action. Any other source sets neither flag, so HasSubscriptionNotice is
        // false.
        SubscriptionCancelledForUser = subscriptionSource is SubscriptionSource.Stripe
            or SubscriptionSource.GooglePlay
            or SubscriptionSource.Manual;
        SubscriptionMustBeCancelledByUser = subscriptionSource is SubscriptionSource.AppleAppStore
            or SubscriptionSource.SolvovanPoker;
        SubscriptionContinuesAfterDeletion = subscriptionSource == SubscriptionSource.SolvovanPoker;

        var copy = CopyFor(subscriptionSource);
        SubscriptionHeading = copy.Heading;
        SubscriptionExplanation = copy.Explanation;
        SubscriptionAcknowledgementText = copy.Acknowledgement;

        StoreSubscriptionReminder = ReminderFor(subscriptionSource);
        // The Solvovan reminder is dropped only for Solvovan-sourced plans, where
        // SubscriptionContinuesAfterDeletion already states the plan is unaffected.
        PostDeletionStoreReminder = SubscriptionContinuesAfterDeletion ? null : SolvovanReminder;
    }

    /// <summary>The dialog can always be dismissed by tapping the darkened screen.</summary>
    public override SkrimAction SkrimAction => SkrimAction.Cancel;

    /// <summary>
    /// Decides whether the Apple subscription settings can be opened from here. Defaulting to <c>false</c> fails closed.
    /// </summary>
    internal Func<bool> IsApplePlatformProbe { get; set; } = () => false;

    /// <summary>
    /// The exact phrase the user must type into the verification field. A constant so the view can state it in prose (avoiding a stray trailing period) while the comparison still uses the same value.
    /// </summary>
    public string VerificationPhrase => RequiredVerificationPhrase;

    /// <summary>
    /// Whether the user's plan keeps running after deleting the account. Only an Solvovan Poker plan is left untouched by deletion.
    /// </summary>
    public bool SubscriptionContinuesAfterDeletion { get; }

    public bool HasSubscriptionNotice => SubscriptionCancelledForUser || SubscriptionMustBeCancelledByUser;

    /// <summary>
    /// The plan-source reminder, shown for every platform.
    /// </summary>
    public string StoreSubscriptionReminder { get; }

    public bool ShowStoreSubscriptionReminder => true;
    
    /// <summary>
    /// The Solvovan Poker reminder, left out for accounts whose plan Solvovan Poker already manages.
    /// </summary>
    public string? PostDeletionStoreReminder { get; }

    /// <summary>
    /// Each reminder names the other store. Apple-sourced plans get the Solvovan reminder,
    /// Solvovan-sourced plans get the Apple one, and any other source gets both joined by a space.
    /// </summary>
    private static string ReminderFor(SubscriptionSource source) => source switch
    {
        SubscriptionSource.SolvovanPoker => AppleReminder,
        SubscriptionSource.AppleAppStore => SolvovanReminder,
        _ => $"{AppleReminder} {SolvovanReminder}"
    };

    // Per-source copy for the confirmation.
    public string SubscriptionHeading { get; }

    public string SubscriptionExplanation { get; }

    public string SubscriptionAcknowledgementText { get; }

    public string AppleSubscriptionSteps => AppleCancellationSteps;

    public string HeaderText
    {
        get
        {
            if (IsDeleted)
                return "Account deleted";
            if (IsAppleSubscriptionBlocked)
                return "Cancel your Apple subscription first";
            return "Delete account";
        }
    }

    /// <summary>
    /// IsDeleted takes precedence over the block flag in both this and the next property, matching
    /// HeaderText.
    /// </summary>
    public bool ShowConfirmation => !IsDeleted && !IsAppleSubscriptionBlocked;

    public bool ShowAppleSubscriptionBlock => IsAppleSubscriptionBlocked && !IsDeleted;

    /// <summary>
    /// Hidden on platforms with no technical way to reach Apple's subscription management.
    /// </summary>
    public bool CanOpenSubscriptionSettings => IsApplePlatformProbe();

    public override bool ProduceResult() => _result;

    private static (string Heading, string Explanation, string Acknowledgement) CopyFor(SubscriptionSource source)
    {
        switch (source)
        {
            case SubscriptionSource.Stripe:
                return (
                    "Your subscription will be cancelled",
                    "Deleting your account cancels your Belrirel subscription immediately. Your access ends and the time left in the current period is not refunded.",
                    "I understand my subscription ends now and is not refunded.");
            case SubscriptionSource.GooglePlay:
                return (
                    "Your subscription will be cancelled",
                    "Deleting your account stops your Google Play subscription from renewing. Your access ends when the account is deleted and the time left is not refunded.",
                    "I understand my access ends now and is not refunded.");
            case SubscriptionSource.Manual:
                return (
                    "Your Belrirel access will end",
                    "Deleting your account ends the access that was granted to you.",
                    "I understand my access will end.");
            case SubscriptionSource.AppleAppStore:
                return (
                    "Your subscription is billed by Apple",
                    $"Your Apple subscription must be cancelled, with auto-renew off, before your account can be deleted. {AppleCancellationSteps} Deleting your account ends your access immediately and any paid time left is lost. Refunds are handled by Apple.",
                    "I understand I must cancel my Apple subscription first, that my access ends immediately, and that refunds are handled by Apple.");
            case SubscriptionSource.SolvovanPoker:
                return (
                    "Your plan is managed by Solvovan Poker",
                    "Deleting your Belrirel account does not change your Solvovan Poker plan. Manage it at SolvovanPoker.com.",
                    "I understand my Solvovan Poker plan is not affected.");
            default:
                return (null!, null!, null!);
        }
    }

    private bool CanDeleteAccount()
    {
        if (IsDeleting || IsDeleted || IsAppleSubscriptionBlocked || RequiresSupport)
            return false;
        // An acknowledgement is required only when a subscription notice is shown. Sources outside
        // both groups show no notice and skip this check.
        if (HasSubscriptionNotice && SubscriptionAcknowledged == false)
            return false;
        if (PermanentAcknowledged == false)
            return false;
        // Surrounding spaces and case are ignored, so " Delete " matches. Null or empty text never
        // matches.
        return string.Equals(VerificationText?.Trim(), RequiredVerificationPhrase, StringComparison.OrdinalIgnoreCase);
    }

    [RelayCommand(CanExecute = nameof(CanDeleteAccount))]
    private Task DeleteAccount() => AttemptDeletionAsync();

    /// <summary>
    /// Try again exists only in the Apple-block view. The confirmation view uses DeleteAccount and
    /// its checks instead.
    /// </summary>
    private bool CanTryAgain()
        => IsAppleSubscriptionBlocked && !IsDeleting && !IsDeleted && !RequiresSupport;

    [RelayCommand(CanExecute = nameof(CanTryAgain))]
    private Task TryAgain() => AttemptDeletionAsync();

    private async Task AttemptDeletionAsync()
    {
        // RequiresSupport is terminal. Both commands already exclude it through CanExecute, and
        // this guard also stops direct calls.
        if (RequiresSupport)
            return;

        // Setting this disables Delete, Try again and Cancel through NotifyCanExecuteChangedFor,
        // and makes TryCancel refuse. Two requests therefore cannot overlap, and the dialog cannot
        // close mid-request.
        IsDeleting = true;
        ErrorMessage = null;

        try
        {
            if (!await EnsureDeletionTokenAsync())
            {
                ErrorMessage = SupportRequiredMessage;
                RequiresSupport = true;
                return;
            }

            // Non-null here, because EnsureDeletionTokenAsync returns true only after assigning or
            // confirming _deletionToken.
            var result = await _accountService.DeleteAccountAsync(_deletionToken!);
            if (result.IsError)
            {
                _logger.LogError(result.Error.Exception, "Account deletion failed: {Error}", result.Error.Details);
                // An Apple refusal switches the dialog to the block view, whose Try again re-runs
                // this method with the held token. Other errors stay on the confirmation view with
                // ErrorMessage set.
                if (IsAppleSubscriptionRefusal(result.Error))
                {
                    BlockReason = MessageFor(result.Error);
                    IsAppleSubscriptionBlocked = true;
                }
                else
                {
                    ErrorMessage = MessageFor(result.Error);

                    // A rejected token means this session could not be revalidated when deletion was attempted, so the server deleted nothing. Ending here keeps the failure consistent with a session that has already lapsed.
                    if (result.Error.StatusCode is HttpStatusCode.Unauthorized)
                        RequiresSupport = true;
                }

                return;
            }

            // IsDeleted is set before the block is cleared, so ShowAppleSubscriptionBlock and
            // HeaderText never show the block text once deletion has succeeded.
            IsDeleted = true;
            IsAppleSubscriptionBlocked = false;
            BlockReason = null;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unexpected error while deleting account");
            // RequiresSupport stays false here, so the user may retry, and any held token is kept
            // for reuse.
            ErrorMessage = "Something went wrong. Please try again later.";
        }
        finally
        {
            IsDeleting = false;
        }
    }

    /// <summary>
    /// True when Belrirel refused to delete the account because it still bills through Apple. The refusal leaves nothing deleted, so the only remedy is for the user to cancel, turn off auto-renew, and retry.
    /// </summary>
    private static bool IsAppleSubscriptionRefusal(ApiError error)
        => error.StatusCode is HttpStatusCode.Conflict &&
           ApiErrorNames.Carries(error, AppleSubscriptionErrorName);

    /// <summary>Keeps the account's own refusals visible when the server supplies details.</summary>
    private static string MessageFor(ApiError error)
    {
        // This transport message carries nothing for the user, so it is treated like empty details
        // and the fixed copy below is used instead.
        var details = string.IsNullOrWhiteSpace(error.Details) || error.Details == "Unexpected HTTP error encountered"
            ? null
            : error.Details;

        if (IsAppleSubscriptionRefusal(error))
            return details ?? AppleSubscriptionStillRenews;

        // This check runs before the status switch so that 502 and 504 get the "couldn't confirm"
        // wording instead of the generic failure.
        if (IsUncertainOutcome(error))
            return UnconfirmedDeletionMessage;

        return error.StatusCode switch
        {
            HttpStatusCode.Unauthorized => SupportRequiredMessage,
            HttpStatusCode.ServiceUnavailable => details ?? UnconfirmedDeletionMessage,
            _ => "We couldn't delete your account. Please try again later."
        };
    }

    /// <summary>True when no status was received or a gateway answered, so the account may already have been deleted.</summary>
    private static bool IsUncertainOutcome(ApiError error)
        => (error.Kind == ApiErrorKind.Unspecified && error.StatusCode is null) ||
           error.StatusCode is HttpStatusCode.BadGateway or HttpStatusCode.GatewayTimeout;

    [RelayCommand(CanExecute = nameof(CanOpenSubscriptionSettings))]
    private async Task OpenSubscriptionSettings()
    {
        // Cleared first so guidance from an earlier failed launch does not stay on screen after a
        // later success.
        SubscriptionSettingsGuidance = null;
        try
        {
            // A false return falls through to the same guidance as an exception.
            if (await _launcherService.LaunchUriAsync(AppleSubscriptionsUri))
                return;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to open Apple subscription settings");
        }

        SubscriptionSettingsGuidance = "We couldn't open your subscription settings. Open the Settings app and follow the steps above.";
    }

    // Cancel means "leave" only, and is unavailable while deletion is in progress.
    [RelayCommand(CanExecute = nameof(CanCancel))]
    private Task Cancel() => TryCancel();

    private bool CanCancel() => !IsDeleting;

    [RelayCommand]
    private Task Finish() => CompleteDeletion();

    public override async Task<bool> TryCancel()
    {
        if (IsDeleting)
            return false;

        // Once deleted, any dismissal (including a tap on the darkened screen) goes through
        // CompleteDeletion. The dialog therefore always signs out and reports true.
        return IsDeleted ? await CompleteDeletion() : await base.TryCancel();
    }

    private async Task<bool> CompleteDeletion()
    {
        try
        {
            // A failed local sign-out is logged and ignored, because the account is already
            // deleted and the dialog must still close with a true result.
            await _userSessionManager.Logout();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to sign out locally after deleting account");
        }

        // Set before TryClose so that ProduceResult reports true when the base class reads it on
        // closing.
        _result = true;
        return await TryClose();
    }

    /// <summary>
    /// Supplies the access token for the deletion request, reusing the held one while it is still usable for the initiating
    /// account and otherwise fetching an unexpired one. Returns false when no usable token can be reached, so deletion is not attempted with a dead one.
    /// </summary>
    private async Task<bool> EnsureDeletionTokenAsync()
    {
        // With no user signed in when the dialog opened, no token is ever fetched, so every
        // attempt ends in the support-required state.
        if (_initiatingUserId is null)
            return false;

        // A held token is reused only while the session still accepts it for the initiating
        // account. If it does not, the token is replaced below rather than sent and rejected.
        if (_deletionToken is not null &&
            _userSessionManager.IsUsableAccessToken(_deletionToken, _initiatingUserId))
            return true;

        // Only the first attempt (no token held yet) may refresh the session. A retry with a stale
        // token may only pick up a token the session already holds, and only if the session still
        // belongs to the initiating user.
        if (_deletionToken is null)
        {
            if (!await _userSessionManager.EnsureUnexpiredSessionAsync())
                return false;
        }
        else if (!string.Equals(_userSessionManager.GetUserId(), _initiatingUserId, StringComparison.Ordinal))
        {
            return false;
        }

        // Both checks must pass. The token must be unexpired for the initiating user and also
        // usable by the session, or nothing is stored and deletion is not attempted.
        if (!_userSessionManager.TryGetUnexpiredAccessToken(_initiatingUserId, out var token) ||
            !_userSessionManager.IsUsableAccessToken(token, _initiatingUserId))
            return false;

        _deletionToken = token;
        return true;
    }
}
