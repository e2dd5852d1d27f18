/*
 * Holds the bindable state of one seat at a poker table as MVVM-toolkit observable properties,
 * plus computed display properties that are re-announced through NotifyPropertyChangedFor whenever
 * the fields they read change. When IsActing turns true with a positive TimerDuration, a
 * thread-pool timer posts TimerProgress updates to the UI thread every 50 ms until the duration
 * has passed. TimerDuration must therefore be set before IsActing, because changing the duration
 * alone starts nothing. A non-blank LastAction shows a banner for two seconds and then clears
 * itself, and SetCards refills the existing Cards collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Poker;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

[DebuggerDisplay("{AbsolutePosition} {CurrentStack}")]
public partial class PokerTablePlayer : ObservableObject
{
    /// <summary>
    /// Created in StartTimer and disposed in StopTimer; its callback runs off the UI thread.
    /// </summary>
    private System.Threading.Timer? _timer;
    private DateTime _timerStartTime;

    [ObservableProperty]
    private string _username = "";

    [ObservableProperty]
    private AbsolutePosition? _absolutePosition;

    [NotifyPropertyChangedFor(nameof(HasStatus))]
    [NotifyPropertyChangedFor(nameof(StatusText))]
    [NotifyPropertyChangedFor(nameof(StackText))]
    [ObservableProperty]
    private float _currentStack;

    [ObservableProperty]
    private float _chipsOut;

    [ObservableProperty]
    private string _chipCss;

    [ObservableProperty]
    private bool _isDealer;

    [NotifyPropertyChangedFor(nameof(HasTimer))]
    [NotifyPropertyChangedFor(nameof(ShowTimer))]
    [ObservableProperty]
    private bool _isActing;

    [NotifyPropertyChangedFor(nameof(HasTimer))]
    [NotifyPropertyChangedFor(nameof(ShowTimer))]
    [ObservableProperty]
    private double _timerDuration;

    [ObservableProperty]
    private double _timerProgress;

    [ObservableProperty]
    private string _lastAction = "";

    [ObservableProperty]
    private bool _isShowingLastAction;

    [ObservableProperty]
    private ObservableCollection<string> _cards = [];

    [NotifyPropertyChangedFor(nameof(HasCards))]
    [ObservableProperty]
    private bool _wasDealtIn;

    [NotifyPropertyChangedFor(nameof(HasStatus))]
    [NotifyPropertyChangedFor(nameof(StatusText))]
    [NotifyPropertyChangedFor(nameof(HasCards))]
    [NotifyPropertyChangedFor(nameof(StackText))]
    [NotifyPropertyChangedFor(nameof(AreCardsVisible))]
    [ObservableProperty]
    private bool _hasFolded;

    [NotifyPropertyChangedFor(nameof(HasCards))]
    [NotifyPropertyChangedFor(nameof(AreCardsVisible))]
    [ObservableProperty]
    private bool _keepsCardsVisibleAfterFold;

    [ObservableProperty]
    private bool _isShowingCards;

    [ObservableProperty]
    private bool _isHero;

    [NotifyPropertyChangedFor(nameof(RevealDuration))]
    [ObservableProperty]
    private TimeSpan _cardRevealDuration;

    [NotifyPropertyChangedFor(nameof(AvatarImage))]
    [ObservableProperty]
    private Bitmap? _avatar;

    [NotifyPropertyChangedFor(nameof(IsFirstCardVisible))]
    [ObservableProperty]
    private bool _hasReceivedCard1;

    [NotifyPropertyChangedFor(nameof(IsSecondCardVisible))]
    [ObservableProperty]
    private bool _hasReceivedCard2;

    public string StackText
    {
        get
        {
            if (HasFolded)
            {
                return "Folded";
            }

            // Stacks at or below 0.001 count as all-in, which absorbs float rounding leftovers:
            // 12.5 gives "12.5", 3 gives "3", and 0.0005 gives "ALL-IN".
            return CurrentStack <= 0.001 ? "ALL-IN" : CurrentStack.ToString("0.##");
        }
    }

    public bool ShowTimer
    {
        get { return TimerDuration > 0 && IsActing; }
    }

    /// <summary>Folded or all-in: the pod shows <see cref="StatusText"/> in place of the stack.</summary>
    public bool HasStatus => HasFolded || CurrentStack <= 0.001;

    public string StatusText => StackText;

    public bool HasTimer => ShowTimer;

    public Bitmap? AvatarImage => Avatar;

    /// <summary>A dealt-in player's cards show unless they were folded away.</summary>
    public bool HasCards => WasDealtIn && AreCardsVisible;

    public bool IsFirstCardVisible => HasReceivedCard1;

    public bool IsSecondCardVisible => HasReceivedCard2;

    public TimeSpan RevealDuration => CardRevealDuration;

    /// <summary>
    /// Whether the player's face-down cards should be shown on the table.
    /// After folding, cards are hidden unless <see cref="KeepsCardsVisibleAfterFold"/> is set.
    /// </summary>
    public bool AreCardsVisible
    {
        get { return !HasFolded || KeepsCardsVisibleAfterFold; }
    }

    private void StartTimer()
    {
        this._timerStartTime = DateTime.Now;
        // Due time 0 makes the first tick fire at once, so progress starts from near zero instead
        // of after a 50 ms gap.
        this._timer = new System.Threading.Timer(this.UpdateTimer, null, 0, 50); // Update every 50ms
    }

    private void UpdateTimer(object? state)
    {
        var elapsed = (DateTime.Now - this._timerStartTime).TotalSeconds;
        // TimerDuration is read as seconds: with a duration of 15 and 6 seconds elapsed, progress
        // is 0.4, and it is clamped to 1.0 once the time has run out.
        var progress = Math.Min(elapsed / this.TimerDuration, 1.0);

        // The callback is not on the UI thread, so the bound TimerProgress is set through the
        // dispatcher, and stopping at 1.0 happens there as well.
        Dispatcher.UIThread.Post(() =>
        {
            this.TimerProgress = progress;
            if (progress >= 1.0)
            {
                this.StopTimer();
            }
        });
    }

    private void StopTimer()
    {
        this._timer?.Dispose();
        this._timer = null;
    }
    #region Action

    partial void OnLastActionChanged(string value)
    {
        // Blank values also arrive from the reset at the end of the banner delay, which re-enters
        // this handler.
        if (string.IsNullOrWhiteSpace(value))
        {
            // Immediately hide the action banner and don't show/hide again.
            this.IsShowingLastAction = false;
            return;
        }

        // show, then hide in 2 seconds
        _ = Dispatcher.UIThread.InvokeAsync(async () =>
        {
            this.IsShowingLastAction = true;

            await Task.Delay(2000);

            this.IsShowingLastAction = false;
            // Clearing the text means the next identical action still counts as a change and
            // raises this handler again, since generated setters skip equal values.
            this.LastAction = "";
        });
    }

    #endregion
    #region Timer

    partial void OnIsActingChanged(bool value)
    {
        // A false IsActing, or a duration of zero or less, always stops any running timer.
        if (value && this.TimerDuration > 0)
        {
            this.StartTimer();
        }
        else
        {
            this.StopTimer();
        }
    }
    #endregion

    #region Cards

    public void SetCards(string cards)
    {
        var cardArray = PokerHelper.GetCardsFromString(cards);
        // The string form is parsed into card strings and then handled by the enumerable overload.
        this.SetCards(cardArray);
    }

    public void SetCards(IEnumerable<string> cards)
    {
        // The same collection instance is cleared and refilled, so views bound to Cards see reset
        // and add notifications and no property change for Cards.
        this.Cards.Clear();
        foreach (var card in cards)
        {
            this.Cards.Add(card);
        }
    }

    #endregion
}
