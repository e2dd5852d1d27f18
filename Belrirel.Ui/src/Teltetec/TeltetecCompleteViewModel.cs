/*
 * Backs the screen shown when a Teltetec round ends: it holds the round's score, hand decisions
 * and share text, and reports the user's next step. Each navigation command defers to a host
 * callback when one is set; otherwise it records a TeltetecCompleteDecision and closes, and
 * ProduceResult returns that choice. Login and Subscribe open other dialogs, then re-read the
 * session so the footer can update. Call BuildResultShareText once the score fields are set, since
 * copying does nothing while the text is blank.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecCompleteViewModel : RequestViewModelBase<TeltetecCompleteDecision?>
{
    private readonly UserSessionManager _userSessionManager;
    private readonly PaywallService _paywallService;
    private readonly LoginViewModel _loginViewModel;
    private readonly IInteractionService _interactionService;
    private readonly IClipboardService _clipboardService;
    /// <summary>
    /// Stays null unless a command records a choice without a callback, so ProduceResult can yield
    /// null.
    /// </summary>
    private TeltetecCompleteDecision? _result;

    [ObservableProperty][NotifyPropertyChangedFor(nameof(HasFooterActions))] private bool _isLoggedIn;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(HasFooterActions))] private bool _isSubscribed;
    [ObservableProperty] private List<TeltetecDecisionViewModel> _handDecisions = [];
    [ObservableProperty] private double _totalScore;
    [ObservableProperty] private int? _teltetecNumber;
    [ObservableProperty] private DateOnly _publishDate;
    [ObservableProperty] private string _shareUrl;

    [ObservableProperty] private string _resultShareText = "";
    [ObservableProperty] private string _copyButtonText = "Copy result";

    public TeltetecCompleteViewModel(
        UserSessionManager userSessionManager,
        PaywallService paywallService,
        LoginViewModel loginViewModel,
        IInteractionService interactionService,
        IClipboardService clipboardService)
    {
        _userSessionManager = userSessionManager;
        _paywallService = paywallService;
        _loginViewModel = loginViewModel;
        _interactionService = interactionService;
        _clipboardService = clipboardService;
    }

    public override TeltetecCompleteDecision? ProduceResult() => _result;

    public Func<Task>? OnGoToSummaryRequested { get; set; }
    public Func<Task>? OnReplayRequested { get; set; }
    public Func<Task>? OnCloseRequested { get; set; }

    /// <summary>
    /// True while either login or subscription is missing, e.g. logged in but unsubscribed gives
    /// true; the NotifyPropertyChangedFor attributes on both flags keep bindings current.
    /// </summary>
    public bool HasFooterActions => !IsLoggedIn || !IsSubscribed;

    [RelayCommand]
    private async Task GoToSummary()
    {
        // A set callback takes over navigation entirely: no result is recorded and no close is
        // attempted.
        if (OnGoToSummaryRequested != null)
        {
            await OnGoToSummaryRequested();
            return;
        }
        _result = TeltetecCompleteDecision.GoToSummary;
        await TryClose();
    }

    [RelayCommand]
    private async Task Replay()
    {
        if (OnReplayRequested != null)
        {
            await OnReplayRequested();
            return;
        }
        _result = TeltetecCompleteDecision.Replay;
        await TryClose();
    }

    [RelayCommand]
    private async Task Close()
    {
        if (OnCloseRequested != null)
        {
            await OnCloseRequested();
            return;
        }
        // Closing maps to ChooseTeltetec, as the enum has no separate close value.
        _result = TeltetecCompleteDecision.ChooseTeltetec;
        await TryClose();
    }

    [RelayCommand]
    private async Task Subscribe()
    {
        await _paywallService.ShowPaywall(PaywallReason.Global, CancellationToken.None);
        // Both flags are re-read from the session once the paywall finishes, whatever its outcome.
        IsLoggedIn = _userSessionManager.IsLoggedIn;
        IsSubscribed = _userSessionManager.HasValidSubscription();
    }

    [RelayCommand]
    private async Task Login()
    {
        // The dialog's bool result is discarded; state is taken from the session instead.
        await _interactionService.RequestAsync<bool>(_loginViewModel, DialogPlacements.FillOnSmall);
        IsLoggedIn = _userSessionManager.IsLoggedIn;
        IsSubscribed = _userSessionManager.HasValidSubscription();
    }

    [RelayCommand]
    private async Task CopyResult()
    {
        if (string.IsNullOrWhiteSpace(ResultShareText)) return;

        await _clipboardService.SetTextAsync(ResultShareText);
        CopyButtonText = "Copied!";
        // The confirmation label shows for 1.5 seconds before the original text returns.
        await Task.Delay(1500);
        CopyButtonText = "Copy result";
    }

    public void BuildResultShareText()
    {
        // The share text is a snapshot; later changes to score or decisions need another call.
        ResultShareText = TeltetecResultTextFormatter.Build(TeltetecNumber, PublishDate, TotalScore, HandDecisions, ShareUrl);
    }
}

public enum TeltetecCompleteDecision
{
    GoToSummary,
    Replay,
    ChooseTeltetec
}
