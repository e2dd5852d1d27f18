using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;

using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Utilities.UserSessions;
using Serilog;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

/// <summary>
/// The hand-builder's review step: the finished portable hand as JSON, with a copy-to-clipboard path and a
/// send-to-inbox path.
///
/// <para>
/// Once sent, the send action stays disabled for the rest of the dialog and the next step — <b>Open in CMS</b> —
/// becomes available, pointing at the item that was just created.
/// </para>
/// </summary>
public partial class TeltetecHandJsonViewModel : RequestViewModelBase<bool>
{
    private readonly IClipboardService _clipboardService;
    private readonly TeltetecInboxService _teltetecInboxService;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILauncherService _launcherService;
    private readonly IInteractionService _interactionService;

    [ObservableProperty]
    private string _json = "";

    [ObservableProperty]
    private string _copyButtonText = "Copy to Clipboard";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SendToInboxCommand))]
    [NotifyCanExecuteChangedFor(nameof(CancelCommand))]
    private bool _isSending;

    [ObservableProperty]
    private string _sendButtonText = "Send to Inbox";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SendToInboxCommand))]
    [NotifyPropertyChangedFor(nameof(CanOpenInCms))]
    [NotifyCanExecuteChangedFor(nameof(OpenInCmsCommand))]
    private bool _isSent;

    /// <summary>The CMS page for the item that was sent, or null until there is one (or when <c>ActiveCmsUri</c> isn't set).</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanOpenInCms))]
    [NotifyCanExecuteChangedFor(nameof(OpenInCmsCommand))]
    private Uri? _cmsInboxUri;

    /// <summary>The number of decision points in the hand — zero means the inbox would reject it.</summary>
    public int DecisionCount { get; set; }

    /// <summary>Whether the <b>Open in CMS</b> step is available — i.e. once the hand has been sent and its CMS page is known.</summary>
    public bool CanOpenInCms => IsSent && CmsInboxUri != null;

    /// <summary>
    /// Whether the current user can manage the CMS inbox.
    /// </summary>
    public bool CanSendToInbox =>
        _userSessionManager.HasRole("teltetec_admin")
        || _userSessionManager.HasRole("super_admin");

    public TeltetecHandJsonViewModel(
        IClipboardService clipboardService,
        TeltetecInboxService teltetecInboxService,
        UserSessionManager userSessionManager,
        ILauncherService launcherService,
        IInteractionService interactionService)
    {
        _clipboardService = clipboardService;
        _teltetecInboxService = teltetecInboxService;
        _userSessionManager = userSessionManager;
        _launcherService = launcherService;
        _interactionService = interactionService;
    }

    [RelayCommand]
    private async Task CopyToClipboard()
    {
        // Nothing to copy; the button text is left as it was.
        if (string.IsNullOrEmpty(Json)) return;

        var success = await _clipboardService.SetTextAsync(Json);
        CopyButtonText = success ? "Copied" : "Copy failed";
    }

    private bool CanSend() => !IsSending && !IsSent;

    /// <summary>
    /// Submits the hand to the CMS inbox and, on success, remembers the CMS page of the new item.
    /// Failures are reported in an alert and leave the send action available again.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanSend))]
    private async Task SendToInbox()
    {
        if (string.IsNullOrEmpty(Json)) return;
        // Guards direct calls too: the command's CanExecute already blocks a second send, but this
        // method can still be reached while one is in flight.
        if (IsSending) return;

        // Refuse a hand with no decision points, client-side: the inbox would reject it anyway.
        if (DecisionCount == 0)
        {
            await _interactionService.AlertAsync(
                "Send to Inbox",
                "This hand has no decision points, so the inbox would reject it — a teltetec hand needs at least one decision "
                + "for the player to answer. Add a decision point before sending.");
            return;
        }

        string? errorMessage = null;
        // Read only on the success path, where SubmitAsync's value has replaced it.
        var itemId = Guid.Empty;

        IsSending = true;
        SendButtonText = "Sending…";
        try
        {
            var result = await _teltetecInboxService.SubmitAsync(Json);
            if (result.IsSuccess)
            {
                itemId = result.Value;
            }
            else
            {
                errorMessage = result.Error;
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Sending failed: {ex.Message}";
        }
        finally
        {
            // Reset in the finally so a thrown submit can't leave Send and Cancel disabled for
            // good.
            IsSending = false;
        }

        // Outside the finally: the error alert is itself a dialog to wait on, and the button shouldn't stay
        // greyed out while it is shown.
        if (errorMessage != null)
        {
            // IsSent stays false here, so the restored button can retry the send.
            SendButtonText = "Send to Inbox";
            await _interactionService.AlertAsync("Send to Inbox", errorMessage);
            return;
        }

        // Aim the subsequent "Open in CMS" step at this specific item. Best-effort — if the CMS origin isn't
        // configured, the step stays unavailable.
        var cmsOrigin = GlobalValues.ActiveCmsUri;
        if (cmsOrigin is not null)
        {
            // The leading slash makes this an absolute path, so any path on the configured origin
            // is dropped and only scheme, host and port are kept.
            CmsInboxUri = new Uri(cmsOrigin, $"/cardles/inbox?item={itemId}");
        }

        SendButtonText = "Sent";
        // Set last, after the CMS page is known; from here CanSend stays false, so a hand is
        // submitted at most once per dialog.
        IsSent = true;
    }

    /// <summary>Opens the just-sent hand in the admin site's inbox.</summary>
    [RelayCommand(CanExecute = nameof(CanOpenInCms))]
    private async Task OpenInCms()
    {
        // Repeats the CanExecute check for callers that run the command without consulting it.
        if (!IsSent || CmsInboxUri is not { } uri) return;

        bool opened;
        try
        {
            opened = await _launcherService.LaunchUriAsync(uri);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Opening the CMS inbox item {Uri} failed", uri);
            // A thrown launch gets the same fallback alert as a refused one instead of escaping
            // the command.
            opened = false;
        }

        if (!opened)
        {
            await _interactionService.AlertAsync(
                "Open in CMS",
                "Couldn't open the browser. The hand is in the CMS under Cardles → Inbox.",
                false);
        }
    }

    private bool CanCancel() => !IsSending;

    [RelayCommand(CanExecute = nameof(CanCancel))]
    private Task Cancel() => TryCancel();

    public override async Task<bool> TryCancel()
    {
        if (IsSending)
        {
            // Refusing here keeps the dialog open until the submit finishes, so its outcome is
            // never dropped with a closed dialog.
            return false;
        }

        return await base.TryCancel();
    }

    /// <summary>
    /// True only once a submit has succeeded, whatever button closes the dialog.
    /// </summary>
    public override bool ProduceResult() => IsSent;
}
