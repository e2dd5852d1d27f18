/*
 * Backs a home-screen widget for the daily Teltetec: it loads completions and streak info through
 * TeltetecManager, turns them into a seven-day strip, picks a call-to-action state, and shows a
 * topic panel and a countdown. RefreshAsync is the hub, run at initialization, after a non-replay
 * completion message and when the countdown passes zero. It fills the calendar fields, then
 * RefreshCtaState derives CtaState and FocusDay from them, then LoadTopicAsync fetches the topic.
 * Tick drives UpdateCountdown, which reads the streak info and server clock offset saved by the
 * last refresh. PlayCtaTeltetec uses CtaState to choose which completion to open, sending the paid
 * states through a paywall check first.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.Teltetec.Messages;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Teltetec;
using Belrirel.Ui.Shared.Paywall;
using System.Collections.Generic;

using Belrirel.Ui.Utilities;

using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class TeltetecWidgetViewModel : HomeWidgetViewModel
{
    private readonly TeltetecManager _teltetecManager;
    private readonly PaywallService _paywallService;
    private readonly ILogger<TeltetecWidgetViewModel> _logger;

    /// <summary>
    /// HandsToPlay is null when no topic is loaded, the fetch failed or the Teltetec has no hands,
    /// and then the generic text is used; with 12 hands it reads "Finish 12 hands to keep your
    /// streak".
    /// </summary>
    public string? PlayTodaySubtitle => HandsToPlay is int n
        ? $"Finish {n} hands to keep your streak"
        : "Finish today's Teltetec to keep your streak";

    /// <summary>
    /// Built by the helper from the full completion list, so it can hold dates outside WeekDays;
    /// CurrentStreak reads yesterday's entry from here.
    /// </summary>
    [ObservableProperty] private List<CalendarDayInfo> _teltetecCalendarDays = [];
    [ObservableProperty] private ObservableCollection<TeltetecCalendarDayDisplayModel> _weekDays = [];
    /// <summary>
    /// Raw completions from the last successful load, used to map a display day back to its
    /// TeltetecId for the topic panel and for playing.
    /// </summary>
    private List<TeltetecUserCompletionInfo> _teltetecCompletionList = [];
    [ObservableProperty] private TeltetecCalendarDayDisplayModel? _focusDay;
    [ObservableProperty] private TeltetecCalendarDayDisplayModel? _currentDay;
    /// <summary>
    /// The recoverable day also supplies the day name in the eyebrow and the recovery subtitles, so
    /// those computed strings are notified when it changes.
    /// </summary>
    [ObservableProperty][NotifyPropertyChangedFor(nameof(TopicEyebrow), nameof(RecoverStreakSubtitle), nameof(RecoverStreakPaywallSubtitle))] private TeltetecCalendarDayDisplayModel? _recoverableDay;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TopicEyebrow))]
    [NotifyPropertyChangedFor(nameof(IsRecoveringStreak))]
    private TeltetecWidgetCtaState _ctaState;

    [ObservableProperty] private int _currentStreak;
    [ObservableProperty] private bool _isStreakBroken;
    [ObservableProperty] private string? _countdownText;
    [ObservableProperty] private string? _topicTitle;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(PlayTodaySubtitle))] private int? _handsToPlay;
    /// <summary>
    /// MissedDaysText is derived from this count, so it is notified with it.
    /// </summary>
    [ObservableProperty][NotifyPropertyChangedFor(nameof(MissedDaysText))] private int _missedDays;

    /// <summary>
    /// During recovery this names the missed day, for example "Tuesday's topic" or "Yesterday's
    /// topic".
    /// </summary>
    public string? TopicEyebrow => IsRecoveringStreak ? $"{RecoverableDayName(true)}'s topic" : "Today's topic";
    public string RecoverStreakSubtitle => $"Complete {RecoverableDayName()}'s Teltetec now to save your streak";
    public string RecoverStreakPaywallSubtitle => $"Pro members can play {RecoverableDayName()}'s Teltetec to save their streak";


    /// <summary>
    /// Capacity one, so at most one refresh runs at a time.
    /// </summary>
    private readonly SemaphoreSlim _refreshLock = new(1, 1);
    /// <summary>
    /// Built once in the constructor, so these placeholder dates come from the day the view model
    /// was created.
    /// </summary>
    private readonly List<TeltetecCalendarDayDisplayModel> _emptyDays;
    private TeltetecStreakInfo? _streakInfo;
    /// <summary>
    /// Server time minus local UTC at the last load, zero when the server sends no time; the
    /// countdown subtracts it to follow the server's clock.
    /// </summary>
    private TimeSpan _serverClockDelta = TimeSpan.Zero;
    /// <summary>
    /// Set on a failed load, an unexpected exception, or a CTA with no matching completion; cleared
    /// at the start of each refresh and checked first by RefreshCtaState.
    /// </summary>
    private bool _hasActiveError;
    /// <summary>
    /// Guards the rollover refresh so a countdown at zero triggers it once per tick run rather than
    /// on every tick.
    /// </summary>
    private bool _rolloverRefreshPending;
    /// <summary>
    /// Id whose topic is currently shown; stays null when the panel is blank or the last fetch
    /// failed.
    /// </summary>
    private Guid? _topicTeltetecId;

    public TeltetecWidgetViewModel(
        TeltetecManager teltetecManager,
        PaywallService paywallService,
        ILogger<TeltetecWidgetViewModel> logger)
    {
        _teltetecManager = teltetecManager;
        _paywallService = paywallService;
        _logger = logger;
        GlobalMessenger.Register<TeltetecCompletedMessage>(this, OnTeltetecCompleted);

        var today = DateOnly.FromDateTime(DateTime.Now);
        // Placeholders cover today and the six days before it, newest first, all with zero streaks
        // and Unknown appearance.
        _emptyDays = Enumerable.Range(0, 7)
            .Select(i =>
            {
                var date = today.AddDays(-i);
                var label = _dayLabels[(int)date.DayOfWeek];
                return new TeltetecCalendarDayDisplayModel(date, label, false, false, 0, 0, 0, false, false, DailyStreakKind.Unknown);
            })
            .ToList();
        WeekDays = new ObservableCollection<TeltetecCalendarDayDisplayModel>(_emptyDays);
    }

    public bool IsRecoveringStreak => CtaState == TeltetecWidgetCtaState.RecoverStreak;

    /// <summary>
    /// Formats a missed-days count as "1 day missed" vs "N days missed" for the
    /// restore-streak card. Raised whenever <see cref="MissedDays"/> changes so the
    /// headline always reads correctly.
    /// </summary>
    public string MissedDaysText => MissedDays == 1 ? "1 day missed" : $"{MissedDays} days missed";

    private void OnTeltetecCompleted(object recipient, TeltetecCompletedMessage message)
    {
        // Replays return early, so only first-time completions reload the widget.
        if (message.IsReplay)
        {
            return;
        }

        // Fire and forget; the continuation only runs, and logs, if the refresh task faults.
        RefreshAsync().ContinueWith(
            t => _logger.LogError(t.Exception, "Failed to refresh Teltetec widget after teltetec completion"),
            TaskContinuationOptions.OnlyOnFaulted);
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // Goes through the generated command; IsInitialized is set in the finally even if the
            // refresh throws.
            await RefreshCommand.ExecuteAsync(null);
        }
        finally
        {
            IsInitialized = true;
        }
    }

    [RelayCommand]
    public async Task RefreshAsync()
    {
        // A zero timeout makes WaitAsync return false at once when a refresh is running, so
        // overlapping requests are dropped, not queued.
        if (!await _refreshLock.WaitAsync(0))
        {
            return;
        }

        try
        {
            _hasActiveError = false;
            CtaState = TeltetecWidgetCtaState.Refreshing;

            var result = await _teltetecManager.GetCardles(null, null, null, true);
            if (result.IsError)
            {
                _hasActiveError = true;
                // On error the strip falls back to the placeholder days; the finally then sets the
                // Error state through RefreshCtaState.
                WeekDays = new ObservableCollection<TeltetecCalendarDayDisplayModel>(_emptyDays);
                _logger.LogError(result.Error.Exception, "Failed to load Teltetec completions for widget.");
                CtaState = TeltetecWidgetCtaState.Error;
                return;
            }

            _teltetecCompletionList = result.Value.Items;
            _streakInfo = result.Value.StreakInfo;
            // For example, a server time of 12:00:10 against a local 12:00:00 gives a delta of +10
            // seconds.
            _serverClockDelta = _streakInfo?.ServerUtcNow is { } serverUtcNow
                ? serverUtcNow - DateTimeOffset.UtcNow
                : TimeSpan.Zero;
            var today = DateOnly.FromDateTime(DateTime.Now);
            // When no earliest recoverable date is sent, today is passed, so earlier days are not
            // treated as recoverable.
            TeltetecCalendarDays = TeltetecCalendarHelper.CreateCalendarDays(_teltetecCompletionList,
                today,
                _streakInfo?.EarliestRecoverableDate is { } earliestRecoverableDate ? earliestRecoverableDate : today);
            BuildWeekDays(today, TeltetecCalendarDays);
            CurrentDay = WeekDays.FirstOrDefault(x => x.Date == today);
            // WeekDays runs oldest to newest, so this picks the earliest past recoverable streak
            // break in the strip.
            RecoverableDay = WeekDays.FirstOrDefault(x => x.IsStreakBreakRecoverable && x.IsStreakBreaker && x.Date < today);
            // Counts incomplete days from the recoverable day up to yesterday; with the break
            // three days ago, the day before yesterday completed and yesterday missed, the result
            // is 2.
            MissedDays = RecoverableDay == null
                ? 0
                : WeekDays.Count(d => d.Date >= RecoverableDay.Date && d.Date < today && !d.IsCompleted);
            // Once today is completed its own streak length is shown; otherwise the streak carried
            // from yesterday, or 0 when yesterday has no entry.
            if (CurrentDay?.IsCompleted == true)
            {
                CurrentStreak = CurrentDay.StreakLength;
            }
            else
            {
                CurrentStreak = TeltetecCalendarDays.FirstOrDefault(x => x.Date == today.AddDays(-1))?.StreakLength ?? 0;
            }

            // Updates the CTA before the topic fetch, which may take time; the finally runs it
            // again.
            RefreshCtaState();

            // The topic follows the recoverable day first, then today if it is not yet completed;
            // otherwise the panel is cleared.
            var dayForTopic = RecoverableDay is not null
                ? RecoverableDay
                : CurrentDay is { IsCompleted: false }
                    ? CurrentDay
                    : null;

            await LoadTopicAsync(dayForTopic);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to refresh Teltetec widget");
            _hasActiveError = true;
        }
        finally
        {
            // Clearing the flag lets a later countdown expiry start another refresh;
            // RefreshCtaState here also turns any caught error into the Error state.
            _rolloverRefreshPending = false;
            RefreshCtaState();
            _refreshLock.Release();
        }
    }

    /// <summary>
    /// Fetches the Teltetec for the given day (today or a recoverable missed day) and surfaces its
    /// title and hand count for the home widget's topic panel. Silently leaves the panel blank
    /// if the day has no Teltetec or the fetch fails.
    /// </summary>
    private async Task LoadTopicAsync(TeltetecCalendarDayDisplayModel? topicDay)
    {
        // A null day matches no completion, so the id is null and the panel is cleared below.
        var teltetecId = _teltetecCompletionList.FirstOrDefault(x => x.Date == topicDay?.Date)?.TeltetecId;
        // Skips the fetch when the topic is unchanged. When both are null the panel is already
        // blank, because a failed fetch also leaves _topicTeltetecId null.
        if (teltetecId == _topicTeltetecId)
        {
            return;
        }

        // Cleared before the fetch so an old topic is not left showing if the new fetch fails.
        TopicTitle = null;
        HandsToPlay = null;
        _topicTeltetecId = null;

        if (teltetecId is not { } id)
        {
            return;
        }

        try
        {
            var result = await _teltetecManager.GetTeltetec(id, true, CancellationToken.None);
            if (result.IsError)
            {
                _logger.LogWarning(result.Error.Exception, "Failed to load Teltetec {TeltetecId} topic for widget", id);
                return;
            }

            // The id is recorded only on success, so a failed fetch is retried on the next
            // refresh.
            _topicTeltetecId = id;
            TopicTitle = string.IsNullOrWhiteSpace(result.Value.Title) ? null : result.Value.Title;
            HandsToPlay = result.Value.Hands.Count > 0 ? result.Value.Hands.Count : null;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to load Teltetec {TeltetecId} topic for widget", id);
        }
    }

    /// <summary>
    /// Friendly name of the recoverable (streak-break) day shown by the restore-streak card.
    /// Days before yesterday are named by their weekday; otherwise falls back to "yesterday".
    /// </summary>
    private string RecoverableDayName(bool capitalize = false)
    {
        if (RecoverableDay is { } rec)
        {
            // Only days before yesterday are named by weekday, and DayOfWeek names are always
            // capitalized, so the capitalize flag only affects the "yesterday" fallback.
            if (rec.Date < DateOnly.FromDateTime(DateTime.Now).AddDays(-1))
            {
                return rec.Date.DayOfWeek.ToString();
            }
        }

        return capitalize ? "Yesterday" : "yesterday";
    }

    /// <summary>
    /// Derives the CTA state and focus day from the current error, day and streak state.
    /// </summary>
    private void RefreshCtaState()
    {
        // Precedence is error, then not yet loaded, then recovery, then today completed, then a
        // live streak, then an expired streak.
        if (_hasActiveError)
        {
            CtaState = TeltetecWidgetCtaState.Error;
            FocusDay = null;
            return;
        }

        // Keep the loading spinner until the first successful refresh populates CurrentDay.
        // Otherwise button flashes "Play today's Teltetec" while streak info is still unknown.
        if (CurrentDay is null)
        {
            CtaState = TeltetecWidgetCtaState.Refreshing;
            FocusDay = null;
            return;
        }

        // A recoverable missed day outranks today's state, even when today is already completed.
        if (RecoverableDay is not null)
        {
            CtaState = TeltetecWidgetCtaState.RecoverStreak;
            FocusDay = RecoverableDay;
        }
        else if (CurrentDay!.IsCompleted)
        {
            CtaState = TeltetecWidgetCtaState.TodayCompleted;
            FocusDay = CurrentDay;
        }
        else if (CurrentStreak > 0)
        {
            CtaState = TeltetecWidgetCtaState.PlayToday;
            FocusDay = CurrentDay;
        }
        else
        {
            CtaState = TeltetecWidgetCtaState.StreakExpired;
            FocusDay = CurrentDay;
        }
    }

    /// <inheritdoc/>
    public override void Tick()
    {
        UpdateCountdown();
    }

    private void UpdateCountdown()
    {
        // Recovery counts down to its own expiry when given, else to the next unlock; Error,
        // Refreshing and StreakExpired show no countdown.
        DateTimeOffset? resetDateTime = CtaState switch
        {
            TeltetecWidgetCtaState.RecoverStreak => _streakInfo?.RecoveryExpiresAt ?? _streakInfo?.NextTeltetecUnlockTime,
            TeltetecWidgetCtaState.TodayCompleted => _streakInfo?.NextTeltetecUnlockTime,
            TeltetecWidgetCtaState.PlayToday => _streakInfo?.NextTeltetecUnlockTime,
            _ => null,
        };

        if (resetDateTime is null)
        {
            CountdownText = null;
            return;
        }

        var delay = TimeSpan.FromSeconds(15);
        // Fifteen seconds are added past the reset; with reset at 00:00:00, local 23:59:40 and a
        // +10 second delta, remaining is 20 - 10 + 15 = 25 seconds.
        var remainingTime = resetDateTime.Value - DateTimeOffset.UtcNow - _serverClockDelta + delay;
        if (remainingTime <= TimeSpan.Zero)
        {
            // The day rolled over (server reset): clear the countdown and pull the new day once.
            CountdownText = null;
            if (!_rolloverRefreshPending)
            {
                _rolloverRefreshPending = true;
                _ = RefreshCommand.ExecuteAsync(null);
            }
            return;
        }

        // Hours come from TotalHours, so a span over a day shows as, for example, 26:05:09.
        CountdownText = $"{(int)remainingTime.TotalHours:D2}:{remainingTime.Minutes:D2}:{remainingTime.Seconds:D2}";
    }

    [RelayCommand]
    private async Task PlayCtaTeltetec()
    {
        // Replaying a completed day and recovering a missed day are paid features,
        // so gate them through the capability check before routing.
        if (CtaState == TeltetecWidgetCtaState.TodayCompleted ||
            CtaState == TeltetecWidgetCtaState.RecoverStreak)
        {
            // Recovery and replay are checked against different capability names; a failed gate
            // leaves the state unchanged.
            var feature = CtaState == TeltetecWidgetCtaState.RecoverStreak
                ? "teltetec.streak-recovery"
                : "teltetec.archive";
            if (!await _paywallService.PassCapabilityGateAsync(PaywallReason.Capability, feature))
            {
                return;
            }

            // The cache is cleared only after the gate passes.
            _teltetecManager.ClearTeltetecCache();
        }

        // Play and expired states open today's Teltetec, recovery opens the missed day, and a
        // completed today opens a random earlier one.
        var teltetecToPlay = CtaState switch
        {
            TeltetecWidgetCtaState.PlayToday => GetCompletion(CurrentDay),
            TeltetecWidgetCtaState.RecoverStreak => GetCompletion(RecoverableDay),
            TeltetecWidgetCtaState.StreakExpired => GetCompletion(CurrentDay),
            TeltetecWidgetCtaState.TodayCompleted => GetRandomCompletion(),
            _ => null,
        };
        // A state with no matching completion, including Refreshing and Error, is shown as an
        // error.
        if (teltetecToPlay is null)
        {
            _hasActiveError = true;
            RefreshCtaState();
            return;
        }

        var request = NavigationRequestMessage.TeltetecHome(new() { Id = teltetecToPlay!.TeltetecId });
        Messenger?.Send(request);
        // The generated async command does not allow concurrent runs by default, so this delay
        // keeps repeated taps from sending a second navigation for half a second.
        await Task.Delay(500);
    }

    /// <summary>
    /// Builds the seven fixed date slots (the five days before today, today and tomorrow) and
    /// packs them into <see cref="WeekDays"/>. Days without calendar info get default values so
    /// the widget always renders all seven columns.
    /// </summary>
    private void BuildWeekDays(DateOnly today, IReadOnlyCollection<CalendarDayInfo> dayInfos)
    {
        WeekDays.Clear();

        // Slots run from five days ago to tomorrow, oldest first, so index 5 is today and index 6
        // is always Unavailable.
        var start = today.AddDays(-5);
        for (var i = 0; i < 7; i++)
        {
            var date = start.AddDays(i);
            var completion = dayInfos.FirstOrDefault(c => c.Date == date);
            var isCompleted = completion?.IsCompleted ?? false;
            var isToday = date == today;
            // Only an uncompleted today gets the Reminder look; it is passed as IsToday, so a
            // completed today has IsToday false.
            var isRecoveryDay = isToday && !isCompleted;
            var weekDay = new TeltetecCalendarDayDisplayModel(
                date,
                _dayLabels[(int)date.DayOfWeek],
                IsToday: isRecoveryDay,
                IsCompleted: isCompleted,
                StreakLength: completion?.StreakLength ?? 0,
                StartingStreakLength: completion?.StartingStreakLength ?? 0,
                StartingStreakLengthWithThisTeltetec: (completion?.StartingStreakLength ?? 0) + (isCompleted && date <= today ? 1 : 0),
                IsStreakBreaker: completion?.IsStreakBreak ?? false,
                IsStreakBreakRecoverable: completion is CalendarDayInfo c && c.IsStreakBreakRecoverable,
                Appearance: date > today
                    ? DailyStreakKind.Unavailable
                    : isRecoveryDay
                        ? DailyStreakKind.Reminder
                        : isCompleted
                            ? DailyStreakKind.Complete
                            : completion is CalendarDayInfo c1 && c1.IsStreakBreakRecoverable
                                ? DailyStreakKind.AtRisk
                                : completion is CalendarDayInfo c2 && c2.IsStreakBreak
                                    ? DailyStreakKind.Broken
                                    : DailyStreakKind.Unknown);

            WeekDays.Add(weekDay);
        }
    }

    /// <summary>
    /// Short day labels indexed by <see cref="DayOfWeek"/>.
    /// </summary>
    private static readonly string[] _dayLabels = ["Su", "Mo", "Tu", "We", "Th", "Fr", "Sa"];

    private TeltetecUserCompletionInfo? GetCompletion(TeltetecCalendarDayDisplayModel? model)
    {
        return model is null
            ? null
            : _teltetecCompletionList.FirstOrDefault(x => x.Date == model.Date);
    }

    private TeltetecUserCompletionInfo? GetRandomCompletion()
    {
        var today = DateOnly.FromDateTime(DateTime.Now);
        // Only days up to today are eligible; none at all returns null, which the caller shows as
        // an error.
        var completions = _teltetecCompletionList
            .Where(c => c.Date <= today)
            .ToList();
        if (completions.Count == 0)
        {
            return null;
        }

        var incomplete = completions.Where(c => !c.IsCompleted).ToList();
        // Uncompleted days are preferred: with three eligible days and one uncompleted, that one
        // is always picked; only when all are completed does a replay come from the full set.
        var pool = incomplete.Count > 0 ? incomplete : completions;
        return pool[Random.Shared.Next(0, pool.Count)];
    }
}
