using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Results;
using Belrirel.Ui.Features.Teltetec.Messages;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Teltetec;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Teltetec;

[PageRoute(
    endpoint: "teltetec-home",
    routeStateType: typeof(TeltetecHomeRouteState),
    viewType: typeof(TeltetecHomeView)
)]
public partial class TeltetecHomeViewModel :
    PageViewModelBase,
    IRouteHydrator
{
    private readonly ImageLoader _imageLoader;
    private readonly UserSessionManager _userSessionManager;
    private readonly IInteractionService _interactionService;
    private readonly IClipboardService _clipboardService;
    private readonly PaywallService _paywallService;
    private readonly ILogger<TeltetecHomeViewModel> _logger;

    public TeltetecHomeViewModel(
        UserBannerViewModel userBannerViewModel,
        TeltetecManager teltetecManager,
        ImageLoader imageLoader,
        UserSessionManager userSessionManager,
        IMessenger messenger,
        IInteractionService interactionService,
        IClipboardService clipboardService,
        PaywallService paywallService,
        ILogger<TeltetecHomeViewModel> logger)
    {
        UserBannerViewModel = userBannerViewModel;
        _teltetecManager = teltetecManager;
        _imageLoader = imageLoader;
        _userSessionManager = userSessionManager;
        _interactionService = interactionService;
        _clipboardService = clipboardService;
        _paywallService = paywallService;
        _logger = logger;
        Messenger = messenger;
    }

    [ObservableProperty] public partial UserBannerViewModel UserBannerViewModel { get; set; }
    /// <summary>
    /// Changing the loaded teltetec re-evaluates the play commands and the locked and hand-number
    /// properties.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PlayTeltetecCommand), nameof(ResumeTeltetecCommand), nameof(PlayTeltetecHandCommand)), NotifyPropertyChangedFor(nameof(CurrentTeltetecHandNumbers), nameof(IsTeltetecLocked))] public partial TeltetecQuizViewModel? CurrentTeltetec { get; set; }
    [ObservableProperty] public partial TeltetecDecisionViewModel? CurrentDecisionReview { get; set; }
    private readonly TeltetecManager _teltetecManager;
    [ObservableProperty] public partial List<CalendarDayInfo> TeltetecCalendarDays { get; set; } = [];
    [ObservableProperty] public partial CalendarDayInfo? PreviousTeltetecDay { get; set; }
    [ObservableProperty] public partial CalendarDayInfo? SelectedTeltetecDay { get; set; }

    /// <summary>Bumps on every SelectedTeltetecDay change; a reload after an upgrade uses this to drop a stale result.</summary>
    private int _selectedDayVersion;
    [ObservableProperty] public partial CalendarDayInfo? NextTeltetecDay { get; set; }
    [ObservableProperty] public partial List<DateOnly> AvailableMonths { get; set; } = [];
    [ObservableProperty] public partial DateOnly? SelectedMonth { get; set; }
    [ObservableProperty] public partial List<CalendarDayInfo> MonthDays { get; set; } = [];
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PlayTeltetecCommand), nameof(ResumeTeltetecCommand), nameof(PlayTeltetecHandCommand))] public partial bool IsLoading { get; set; }
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PlayTeltetecCommand), nameof(ResumeTeltetecCommand), nameof(PlayTeltetecHandCommand))] public partial bool IsInitializing { get; set; }
    [ObservableProperty] public partial int GamesPlayed { get; set; }
    [ObservableProperty] public partial int TotalCardles { get; set; }
    [ObservableProperty] public partial double AvgScore { get; set; }
    [ObservableProperty] public partial int CurrentStreak { get; set; }
    [ObservableProperty] public partial int LongestStreak { get; set; }
    [ObservableProperty] public partial bool IsShowingCalendar { get; set; } = false;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsTeltetecLocked))] public partial bool IsSubscribed { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsHomeStep)), NotifyPropertyChangedFor(nameof(IsReviewStep))] public partial TeltetecHomePageSteps TeltetecHomePageSteps { get; set; }
    [ObservableProperty] public partial bool IsOverviewFocused { get; set; }

    [ObservableProperty] public partial bool ShouldSnapSheetToTop { get; set; }
    [ObservableProperty] public partial bool IsResultCopied { get; set; }

    /// <summary>
    /// Play, resume and single-hand commands stay disabled until a teltetec is loaded and no load or
    /// initialization runs.
    /// </summary>
    private bool CanPlay => CurrentTeltetec is not null && !IsLoading && !IsInitializing;
    /// <summary>Bumps on every ownership transition (dismissal and close); async loads created under a different version must not mutate this page.</summary>
    private int _presentationVersion;
    private List<TeltetecUserCompletionInfo> _teltetecCompletionList = [];
    private readonly CancellationTokenSource _cts = new();
    private Dictionary<DateOnly, List<CalendarDayInfo>> _monthBuckets = [];
    private Routes.States.TeltetecHomeRouteState? _routeState;
    private Task? _routeLoading;
    private DateOnly? _earliestRecoverableDate;

    public IEnumerable<int> CurrentTeltetecHandNumbers => CurrentTeltetec is { } teltetec ? Enumerable.Range(1, teltetec.HandsToPlay) : [];
    /// <summary>
    /// Locked only for a non-subscriber on a day with zero hands; a null teltetec is never locked.
    /// </summary>
    public bool IsTeltetecLocked => !IsSubscribed && CurrentTeltetec?.HandsToPlay == 0;
    public bool IsHomeStep => TeltetecHomePageSteps == TeltetecHomePageSteps.Home;
    public bool IsReviewStep => TeltetecHomePageSteps == TeltetecHomePageSteps.Review;

    public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        // Started without awaiting so presenting is not blocked. OnRoutePresented awaits it, so
        // load errors surface there. _routeState is read inside, so an Id only counts if Rehydrate
        // ran before this point.
        if (isFirstPresent)
            _routeLoading = Initialize(token);

        return ValueTask.CompletedTask;
    }

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        if (isFirstPresent && _routeLoading is not null)
        {
            await _routeLoading;
            _routeLoading = null;
        }
    }

    public override ValueTask OnRouteDismissing(CancellationToken token = default)
    {
        // Any reload captured before dismissal now fails OwnsPage and leaves this page alone.
        _presentationVersion++;
        return base.OnRouteDismissing(token);
    }

    public override ValueTask OnRouteReleased()
    {
        GlobalMessenger.UnregisterAll(this);
        return ValueTask.CompletedTask;
    }

    [RelayCommand]
    public async Task Initialize(CancellationToken token = default)
    {
        try
        {
            IsInitializing = true;
            //get list of cardles
            var cardlesResult = await UpdateCardlesListsFromServer();
            if (cardlesResult.IsError)
            {
                if (cardlesResult.Error.Kind == ApiErrorKind.Network)
                    await _interactionService.AlertAsync("Error", "Could not retrieve Cardles from the server because of a network connectivity issue");
                else
                {
                    _logger.LogError(cardlesResult.Error.Exception, "Could not retrieve Cardles list: {Details} {Kind} {StatusCode}", cardlesResult.Error.Details, cardlesResult.Error.Kind, cardlesResult.Error.StatusCode);
                    await _interactionService.AlertAsync("Error", "Could not retrieve Cardles from the server");
                } 
                Close();
                return;
            }

            //unexpected behavior
            var teltetecDate = GetTeltetecDateByIdOrLatestPublished(_routeState?.Id, _teltetecCompletionList);
            if (teltetecDate == null)
            {
                _logger.LogError("No Teltetec dates found on or before today. Total cardles: {Count}", _teltetecCompletionList.Count);
                Close();
                return;
            }

            // Setting SelectedMonth runs OnSelectedMonthChanged, which fills MonthDays. It must
            // come before the lookup below, or that lookup searches the previous month.
            SelectedMonth = new(teltetecDate.Value.Year, teltetecDate.Value.Month, 1);
            // If the day is missing from the month bucket, no teltetec is loaded and CurrentTeltetec
            // stays null, which leaves the play commands disabled.
            var selectedDay = MonthDays.FirstOrDefault(d => d.Date == teltetecDate);
            if (selectedDay != null)
                await ChangeTeltetecDate(selectedDay);

            IsSubscribed = _userSessionManager.HasValidSubscription();

            //register stuff
            GlobalMessenger.Register<TeltetecHandCompletedMessage>(this, OnTeltetecHandCompleted);
            GlobalMessenger.Register<TeltetecCompletedMessage>(this, OnTeltetecCompleted);
            TeltetecHomePageSteps = _routeState?.CurrentStep ?? TeltetecHomePageSteps.Home;
        }
        finally
        {
            // Cleared even when loading fails or the page closes, so the commands do not stay
            // disabled.
            IsLoading = false;
            IsInitializing = false;
        }
    }

    private async Task<Result<ApiError>> UpdateCardlesListsFromServer()
    {
        var cardlesResult = await _teltetecManager.GetCardles(
            before: null,
            after: null,
            limit: null,
            useLocalTime: true,
            token: _cts.Token);
        if (cardlesResult.IsError)
            return cardlesResult.Error;
        _teltetecCompletionList = cardlesResult.Value.Items;
        var streak = cardlesResult.Value.StreakInfo;
        _earliestRecoverableDate = streak?.EarliestRecoverableDate;
        var today = DateOnly.FromDateTime(DateTime.Now);
        // Without streak info, today is the recoverable floor.
        var recoverableFloor = _earliestRecoverableDate ?? today;
        TeltetecCalendarDays = TeltetecCalendarHelper.CreateCalendarDays(
            _teltetecCompletionList, today, recoverableFloor);
        // Assumes at least one calendar day in ascending date order. First and Last throw on an
        // empty list, and the next, previous and streak lookups rely on the order.
        var minDate = TeltetecCalendarDays.First().Date;
        var maxDate = TeltetecCalendarDays.Last().Date;
        AvailableMonths = TeltetecCalendarHelper.BuildAvailableMonths(minDate, maxDate);
        _monthBuckets = TeltetecCalendarHelper.BuildMonthBuckets(TeltetecCalendarDays, AvailableMonths);

        GamesPlayed = _teltetecCompletionList.Count(i => i.IsCompleted);
        TotalCardles = _teltetecCompletionList.Count;
        AvgScore = GetScoreAvg(_teltetecCompletionList);

        var (currentStreak, longestStreak) = GetStreaks(TeltetecCalendarDays);
        CurrentStreak = currentStreak;
        LongestStreak = longestStreak;

        return default;
    }
    
    /// <summary>
    /// If an Id is passed in the route, completions are checked to get the first date. If not, completions are
    /// checked to get the most recent that did not exceed "today" (This is in cases where a Teltetec is released
    /// early, for example, an NL Hold 'em teltetec might be released a day early, but should not be played until
    /// this day is reached, so it should not default to that day). If for some reason no completions are found
    /// on this date, null is returned (Should not happen unless major data shenanigans were committed in the
    /// backend).
    /// </summary>
    private DateOnly? GetTeltetecDateByIdOrLatestPublished(Guid? id, IList<TeltetecUserCompletionInfo> completions)
    {
        if (id != null)
        {
            //date does not have to be checked against today's date because the backend already enforces that
            if (completions.FirstOrDefault(i => i.TeltetecId == id)?.Date is { } date) 
                return date;
        }
        var today = DateOnly.FromDateTime(DateTime.Now);
        // Max over nullable dates skips nulls and returns null when no date is on or before today.
        // That is the null the caller closes the page on. An Id with no matching completion falls
        // back to the latest date too.
        return completions.Select(i => (DateOnly?)i.Date).Where(d => d <= today).Max();
    }

    private CalendarDayInfo? GetNextTeltetecDayInfo(DateOnly date) => TeltetecCalendarDays.FirstOrDefault(d => d.Date > date);
    private CalendarDayInfo? GetPreviousTeltetecDayInfo(DateOnly date) => TeltetecCalendarDays.LastOrDefault(d => d.Date < date);
    private TeltetecUserCompletionInfo? GetCompletionByTeltetecId(Guid teltetecId) => _teltetecCompletionList.FirstOrDefault(c => c.TeltetecId == teltetecId);
    private TeltetecUserCompletionInfo? GetCompletionByDate(DateOnly date) => _teltetecCompletionList.FirstOrDefault(i => i.Date == date);

    private static double GetScoreAvg(List<TeltetecUserCompletionInfo> teltetecUserCompletionInfos) =>
        teltetecUserCompletionInfos
        .Where(i => i.IsCompleted)
        .Select(i => i.Score)
        .DefaultIfEmpty(null)
        .Average() ?? 0;

    /// <summary>
    /// Reads the current streak from the latest day on or before today and the longest streak across all days.
    /// Returns a tuple of (current streak, longest streak).
    /// </summary>
    private static (int Current, int Longest) GetStreaks(List<CalendarDayInfo> calendarDays)
    {
        if (calendarDays.Count == 0)
            return (0, 0);

        var today = DateOnly.FromDateTime(DateTime.Now);

        var todayVal = calendarDays.LastOrDefault(d => d.Date <= today);
        //current streak is based on a recovered streak (this is used for the banner to show)
        var currentStreak = todayVal?.DailyStreakKind switch
        {
            DailyStreakKind.Recovered => todayVal.StartingStreakLength,
            _ => todayVal?.StreakLength ?? 0
        };
        var longStreak = calendarDays.Max(d => d.TotalStreakLength);
        // Longest is never below current. A max TotalStreakLength of 4 with a current streak of 6
        // gives (6, 6).
        return (currentStreak, Math.Max(longStreak, currentStreak));
    }

    /// <summary>
    /// Fires only when the value actually changes, so reselecting an equal day does not invalidate
    /// a pending upgrade reload.
    /// </summary>
    partial void OnSelectedTeltetecDayChanged(CalendarDayInfo? value) => _selectedDayVersion++;

    partial void OnSelectedMonthChanged(DateOnly? value) => UpdateMonthDays();

    /// <summary>
    /// Updates MonthDays from _monthBuckets based on the currently SelectedMonth.
    /// Computing these upfront during Initialize avoids expensive per-property lookups during UI rendering.
    /// </summary>
    private void UpdateMonthDays()
    {
        if (SelectedMonth is { } month && _monthBuckets.TryGetValue(month, out var bucket))
            MonthDays = bucket;
        else
            MonthDays = [];
    }

    [RelayCommand(CanExecute = nameof(CanPlay))]
    private async Task PlayTeltetec()
    {
        if (CurrentTeltetec is null)
        {
            await _interactionService.AlertAsync("Error", "No Teltetec was selected");
            return;
        }

        // Zero hands means the day is locked, whatever IsSubscribed says. The paywall is the only
        // route into it.
        if (CurrentTeltetec.HandsToPlay == 0)
        {
            // Locked day: the only path to play it is the paywall overlay. Capture the versions before
            // awaiting the sheet; if either moved while it was up, the press is stale.
            var requestedId = CurrentTeltetec.Id;
            // Capture both versions before the await. Closing, dismissing or picking another day
            // while the paywall is up makes the reload and play below skip.
            var presentation = _presentationVersion;
            var selectedDay = _selectedDayVersion;

            if (!await _paywallService.ShowPaywall(new PaywallRequest(
                PaywallReason.TeltetecArchive,
                PaywallLaunchMode.Standard,
                "teltetec.archive",
                false,
                false)))
                return;

            await ReloadAfterUpgrade(presentation, selectedDay);
            // Play only if the same teltetec is still loaded and now has hands. A failed unlock
            // leaves HandsToPlay at 0, so nothing starts.
            if (OwnsPage(presentation, selectedDay)
                && !IsLoading
                && CurrentTeltetec is { } teltetec
                && teltetec.HandsToPlay > 0
                && teltetec.Id == requestedId)
                await PlayTeltetecCore(requestedId);
            return;
        }

        await PlayTeltetecCore(CurrentTeltetec.Id);
    }

    [RelayCommand(CanExecute = nameof(CanPlay))]
    private async Task ResumeTeltetec()
    {
        if (CurrentTeltetec is null)
        {
            await _interactionService.AlertAsync("Error", "No Teltetec hand to resume");
            return;
        }
        // First unfinished hand. If every hand is done, the count is used, which is the last hand
        // since hands are 1-based.
        var hand = CurrentTeltetec.Decisions.FirstOrDefault(d => !d.IsCompleted)?.Hand ?? CurrentTeltetec.Decisions.Count();
        await PlayTeltetecCore(CurrentTeltetec.Id, hand);
    }

    [RelayCommand(CanExecute = nameof(CanPlay))]
    private async Task PlayTeltetecHand(int hand)
    {
        if (CurrentTeltetec is null)
        {
            await _interactionService.AlertAsync("Error", "No Teltetec was selected");
            return;
        }

        // Hands are 1-based: valid values run from 1 to HandsToPlay.
        if (hand < 1 || hand > CurrentTeltetec.HandsToPlay)
        {
            var message = $"Hand '{hand}' was selected, but {CurrentTeltetec.PublishDate} only has '{CurrentTeltetec.HandsToPlay}' hands";
            await _interactionService.AlertAsync("Error", message);
            return;
        }
        await PlayTeltetecCore(CurrentTeltetec.Id, hand, singleHandMode: true);
    }

    private async Task PlayTeltetecCore(Guid teltetecId, int hand = 1, bool singleHandMode = false)
    {
        var message = NavigationRequestMessage.TeltetecGame(new TeltetecGameRouteState
        {
            Id = teltetecId,
            Hand = hand,
            PlayMode = DeterminePlayMode(teltetecId, singleHandMode)
        });
        Messenger?.Send(message);
        //This gives the Navigate(close) command a chance to park. Appears to be needed because Navigate fires but settles on the current page?
        await Task.Delay(500);
    }

    private TeltetecPlayMode DeterminePlayMode(Guid teltetecId, bool singleHandMode)
    {
        // Order matters. Single-hand replay wins over everything, and a completed teltetec replays
        // in full even if progress is still set.
        if (singleHandMode) return TeltetecPlayMode.SingleHandReplay;

        var completion = GetCompletionByTeltetecId(teltetecId);
        if (completion?.IsCompleted == true) return TeltetecPlayMode.FullReplay;
        if (completion?.HasProgress == true) return TeltetecPlayMode.Resume;
        return TeltetecPlayMode.New;
    }

    [RelayCommand]
    private void ReviewTeltetec() => TeltetecHomePageSteps = TeltetecHomePageSteps.Review;

    [RelayCommand]
    private void CloseReview() => TeltetecHomePageSteps = TeltetecHomePageSteps.Home;

    [RelayCommand]
    private async Task UpgradeToPro()
    {
        // Capture the presentation version before awaiting the overlay so the reload below
        // only runs if this page still owns it.
        var presentation = _presentationVersion;
        if (await _paywallService.ShowPaywall(PaywallReason.TeltetecArchive))
            await ReloadAfterUpgrade(presentation, _selectedDayVersion);
    }

    private async Task ReloadAfterUpgrade(int presentation, int selectedDay)
    {
        IsSubscribed = _userSessionManager.HasValidSubscription();
        // Clearing the cache makes the reload below fetch the teltetec again, so a newly unlocked
        // day comes back with its hands instead of the locked copy.
        _teltetecManager.ClearTeltetecCache();
        // The subscription flag and cache are refreshed even when the page no longer owns the
        // result; only the day reload is skipped. Skipped too while another load is running or no
        // day is selected.
        if (!OwnsPage(presentation, selectedDay) || IsLoading || SelectedTeltetecDay is null) return;

        // Same calendar day: keeping the loaded CurrentTeltetec would make ChangeTeltetecDate bail early.
        CurrentTeltetec = null;
        await ChangeTeltetecDate(SelectedTeltetecDay);
    }

    /// <summary>
    /// True only while the page still owns the versions captured before an await and has not been
    /// closed. Close cancels _cts, so a reload that resumes after closing does nothing.
    /// </summary>
    private bool OwnsPage(int presentation, int selectedDay) =>
        presentation == _presentationVersion
        && selectedDay == _selectedDayVersion
        && !_cts.IsCancellationRequested;

    [RelayCommand]
    private async Task ReviewTeltetecExplanation(int hand)
    {
        var index = hand - 1;
        if (CurrentTeltetec is null || index < 0 || index >= CurrentTeltetec.Decisions.Count)
        {
            await _interactionService.AlertAsync("Error", $"Hand '{index}' is out of range for the current Teltetec");
            return;
        }
        await TeltetecExplanationDialogViewModel.ShowAsync(_interactionService, CurrentTeltetec.Decisions[index]);
    }

    [RelayCommand]
    private async Task ReviewHandInSimBrowser(int hand)
    {
        var index = hand - 1;
        if (CurrentTeltetec is null || index < 0 || index >= CurrentTeltetec.Decisions.Count)
        {
            await _interactionService.AlertAsync("Error", $"Hand '{index}' is out of range for the current Teltetec");
            return;
        }
        CurrentDecisionReview = CurrentTeltetec?.Decisions[index];
        // A decision without YourHand cannot be opened in the sim browser.
        if (CurrentDecisionReview?.YourHand is not { } userHand)
        {
            await _interactionService.AlertAsync("Error", $"Unable to locate decision review for hand '{index}'");
            return;
        }

        var simId = CurrentDecisionReview.PokerSimId;
        var nodeId = CurrentDecisionReview.ExternalEndNodeId;
        //trim the last segment from nodeId
        //removes the last reference to a path (next is let's say raising to for example)
        var positionalHandPath = nodeId[..nodeId.LastIndexOf(':')];
        //this allows us to recreate the decision by the external id sent back in the simreview structure
        var spotReviewContext = new SpotReviewContext(
            userHand,
            CurrentDecisionReview.Position,
            nodeId);

        NavigationRequestMessage.SimBrowserFromSpot(
            simId,
            positionalHandPath,
             spotReviewContext).Send();
    }

    [RelayCommand]
    private async Task ChangeTeltetecDate(CalendarDayInfo dayInfo)
    {
        // Taps made while a load runs are dropped, not queued.
        if (IsLoading) return;

        //same day tapped again: just snap the sheet, skip reloading
        if (CurrentTeltetec?.PublishDate == dayInfo.Date)
        {
            // Pulsing true then false makes the view see a change on every tap; leaving it true
            // would not notify again.
            ShouldSnapSheetToTop = true;
            ShouldSnapSheetToTop = false;
            return;
        }
        try
        {
            IsLoading = true;
            // Assigned before the fetch, so the day version moves at once and any upgrade reload
            // still waiting becomes stale.
            SelectedTeltetecDay = dayInfo;

            //get what we need
            var teltetecCompletion = GetCompletionByDate(dayInfo.Date);
            if (teltetecCompletion is null)
            {
                await _interactionService.AlertAsync("Error", $"Teltetec not found for date '{dayInfo.Date}'");
                _logger.LogError("No Teltetec completion found for date {Date}", dayInfo.Date);
                // Returns with SelectedTeltetecDay moved to the new day while CurrentTeltetec still
                // holds the previous one.
                return;
            }
            var teltetecId = teltetecCompletion.TeltetecId;

            //get teltetec from server
            var teltetecQuizResult = await _teltetecManager.GetTeltetec(teltetecId, true, _cts.Token);
            if (teltetecQuizResult.IsError)
            {
                if (teltetecQuizResult.Error.Kind == ApiErrorKind.Network)
                    await _interactionService.AlertAsync("Error", "Could not retrieve the Teltetec from the server because of a network connectivity issue");
                else
                {
                    _logger.LogError(teltetecQuizResult.Error.Exception, "Could not retrieve the Teltetec: {TeltetecId} {Details} {Kind} {StatusCode}", teltetecId, teltetecQuizResult.Error.Details, teltetecQuizResult.Error.Kind, teltetecQuizResult.Error.StatusCode);
                    await _interactionService.AlertAsync("Error", "Could not retrieve the Teltetec");
                } 
                // Any fetch failure closes the whole page, not just this day.
                Close();
                return;
            }

            // does not download the image, only updates the vm accordingly
            var newTeltetec = new TeltetecQuizViewModel(teltetecQuizResult.Value, teltetecCompletion);
            CurrentTeltetec = newTeltetec;

            // Update next and previous buttons
            PreviousTeltetecDay = GetPreviousTeltetecDayInfo(dayInfo.Date);
            NextTeltetecDay = GetNextTeltetecDayInfo(dayInfo.Date);

            //snaps the sheet to its top so the title and date stay on screen as the content behind it changes
            ShouldSnapSheetToTop = true;
            ShouldSnapSheetToTop = false;

            // Still inside the try, so IsLoading and the disabled play commands hold until the
            // image finishes. A failed image does not fail the load.
            await LoadQuizImageAsync(newTeltetec, _imageLoader, _cts.Token);

        }
        finally
        {
            IsLoading = false;
        }
    }
    [RelayCommand]
    private async Task GoToPreviousTeltetecDay()
    {
        if (PreviousTeltetecDay is not null)
            await ChangeTeltetecDateCommand.ExecuteAsync(PreviousTeltetecDay);
    }

    [RelayCommand]
    private async Task GoToNextTeltetecDay()
    {
        if (NextTeltetecDay is not null)
            await ChangeTeltetecDateCommand.ExecuteAsync(NextTeltetecDay);
    }

    // loads the quiz image into the given quiz and returns whether it was loaded
    private async Task<bool> LoadQuizImageAsync(TeltetecQuizViewModel quiz, ImageLoader imageLoader, CancellationToken ct = default)
    {
        if (!string.IsNullOrWhiteSpace(quiz.ImageUrl))
        {
            Avalonia.Media.Imaging.Bitmap? authorImage = null;
            try
            {
                // Loading runs off the calling thread. The assignment below happens after the
                // await returns.
                authorImage = await Task.Run(() => imageLoader.LoadImage(quiz.ImageUrl!, ct));
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to load the {AuthorImage}", quiz.ImageUrl);
                return false;
            }
            // Writes to the quiz passed in, which may no longer be CurrentTeltetec if the day
            // changed meanwhile.
            quiz.AuthorImage = authorImage;
            return true;
        }
        return false;
    }

    [RelayCommand]
    private void ToggleShowCalendar()
    {
        IsShowingCalendar = !IsShowingCalendar;
    }

    [RelayCommand]
    private async Task CopyResult()
    {
        if (CurrentTeltetec is null) return;

        var text = TeltetecResultTextFormatter.Build(
            null,
            CurrentTeltetec.PublishDate,
            CurrentTeltetec.Score ?? 0,
            CurrentTeltetec.Decisions,
            null);

        // An empty result is not copied and the flag is not set.
        if (string.IsNullOrWhiteSpace(text)) return;

        await _clipboardService.SetTextAsync(text);
        // The copied flag shows for 1.5 seconds and then clears.
        IsResultCopied = true;
        await Task.Delay(1500);
        IsResultCopied = false;
    }

    protected override void Close()
    {
        _presentationVersion++;
        // Cancel before Dispose so running loads see the cancellation; the version bump makes
        // OwnsPage fail for them as well.
        _cts.Cancel();
        _cts.Dispose();
        base.Close();
    }
    //triggered anytime a Teltetec hand autocompletes or completes through user input
    private void OnTeltetecHandCompleted(object recipient, TeltetecHandCompletedMessage message)
    {
        // Replays never change stored progress.
        if (message.IsReplay) return;

        try
        {
            //update the local completion list to reflect the single hand progress
            var completion = GetCompletionByTeltetecId(message.TeltetecQuiz.Id);
            if (completion is not null)
                completion.HasProgress = true;

            //if this is a hand inside the currently shown quiz, flip its status live
            //the teltetec is still incomplete at this point, only this hand is done
            if (CurrentTeltetec?.Id == message.TeltetecQuiz.Id)
            {
                // A finished hand marks the teltetec as in progress; full completion arrives
                // separately as TeltetecCompletedMessage.
                CurrentTeltetec.IsIncomplete = true;

                //the ViewModel and its decisions are created once per loaded quiz and
                //are the same instances the PlayTeltetec flow mutates, so we update the
                //existing hand view model in place rather than reloading the whole quiz
            
                //hand is 1 based, decisions is 0 based
                var index = message.Hand - 1;
                // Checked against both lists, since the message's quiz and the loaded view model
                // may differ in hand count.
                if (index >= 0 && index < CurrentTeltetec.Decisions.Count
                                && index < message.TeltetecQuiz.Hands.Count)
                {
                    TeltetecDecisionViewModel hand = CurrentTeltetec.Decisions[index];
                    TeltetecHand teltetecHand = message.TeltetecQuiz.Hands[index];

                    hand.ApplyFromHand(teltetecHand, index, message.Answer);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error handling TeltetecHandCompletedMessage for {Id} {Date} {Hand} in Teltetec Home", message.TeltetecQuiz.Id, message.TeltetecQuiz.PublishDate, message.Hand);
        }
    }

     /// <summary>
     /// Async void handler: anything thrown after an await would escape to the caller's context, so
     /// the whole body sits in the try.
     /// </summary>
     private async void OnTeltetecCompleted(object recipient, TeltetecCompletedMessage message)
     {
        if (message.IsReplay) return;

        try
        {
            // Optimistic local update so the calendar reflects completion without waiting on the API
            ApplyLocalTeltetecCompletion(message.TeltetecQuiz.Id, message.TeltetecQuiz.PublishDate, message.Score);

            // Resync to pick up the server streak shape, overwriting the streak values
            await ResyncTeltetecDay(message.TeltetecQuiz.Id, message.TeltetecQuiz.PublishDate, true, message.Score);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error handling TeltetecCompletedMessage for {Id} {Date} in Teltetec Home", message.TeltetecQuiz.Id, message.TeltetecQuiz.PublishDate);
        }
     }

    /// <summary>
    /// Optimistic in-memory update of completion data, streaks, and averages for a just-completed Teltetec.
    /// The resync overwrites these values with the server's data.
    /// </summary>
    private void ApplyLocalTeltetecCompletion(Guid teltetecId, DateOnly publishDate, double score)
    {
        var today = DateOnly.FromDateTime(DateTime.Now);

        // List data, which feeds the teltetec slot cards, the next/previous teltetec checks, and the averages
        var completion = GetCompletionByTeltetecId(teltetecId);
        if (completion is not null)
        {
            completion.IsCompleted = true;
            completion.Score = score;
            completion.HasProgress = false;
            // An existing CompletedDate is kept. A teltetec published on the 10th and finished on
            // the 12th counts toward the streak only if it already did.
            completion.CompletedDate ??= today;
            completion.CountsTowardsStreak = completion.CountsTowardsStreak || completion.CompletedDate == completion.Date;
        }

        // Calendar cell
        var calendarDay = TeltetecCalendarDays.FirstOrDefault(d => d.Date == publishDate);
        if (calendarDay is not null)
        {
            calendarDay.IsCompleted = true;
            calendarDay.Score = score;
            calendarDay.CompletedDate ??= today;
            calendarDay.CountsTowardsStreak = calendarDay.CountsTowardsStreak || calendarDay.CompletedDate == calendarDay.Date;
        }

        // Open quiz slot
        if (CurrentTeltetec?.Id == teltetecId)
        {
            CurrentTeltetec.IsCompleted = true;
            CurrentTeltetec.IsIncomplete = false;
            CurrentTeltetec.Score = score;
        }

        //reapply streak primitives and rebuild each cell's banner line
        TeltetecCalendarHelper.ApplyStreakKinds(TeltetecCalendarDays, today, _earliestRecoverableDate);

        GamesPlayed = _teltetecCompletionList.Count(i => i.IsCompleted);
        AvgScore = GetScoreAvg(_teltetecCompletionList);

        var (currentStreak, longestStreak) = GetStreaks(TeltetecCalendarDays);
        CurrentStreak = currentStreak;
        LongestStreak = longestStreak;
    }

    /// <summary>
    /// Re-fetches the completion days around the given date and (if it is the open teltetec)
    /// the quiz itself, then reconciles with the local optimistic update. When forceCompleted is set
    /// (fresh-play completion guarantee), a server response that has not caught up yet is upgraded
    /// locally, using knownScore when given, instead of overwriting the optimistic completed state.
    /// </summary>
    private async Task ResyncTeltetecDay(Guid teltetecId, DateOnly publishDate, bool forceCompleted = false, double? knownScore = null)
    {
        // Pull the +/-1 day window so the re-anchored completion dates of the newly completed teltetec and
        // its neighbor come down too, matching what initial load reconciles. One fetch covers both.
        var cardlesResult = await _teltetecManager.GetCardles(
            after: publishDate.AddDays(-1),
            before: publishDate.AddDays(1),
            limit: null,
            useLocalTime: false,
            token: _cts.Token);

        if (cardlesResult.IsError)
        {
            _logger.LogError(cardlesResult.Error.Exception, "Failed to resync Teltetec completions for {Date}: {Details} {Kind} {StatusCode}", publishDate, cardlesResult.Error.Details, cardlesResult.Error.Kind, cardlesResult.Error.StatusCode);
            return;
        }

        var refreshed = cardlesResult.Value.Items.FirstOrDefault(c => c.TeltetecId == teltetecId);
        // If the server does not return this teltetec, the optimistic values stay.
        if (refreshed is null)
            return;

        // The server may not yet show the completion. Forcing it keeps a finished game from
        // reverting to unplayed.
        if (forceCompleted)
        {
            refreshed.IsCompleted = true;
            refreshed.HasProgress = false;
            if (knownScore.HasValue)
                refreshed.Score = knownScore;
            refreshed.CompletedDate ??= DateOnly.FromDateTime(DateTime.Now);
            refreshed.CountsTowardsStreak = refreshed.CountsTowardsStreak || refreshed.CompletedDate == refreshed.Date;
        }

        var localIndex = _teltetecCompletionList.FindIndex(c => c.TeltetecId == teltetecId);
        // Replaces the entry with the server instance, so later lookups by id return the refreshed
        // object.
        if (localIndex >= 0)
            _teltetecCompletionList[localIndex] = refreshed;
        else
            _teltetecCompletionList.Add(refreshed);

        var streak = cardlesResult.Value.StreakInfo;
        // Without streak info, the previous floor is kept.
        if (streak is not null)
            _earliestRecoverableDate = streak.EarliestRecoverableDate;

        var todayDate = DateOnly.FromDateTime(DateTime.Now);

        // Calendar cell + rebuilt streak lines from the re-anchored intervals
        var calendarDay = TeltetecCalendarDays.FirstOrDefault(d => d.Date == publishDate);
        if (calendarDay is not null)
        {
            calendarDay.IsCompleted = refreshed.IsCompleted;
            calendarDay.Score = refreshed.Score;
            calendarDay.CompletedDate = refreshed.CompletedDate;
            calendarDay.CountsTowardsStreak = refreshed.CountsTowardsStreak || refreshed.CompletedDate == refreshed.Date;
        }
        TeltetecCalendarHelper.ApplyStreakKinds(TeltetecCalendarDays, todayDate, _earliestRecoverableDate);

        GamesPlayed = _teltetecCompletionList.Count(i => i.IsCompleted);
        AvgScore = GetScoreAvg(_teltetecCompletionList);

        var (currentStreak, longestStreak) = GetStreaks(TeltetecCalendarDays);
        CurrentStreak = currentStreak;
        LongestStreak = longestStreak;

        // Swap the open quiz viewmodel so value conversion (and results on replay) reflect persisted data
        if (CurrentTeltetec?.Id != teltetecId)
            return;

        var quizResult = await _teltetecManager.GetTeltetec(teltetecId, true, _cts.Token);
        if (quizResult.IsError)
        {
            _logger.LogError(quizResult.Error.Exception, "Failed to resync Teltetec quiz {TeltetecId}: {Details} {Kind} {StatusCode}", teltetecId, quizResult.Error.Details, quizResult.Error.Kind, quizResult.Error.StatusCode);
            return;
        }

        // Carry the loaded author image across the swap so the banner doesn't flicker
        var newQuiz = new TeltetecQuizViewModel(quizResult.Value, refreshed) { AuthorImage = CurrentTeltetec?.AuthorImage };
        CurrentTeltetec = newQuiz;
    }

    public bool CanRehydrate(RouteState state) =>
        state is TeltetecHomeRouteState;

    public ValueTask Rehydrate(RouteState state)
    {
        // Only TeltetecHomeRouteState is accepted, matching CanRehydrate.
        if (state is not TeltetecHomeRouteState teltetecState)
            throw new ArgumentException("Invalid state", nameof(state));

        _routeState = teltetecState;
        return ValueTask.CompletedTask;
    }
}
