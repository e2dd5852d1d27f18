/*
 * Hosts notification toasts in a vertical panel. Pinned toasts come first in Children, and each
 * new transient toast is inserted right after them, so the first transient child is always the
 * newest. Transient toasts overlap through negative OffsetY. Only the top three are shown, with
 * lower StackOpacity and ZIndex by depth. Insertions and removals shift the panel's layout, so the
 * code offsets the other toasts by the changed height and then animates them into their stack
 * slots. A single DispatcherTimer counts down for the top transient toast only: it pauses while
 * any transient toast is hovered, dismisses that toast when time runs out, and then restarts for
 * the next visible one.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.Notifications;
using Avalonia.Threading;
using System.Diagnostics;

namespace Belrirel.AvaloniaControls;

public class Toaster : StackPanel
{
    /// <summary>
    /// Target for Claim; while it is null, every notification is refused with ToastClaim.None.
    /// </summary>
    public static readonly StyledProperty<INotificationRecipient?> RecipientProperty =
        AvaloniaProperty.Register<Toaster, INotificationRecipient?>(nameof(Recipient), defaultValue: null);

    public INotificationRecipient? Recipient
    {
        get => GetValue(RecipientProperty);
        set => SetValue(RecipientProperty, value);
    }


    /// <summary>
    /// Refuses untagged notifications unless the recipient opts in; everything else is left to the
    /// recipient's own Claim.
    /// </summary>
    public ToastClaim Claim(Belrirel.Api.Contracts.Notifications.Models.Notification notification)
    {
        var recipient = Recipient;
        if (recipient is null)
            return ToastClaim.None;

        // Untagged notifications can only be claimed by a recipient that accepts them.
        if (!notification.Tag.HasValue && !recipient.CanClaimUntaggedNotifications)
            return ToastClaim.None;

        return recipient.Claim(notification);
    }

    public static readonly StyledProperty<bool> IsActiveProperty =
        AvaloniaProperty.Register<Toaster, bool>(nameof(IsActive), defaultValue: true);

    public bool IsActive
    {
        get => GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    public static readonly StyledProperty<NotificationScope> ScopeProperty =
        AvaloniaProperty.Register<Toaster, NotificationScope>(
            nameof(Scope),
            defaultValue: default);

    public NotificationScope Scope
    {
        get => GetValue(ScopeProperty);
        set => SetValue(ScopeProperty, value);
    }

    /// <summary>
    /// Fixed part of the computed auto-dismiss delay, before the per-character time is added.
    /// Negative values are coerced to zero.
    /// </summary>
    public static readonly StyledProperty<TimeSpan> AutoDismissBaseDelayProperty =
        AvaloniaProperty.Register<Toaster, TimeSpan>(
            nameof(AutoDismissBaseDelay),
            defaultValue: TimeSpan.FromSeconds(1.5),
            coerce: CoerceNonNegativeDelay);

    public TimeSpan AutoDismissBaseDelay
    {
        get => GetValue(AutoDismissBaseDelayProperty);
        set => SetValue(AutoDismissBaseDelayProperty, value);
    }

    /// <summary>
    /// The coercion replaces NaN, infinity, zero and negative rates with 18. This keeps the
    /// division in GetAutoDismissDelay finite and positive.
    /// </summary>
    public static readonly StyledProperty<double> AutoDismissCharactersPerSecondProperty =
        AvaloniaProperty.Register<Toaster, double>(
            nameof(AutoDismissCharactersPerSecond),
            defaultValue: _defaultCharactersPerSecond,
            coerce: (_, value) => double.IsFinite(value) && value > 0 ? value : _defaultCharactersPerSecond);

    public double AutoDismissCharactersPerSecond
    {
        get => GetValue(AutoDismissCharactersPerSecondProperty);
        set => SetValue(AutoDismissCharactersPerSecondProperty, value);
    }

    /// <summary>
    /// Extra time added only when the toast reports HasAction, so the user has time to reach the
    /// action.
    /// </summary>
    public static readonly StyledProperty<TimeSpan> AutoDismissActionDelayBonusProperty =
        AvaloniaProperty.Register<Toaster, TimeSpan>(
            nameof(AutoDismissActionDelayBonus),
            defaultValue: TimeSpan.FromSeconds(1.5),
            coerce: CoerceNonNegativeDelay);

    public TimeSpan AutoDismissActionDelayBonus
    {
        get => GetValue(AutoDismissActionDelayBonusProperty);
        set => SetValue(AutoDismissActionDelayBonusProperty, value);
    }

    public static readonly StyledProperty<TimeSpan> AutoDismissMinDelayProperty =
        AvaloniaProperty.Register<Toaster, TimeSpan>(
            nameof(AutoDismissMinDelay),
            defaultValue: TimeSpan.FromSeconds(2.5),
            coerce: CoerceNonNegativeDelay);

    public TimeSpan AutoDismissMinDelay
    {
        get => GetValue(AutoDismissMinDelayProperty);
        set => SetValue(AutoDismissMinDelayProperty, value);
    }

    /// <summary>
    /// If this is set below AutoDismissMinDelay, GetAutoDismissDelay treats it as equal to the
    /// minimum rather than inverting the clamp.
    /// </summary>
    public static readonly StyledProperty<TimeSpan> AutoDismissMaxDelayProperty =
        AvaloniaProperty.Register<Toaster, TimeSpan>(
            nameof(AutoDismissMaxDelay),
            defaultValue: TimeSpan.FromSeconds(8),
            coerce: CoerceNonNegativeDelay);

    public TimeSpan AutoDismissMaxDelay
    {
        get => GetValue(AutoDismissMaxDelayProperty);
        set => SetValue(AutoDismissMaxDelayProperty, value);
    }

    private static TimeSpan CoerceNonNegativeDelay(AvaloniaObject _, TimeSpan value)
        => value < TimeSpan.Zero ? TimeSpan.Zero : value;

    private const double _defaultCharactersPerSecond = 18;
    /// <summary>
    /// Deepest visual tier: positions 1 and beyond share tier 1 or 2, which caps the peek offset at
    /// 16 and the opacity at 0.6.
    /// </summary>
    private const int _maxStackDepth = 2;
    /// <summary>
    /// Stack positions 0 to 2 are shown; position 3 and later get IsVisible false.
    /// </summary>
    private const int _maxVisibleToasts = 3;
    /// <summary>
    /// Pixels of each lower toast left peeking out per tier.
    /// </summary>
    private const double _offsetStep = 8.0;
    private const double _stackOpacityStep = .20;
    private const double _toastAnimationTranslationDistance = 72.0;
    private static readonly TimeSpan _toasterAnimationDuration = TimeSpan.FromMilliseconds(220);
    /// <summary>
    /// Tick period only; the countdown itself uses the stopwatch's measured elapsed time, so late
    /// ticks don't stretch the delay.
    /// </summary>
    private static readonly TimeSpan _autoDismissTickInterval = TimeSpan.FromMilliseconds(100);
    /// <summary>
    /// Minimum time left once hovering ends, so a toast doesn't vanish the moment the pointer
    /// leaves it.
    /// </summary>
    private static readonly TimeSpan _hoverResumeGrace = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Same order as the pinned toasts in Children. DismissPinnedToastAsync relies on this order to
    /// find the pinned toasts below the removed one.
    /// </summary>
    private readonly List<Toast> _pinnedToasts = new();
    private readonly HashSet<Toast> _dismissingPinnedToasts = new();
    /// <summary>
    /// Guards against dismissing one toast twice, for example a button click racing the timer;
    /// entries are removed once the dismissal finishes.
    /// </summary>
    private readonly HashSet<Toast> _dismissingToasts = new();
    private readonly Stopwatch _autoDismissClock = new();
    private DispatcherTimer? _autoDismissTimer;
    /// <summary>
    /// The one toast the countdown belongs to; null means no countdown is running.
    /// </summary>
    private Toast? _autoDismissToast;
    private TimeSpan _autoDismissRemaining;
    private bool _isAutoDismissHeldByHover;
    private bool _isAttachedToVisualTree;

    /// <summary>
    /// Restarts the countdown for the top visible transient toast. It gets its full computed delay,
    /// because StartAutoDismissTimer does nothing while the control is detached.
    /// </summary>
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);

        _isAttachedToVisualTree = true;
        var activeToast = GetNormalToasts().FirstOrDefault(toast => toast.IsVisible);
        if (activeToast is not null)
            StartAutoDismissTimer(activeToast);
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);

        _isAttachedToVisualTree = false;
        // Stops the countdown and unhooks the timer. A fresh DispatcherTimer is created the next
        // time a countdown starts.
        CancelAutoDismissTimerForTopToast();
        if (_autoDismissTimer is not null)
        {
            _autoDismissTimer.Tick -= OnAutoDismissTick;
            _autoDismissTimer = null;
        }
    }

    /// <summary>
    /// Adding a toast that is already a child is ignored. Otherwise the dismiss command is wired to
    /// the animated dismissal.
    /// </summary>
    public void AddToToasterStack(Toast toast)
    {
        if (Children.Contains(toast))
            return;

        toast.DismissCommand = new RelayCommand(() => DismissToastAsync(toast));

        // Captured before the insert, so this list holds only the older transient toasts, newest
        // first.
        var normalToasts = GetNormalToasts();
        var pinnedCount = _pinnedToasts.Count;
        // Index pinnedCount puts the toast after every pinned toast and before every older
        // transient one, making it stack position 0.
        Children.Insert(pinnedCount, toast);

        if (normalToasts.Count > 0)
        {
            var newToastHeight = GetToastHeight(toast);

            // Make room behind the incoming top toast before it appears.
            PrePositionExistingToastsForIncomingToast(normalToasts, newToastHeight);
            ShiftExistingToastsForIncomingEntry(normalToasts, newToastHeight);
        }

        AnimateNewToastEntry(toast);
        // The newest toast takes over the single countdown, and the previous top toast's remaining
        // time is dropped.
        StartAutoDismissTimer(toast);
    }

    /// <summary>
    /// Pinned toasts are never passed to the countdown and are left out of the hover check and the
    /// transient stacking.
    /// </summary>
    public void AddPinnedToast(Toast toast)
    {
        toast.Pinned = true;
        toast.DismissCommand = new RelayCommand(() => DismissPinnedToastAsync(toast));

        var normalToasts = GetNormalToasts();
        var pinnedCount = _pinnedToasts.Count;
        _pinnedToasts.Add(toast);
        // Inserting here keeps the pinned toasts in Children in the same order as _pinnedToasts.
        Children.Insert(pinnedCount, toast);

        var pinnedHeight = GetToastHeight(toast);

        // Shift existing toasts up by the pinned toast's height
        foreach (var t in normalToasts)
        {
            t.Transitions = null;
            // The new pinned toast pushes the transient toasts down by its height in layout;
            // subtracting that height first keeps them visually in place before they animate.
            t.OffsetY = t.OffsetY - pinnedHeight;
        }

        var animate = CreateTransitionDuration(_toasterAnimationDuration);

        // Position new pinned toast off its slot, invisible
        toast.OffsetY = -_toastAnimationTranslationDistance;
        toast.SetCurrentValue(OpacityProperty, 0.0);
        toast.SetCurrentValue(ZIndexProperty, int.MaxValue);
        toast.SetCurrentValue(IsVisibleProperty, true);
        toast.Transitions = animate;

        // Slide to front with opacity fade-in
        toast.OffsetY = 0;
        toast.SetCurrentValue(OpacityProperty, 1.0);

        // Animate existing toasts back into their stack slots
        var cumulativeHeight = 0.0;

        // Only the first three transient toasts are animated back into their slots; deeper ones
        // keep their instant shift.
        for (var i = 0; i < normalToasts.Count && i < _maxVisibleToasts; i++)
        {
            var t = normalToasts[i];
            var state = GetToastStateForStackPosition(i, cumulativeHeight);

            ApplyToastState(t, state, animate);
            cumulativeHeight += GetToastHeight(t);
        }
    }

    /// <summary>
    /// Positions existing toasts as if the incoming toast is already present.
    /// This prevents older toasts from jumping to the new stack slots before
    /// the incoming toast's height is known.
    /// </summary>
    private void PrePositionExistingToastsForIncomingToast(
        IReadOnlyList<Toast> previousToasters,
        double newToastHeight)
    {
        // Example: older toasts of height 50 and 40 and a new toast of height 60. Index 0 keeps
        // offset 0 - 60 = -60, which cancels the layout push, and its opacity stays 1.0. Index 1
        // keeps its old offset of min(0, 8 - 50) = -42, minus 60, giving -102. Both already take
        // the ZIndex and visibility of their next slot.
        var cumulativeHeight = 0d;

        for (var i = 0; i < previousToasters.Count && i < _maxVisibleToasts; i++)
        {
            var toast = previousToasters[i];
            var oldState = GetToastStateForStackPosition(i, cumulativeHeight);
            var newState = GetToastStateForStackPosition(
                i + 1,
                newToastHeight + cumulativeHeight);

            ApplyToastState(
                toast,
                newState,
                offSetY: oldState.offsetY - newToastHeight,
                opacity: oldState.opacity);

            cumulativeHeight += GetToastHeight(toast);
        }
    }

    /// <summary>
    /// Position 0 is the top toast, and cumulativeHeightAbove is the layout height of the toasts
    /// before it. Example with a 60 px top toast: position 1 gives offset min(0, 8 - 60) = -52,
    /// opacity 0.8, ZIndex 2. Position 2 gives tier 2, offset 16 minus the height above, opacity
    /// 0.6, ZIndex 1. Position 3 gives (0, 0, 0, false).
    /// </summary>
    private (double offsetY, double opacity, int zIndex, bool visible) GetToastStateForStackPosition(
        int position,
        double cumulativeHeightAbove)
    {
        var clampedPosition = position;

        // For 3 toaster it would be 2 as we start from 0.
        var visualTier = Math.Min(clampedPosition, _maxStackDepth);
        var isVisible = clampedPosition < _maxVisibleToasts;
        if (!isVisible)
            return (0, 0, 0, false);

        // Math.Min(0, ...) keeps offsets from pushing a toast further down than its own layout
        // slot.
        var top = clampedPosition == 0 ? 0 : Math.Min(0, (visualTier * _offsetStep) - cumulativeHeightAbove);
        // This value is the stack opacity: 1.0, 0.8 or 0.6, never below 0.2.
        var widthUsed = Math.Max(_stackOpacityStep, (1.0 - (visualTier * _stackOpacityStep)));
        // The top toast is always drawn above every other toast in the panel.
        var zIndex = clampedPosition == 0 ? int.MaxValue : Math.Max(1, _maxStackDepth - visualTier + 1);

        return (top, widthUsed, zIndex, isVisible);
    }

    /// <summary>
    /// The optional offSetY and opacity replace the computed values while the ZIndex and visibility
    /// still come from newState.
    /// </summary>
    private void ApplyToastState(
        Toast toast,
        (double offsetY, double opacity, int zIndex, bool visible) newState,
        Transitions? transitions = null,
        double? offSetY = null,
        double? opacity = null)
    {
        // Set first so the following property changes either animate with these transitions or,
        // when null, apply instantly.
        toast.Transitions = transitions;
        toast.OffsetY = offSetY ?? newState.offsetY;
        toast.IsVisible = newState.visible;
        toast.StackOpacity = opacity ?? newState.opacity;
        toast.SetCurrentValue(ZIndexProperty, newState.zIndex);
        toast.SetCurrentValue(IsVisibleProperty, newState.visible);
    }

    /// <summary>
    /// Dismiss commands are cleared so buttons on removed toasts do nothing. A dismissal still in
    /// flight then finds its toast already gone, so it skips the refresh.
    /// </summary>
    public void ClearToasts()
    {
        foreach (Toast toast in Children.OfType<Toast>().ToList())
        {
            toast.DismissCommand = null;
        }

        CancelAutoDismissTimerForTopToast();
        Children.Clear();
        _dismissingToasts.Clear();
        _pinnedToasts.Clear();
        _dismissingPinnedToasts.Clear();
    }

    /// <summary>
    /// Snaps every transient toast, including those past position 2, to its slot with no animation.
    /// Called after a removal, once layout no longer includes the removed toast.
    /// </summary>
    private void RefreshStackState()
    {
        if (Children.Count == 0)
            return;

        var normalToasts = GetNormalToasts();
        var cumulativeHeight = 0.0;

        for (var i = 0; i < normalToasts.Count; i++)
        {
            var toast = normalToasts[i];
            var state = GetToastStateForStackPosition(i, cumulativeHeight);

            ApplyToastState(toast, state);
            cumulativeHeight += GetToastHeight(toast);
        }
    }

    private void AnimateNewToastEntry(Toast toast)
    {
        // Position 0 with nothing above gives offset 0, opacity 1.0 and the top ZIndex.
        var targetState = GetToastStateForStackPosition(0, 0);

        // The start pose, 72 px above the slot and fully transparent, is applied with no
        // transitions so it takes effect at once.
        toast.Transitions = null;
        toast.SetCurrentValue(ZIndexProperty, targetState.zIndex);
        toast.SetCurrentValue(IsVisibleProperty, true);
        toast.StackOpacity = 0;
        toast.OffsetY = targetState.offsetY - _toastAnimationTranslationDistance;

        // The deferred step attaches transitions and sets the target values, so the slide and fade
        // run from the start pose.
        Dispatcher.UIThread.Post(() =>
        {
            toast.Transitions = CreateTransitionDuration(_toasterAnimationDuration);

            // Slide to target with opacity fade in
            toast.OffsetY = targetState.offsetY;
            toast.StackOpacity = targetState.opacity;
        }, DispatcherPriority.Render);
    }

    /// <summary>
    /// Only OffsetY and StackOpacity are animated; other properties set alongside these transitions
    /// change instantly.
    /// </summary>
    private Transitions CreateTransitionDuration(TimeSpan duration)
    {
        var transition = new Transitions
        {
            new DoubleTransition
            {
                Property = Toast.OffsetYProperty,
                Duration = duration,
            },
            new DoubleTransition
            {
                Property = Toast.StackOpacityProperty,
                Duration = duration,
            }
        };

        return transition;
    }

    private void ShiftExistingToastsForIncomingEntry(
        IReadOnlyList<Toast> previousToasts,
        double newToastHeight)
    {
        var animate = CreateTransitionDuration(_toasterAnimationDuration);
        var cumulativeHeight = 0.0;

        // This loop shifts only two older toasts. The third, now at position 3, was already made
        // invisible by the pre-positioning.
        for (var i = 0; i < previousToasts.Count; i++)
        {
            // Only the first 2 existing toasts stay visible behind the new one
            if (i >= _maxStackDepth)
                break;

            var toast = previousToasts[i];
            // Passing newToastHeight plus the heights above moves each older toast one position
            // deeper under the new top toast.
            var state = GetToastStateForStackPosition(i + 1, newToastHeight + cumulativeHeight);

            ApplyToastState(toast, state, transitions: animate);
            cumulativeHeight += GetToastHeight(toast);
        }
    }

    // ---- Auto-dismiss timer ----------------------------------------------------

    private void StartAutoDismissTimer(Toast toast)
    {
        // Pinned toasts never time out, and no countdown runs while detached; attaching later
        // starts one.
        if (toast.Pinned || !_isAttachedToVisualTree)
            return;

        // Only one toast counts down at a time; starting a new countdown discards the old one's
        // remaining time.
        CancelAutoDismissTimerForTopToast();

        _autoDismissToast = toast;
        // Computed once at start. Later property changes don't affect a countdown that is already
        // running.
        _autoDismissRemaining = GetAutoDismissDelay(toast);

        if (_autoDismissTimer is null)
        {
            _autoDismissTimer = new DispatcherTimer { Interval = _autoDismissTickInterval };
            _autoDismissTimer.Tick += OnAutoDismissTick;
        }

        _autoDismissClock.Restart();
        _autoDismissTimer.Start();
    }

    /// <summary>
    /// Stops ticking and clears the owner and hover hold. The timer object and its Tick handler are
    /// kept for reuse.
    /// </summary>
    private void CancelAutoDismissTimerForTopToast()
    {
        _autoDismissTimer?.Stop();
        _autoDismissClock.Reset();
        _autoDismissToast = null;
        _isAutoDismissHeldByHover = false;
    }

    private void OnAutoDismissTick(object? sender, EventArgs e)
    {
        var toast = _autoDismissToast;
        if (toast is null)
        {
            CancelAutoDismissTimerForTopToast();
            return;
        }

        var elapsed = _autoDismissClock.Elapsed;
        // Restarted every tick, so each tick sees only the time since the previous one.
        _autoDismissClock.Restart();

        // While any transient toast is under the pointer, the elapsed time is thrown away, so the
        // countdown freezes.
        if (IsAnyTransientToastHovered())
        {
            _isAutoDismissHeldByHover = true;
            return;
        }

        // On the first tick after hovering ends, remaining time is raised to at least one second.
        // That tick's elapsed time is also not counted.
        if (_isAutoDismissHeldByHover)
        {
            _isAutoDismissHeldByHover = false;

            // Keep the hovered toast visible briefly after the pointer leaves.
            if (_autoDismissRemaining < _hoverResumeGrace)
                _autoDismissRemaining = _hoverResumeGrace;

            return;
        }

        // Example: 4.5 s remaining falls by about 0.1 s per tick, so it reaches zero after about
        // 45 ticks with no hover.
        _autoDismissRemaining -= elapsed;
        if (_autoDismissRemaining > TimeSpan.Zero)
            return;

        CancelAutoDismissTimerForTopToast();
        // The timer is stopped before the dismissal starts, so no further tick can dismiss this
        // toast again.
        _ = DismissToastAsync(toast);
    }

    /// <summary>
    /// Hovering any transient toast, not only the counting one, holds the countdown.
    /// </summary>
    private bool IsAnyTransientToastHovered() =>
        Children.OfType<Toast>().Any(toast => !toast.Pinned && toast.IsPointerOver);

    internal TimeSpan GetAutoDismissDelay(Toast toast)
    {
        // A positive DisplayDuration is used as-is, with no min or max clamp. A null, zero or
        // negative value falls through to the computed delay.
        if (toast.DisplayDuration is TimeSpan displayDuration && displayDuration > TimeSpan.Zero)
            return displayDuration;

        var contentLength =
            (toast.Title?.Length ?? 0) +
            (toast.Message?.Length ?? 0) +
            (toast.ActionText?.Length ?? 0);

        var minDelay = AutoDismissMinDelay;
        var maxDelay = AutoDismissMaxDelay < minDelay ? minDelay : AutoDismissMaxDelay;
        // Example with the defaults: a 10-character title and a 44-character message give 1.5 + 54
        // / 18 = 4.5 s, which lies between 2.5 and 8. Adding a 4-character action with HasAction
        // gives 1.5 + 58 / 18 + 1.5 ≈ 6.2 s.
        var seconds = AutoDismissBaseDelay.TotalSeconds + contentLength / AutoDismissCharactersPerSecond;

        if (toast.HasAction)
            seconds += AutoDismissActionDelayBonus.TotalSeconds;

        // Example: 9 characters give 1.5 + 0.5 = 2.0 s, which is raised to the 2.5 s minimum. 200
        // characters give about 12.6 s, which is capped at 8 s.
        return seconds <= minDelay.TotalSeconds
            ? minDelay
            : seconds >= maxDelay.TotalSeconds
                ? maxDelay
                : TimeSpan.FromSeconds(seconds);
    }

    // ---- Dismiss ---------------------------------------------------------------

    private async Task DismissToastAsync(Toast toast)
    {
        if (toast.Pinned) return;
        // A second call for a toast that is already being dismissed returns at once.
        if (!_dismissingToasts.Add(toast)) return;

        if (ReferenceEquals(_autoDismissToast, toast))
            CancelAutoDismissTimerForTopToast();

        var normalToasts = GetNormalToasts();
        var normalToastIndex = normalToasts.IndexOf(toast);
        // A toast no longer among the children is released from the guard and nothing is animated.
        if (normalToastIndex < 0)
        {
            _dismissingToasts.Remove(toast);
            return;
        }

        // Measured while the toast is still laid out; the other toasts' offsets are corrected by
        // this height during the exit.
        var dismissedToastHeight = GetToastHeight(toast);

        try
        {
            toast.Transitions = null;
            var startY = toast.OffsetY;

            // The exit slides the toast 72 px up from wherever it currently sits while fading its
            // stack opacity to zero.
            var animate = Belrirel.AvaloniaControls.Utilities.AnimationFactory.ManyOnce(
                from: new[]
                {
                    new Setter(Toast.OffsetYProperty, startY),
                    new Setter(Toast.StackOpacityProperty, toast.StackOpacity)
                },
                to: new[]
                {
                    new Setter(Toast.OffsetYProperty, startY - _toastAnimationTranslationDistance),
                    new Setter(Toast.StackOpacityProperty, 0.0)
                },
                duration: _toasterAnimationDuration);

            var cumulativeHeight = 0.0;
            var visibleToastCount = 0;

            for (var i = 0; i < normalToasts.Count; i++)
            {
                // The index counts the dismissed toast too. When it is among the top three, only
                // two others are moved now, and a fourth toast appears only in the refresh after
                // removal.
                if (i >= _maxVisibleToasts)
                    break;

                var next = normalToasts[i];
                if (ReferenceEquals(next, toast))
                    continue;

                var state = GetToastStateForStackPosition(visibleToastCount, cumulativeHeight);

                // Since there are 3 levels of visibility,
                // if the toast is level 0,1,or 2 compared to the toast this time it will move on a level
                // if its level is bigger it will just take the place of the toast to be dismissed
                var offsetShift = i > normalToastIndex ? -dismissedToastHeight : 0.0;
                // Example: dismissing the 60 px top toast with a 50 px toast next. The next toast
                // takes position 0 with offset 0 - 60 = -60, covering the slot while the dismissed
                // toast still occupies layout. A third toast gets min(0, 8 - 50) - 60 = -102.
                var targetOffsetY = state.offsetY + offsetShift;

                ApplyToastState(
                    next,
                    state,
                    CreateTransitionDuration(_toasterAnimationDuration),
                    offSetY: targetOffsetY);

                cumulativeHeight += GetToastHeight(next);
                visibleToastCount++;
            }

            await animate.RunAsync(toast);
        }
        finally
        {
            // Removing the toast drops its layout height, so the refresh recomputes offsets
            // without the temporary shift; visually the toasts stay put. This also runs if the
            // animation throws.
            if (Children.Remove(toast))
                RefreshStackState();

            toast.Transitions = null;
            _dismissingToasts.Remove(toast);
        }

        // The top visible toast's countdown restarts from its full delay, even when a lower toast
        // was dismissed.
        var nextToast = GetNormalToasts()
            .FirstOrDefault(t => t.IsVisible);
        if (nextToast is not null)
            StartAutoDismissTimer(nextToast);
    }

    private async Task DismissPinnedToastAsync(Toast toast)
    {
        // Repeat calls for a pinned toast that is already being dismissed are ignored.
        if (!_dismissingPinnedToasts.Add(toast)) return;

        var pinnedIndex = _pinnedToasts.IndexOf(toast);
        if (pinnedIndex < 0)
        {
            _dismissingPinnedToasts.Remove(toast);
            return;
        }

        var pinnedHeight = GetToastHeight(toast);

        try
        {
            // Fade out and slide away
            toast.Transitions ??= CreateTransitionDuration(_toasterAnimationDuration);

            // OffsetY is covered by the toast's transitions when they were created here. The delay
            // below waits for the slide before the layout changes.
            toast.OffsetY -= _toastAnimationTranslationDistance;
            toast.SetCurrentValue(OpacityProperty, 0.0);
            await Task.Delay(_toasterAnimationDuration);

            // Only pinned toasts after this one move in layout when it is removed; earlier ones
            // keep their position.
            var remainingPinned = _pinnedToasts.Skip(pinnedIndex + 1).ToList();

            var normalToasts = GetNormalToasts();

            // Move the remaining toasts down instantly
            foreach (var t in remainingPinned)
            {
                t.Transitions = null;
                // Pushed down by the removed toast's height so that, once it leaves layout, they
                // are visually unchanged until they animate back up.
                t.OffsetY += pinnedHeight;
            }

            foreach (var t in normalToasts)
            {
                t.Transitions = null;
                t.OffsetY += pinnedHeight;
            }
        }
        finally
        {
            // Cleanup after the slide/fade animation has finished.
            Children.Remove(toast);
            // Removed from _pinnedToasts even if the delay or shifting fails, so the list stays in
            // step with Children.
            _pinnedToasts.Remove(toast);
            toast.Transitions = null;
            _dismissingPinnedToasts.Remove(toast);
        }

        // Animate the remaining pinned toasts back into place
        var animate = CreateTransitionDuration(_toasterAnimationDuration);

        // Every pinned toast's resting offset is 0; the toasts that were pushed down slide up into
        // the freed space.
        foreach (var t in _pinnedToasts)
        {
            t.Transitions = animate;
            t.OffsetY = 0;
        }

        // Restore normal toasts with animation
        var normalToastsNow = GetNormalToasts();
        // The transient toasts animate from their pushed-down offsets to the stack slots computed
        // without the removed pinned toast.
        var cumulativeHeight = 0.0;

        for (var i = 0; i < normalToastsNow.Count && i < _maxVisibleToasts; i++)
        {
            var t = normalToastsNow[i];
            var state = GetToastStateForStackPosition(i, cumulativeHeight);

            ApplyToastState(t, state, animate);
            cumulativeHeight += GetToastHeight(t);
        }
    }

    /// <summary>
    /// Order follows Children, so index 0 is the newest transient toast, which is the top of the
    /// stack.
    /// </summary>
    private List<Toast> GetNormalToasts()
        => Children.OfType<Toast>()
            .Where(t => !t.Pinned)
            .ToList();

    /// <summary>
    /// Toasts that have not been arranged yet report zero height, so they are measured at the
    /// panel's width with unlimited height instead.
    /// </summary>
    private double GetToastHeight(Toast toast)
    {
        if (toast.Bounds.Height > 0)
        {
            return toast.Bounds.Height;
        }

        toast.Measure(new Size(Bounds.Width, double.PositiveInfinity));
        return toast.DesiredSize.Height;
    }
}
