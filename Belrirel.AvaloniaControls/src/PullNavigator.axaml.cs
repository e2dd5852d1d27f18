/*
 * Drives swipe navigation between views by dragging three stacked presenters that show the
 * previous, current and next content. While a pull gesture moves, OnPullGesture shifts the
 * presenters with translate transforms, fades in the incoming one and records the last horizontal
 * delta in _lastDeltaX. When the gesture ends, OnPullGestureEnded compares that delta, as a
 * fraction of the panel width, with the direction's threshold. Past the threshold it runs a snap
 * animation, resets the presenters and asks the base container to navigate. Otherwise it animates
 * the current presenter back to rest and resets.
 */
using System.Diagnostics;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_ContentPanel", typeof(Panel), IsRequired = true)]
[TemplatePart("PART_PreviousPresenter", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_CurrentPresenter", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_NextPresenter", typeof(ContentPresenter), IsRequired = true)]
[PseudoClasses(nameof(_pullingLeftPseudoclass))]
[PseudoClasses(nameof(_pullingRightPseudoclass))]
public class PullNavigator : RouteContainer
{
    /// <summary>
    /// Set while a pull is in progress so templates can style each pull direction; EndPull clears
    /// both.
    /// </summary>
    private const string _pullingLeftPseudoclass = ":pulling-left";
    private const string _pullingRightPseudoclass = ":pulling-right";
    private Panel? _contentPanel;
    private ContentPresenter? _previousPresenter;
    private ContentPresenter? _currentPresenter;
    private ContentPresenter? _nextPresenter;
    /// <summary>
    /// Written on every pull update and read once when the gesture ends, then set back to zero.
    /// </summary>
    private double _lastDeltaX;

    /// <summary>
    /// A fraction of the content panel width, compared with the signed horizontal delta when the
    /// gesture ends.
    /// </summary>
    public static readonly StyledProperty<double> LeftToRightPullThresholdProperty =
        AvaloniaProperty.Register<PullNavigator, double>(
            nameof(LeftToRightPullThreshold),
            defaultValue: 0.3d);

    public static readonly StyledProperty<double> RightToLeftPullThresholdProperty =
        AvaloniaProperty.Register<PullNavigator, double>(
            nameof(RightToLeftPullThreshold),
            defaultValue: 0.3d);

    public PullNavigator()
    {
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // The gesture handlers dereference these fields with the null-forgiving operator, so a
        // pull arriving before the template is applied would throw.
        _contentPanel = e.NameScope.Get<Panel>("PART_ContentPanel");
        _previousPresenter = e.NameScope.Get<ContentPresenter>("PART_PreviousPresenter");
        _currentPresenter = e.NameScope.Get<ContentPresenter>("PART_CurrentPresenter");
        _nextPresenter = e.NameScope.Get<ContentPresenter>("PART_NextPresenter");
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // Recognizers and pull handlers are added only when a debugger is attached at load time,
        // and removal on unload follows the same condition.
        if (Debugger.IsAttached)
        {
            GestureRecognizers.Add(new PullGestureRecognizer(PullDirection.LeftToRight));
            GestureRecognizers.Add(new PullGestureRecognizer(PullDirection.RightToLeft));
            AddHandler(Gestures.PullGestureEvent, OnPullGesture);
            AddHandler(Gestures.PullGestureEndedEvent, OnPullGestureEnded);
        }
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        if (Debugger.IsAttached)
        {
            RemoveHandler(Gestures.PullGestureEvent, OnPullGesture);
            RemoveHandler(Gestures.PullGestureEndedEvent, OnPullGestureEnded);
        }

        base.OnUnloaded(e);
    }

    /// <summary>
    /// Gets or sets the pull threshold that must be reached before navigating back.
    /// This is a fraction of the content panel width.
    /// Defaults to 30% of the panel width.
    /// </summary>
    public double LeftToRightPullThreshold
    {
        get => GetValue(LeftToRightPullThresholdProperty);
        set => SetValue(LeftToRightPullThresholdProperty, value);
    }

    public double RightToLeftPullThreshold
    {
        get => GetValue(RightToLeftPullThresholdProperty);
        set => SetValue(RightToLeftPullThresholdProperty, value);
    }

    private void OnPullGesture(object? sender, PullGestureEventArgs e)
    {
        // Stored before the small-movement check, so even an unhandled tiny pull decides what the
        // end handler does.
        _lastDeltaX = e.Delta.X;
        var panelWidth = _contentPanel!.Bounds.Width;

        // Respect delta values.
        if (Math.Abs(_lastDeltaX) < 10d)
        {
            // Movements under 10 units leave the event unhandled and change no transforms or
            // pseudo-classes.
            e.Handled = false;
            return;
        }

        if (e.PullDirection == PullDirection.LeftToRight &&
            GetCanGoBack(this) && PreviousView != null)
        {
            PseudoClasses.Set(_pullingLeftPseudoclass, true);
            _currentPresenter!.RenderTransform = new TranslateTransform(e.Delta.X, 0);
            // The previous view starts half a panel to the left and closes at half the finger
            // speed; with width 400 and delta 120 it sits at -200 + 60 = -140, reaching 0 when the
            // delta equals the width.
            _previousPresenter!.RenderTransform = new TranslateTransform(-panelWidth / 2 + e.Delta.X / 2, 0);

            // Compute opacity based on fractional pull distance.
            var normalizedDistance = Math.Abs(e.Delta.X) / panelWidth;
            normalizedDistance = Math.Clamp(normalizedDistance, 0, 1);
            // Width 400 and delta 120 give 0.3 and opacity 0.37, raised by the clamp to 0.5; a
            // delta of 300 gives 0.75 and 0.775.
            var opacity = 0.1 + normalizedDistance * 0.9;
            _previousPresenter!.Opacity = Math.Clamp(opacity, 0.5, 1d);
        }
        else if (e.PullDirection == PullDirection.RightToLeft &&
                 GetCanGoForward(this) && NextView != null)
        {
            PseudoClasses.Set(_pullingRightPseudoclass, true);
            // Mirrors the back case: the next view starts half a panel to the right, while the
            // current presenter moves opposite to the sign of Delta.X.
            _nextPresenter!.RenderTransform = new TranslateTransform(panelWidth / 2 - e.Delta.X / 2, 0);
            _currentPresenter!.RenderTransform = new TranslateTransform(-e.Delta.X, 0);

            var normalizedDistance = Math.Abs(e.Delta.X) / panelWidth;
            normalizedDistance = Math.Clamp(normalizedDistance, 0, 1);
            var opacity = 0.1 + normalizedDistance * 0.9;
            _nextPresenter!.Opacity = Math.Clamp(opacity, 0.5, 1d);
        }

        e.Handled = true;
    }

    private async void OnPullGestureEnded(object? sender, PullGestureEndedEventArgs e)
    {
        // A zero delta means no pull was recorded, so the presenters are just reset with no
        // animation.
        if (_lastDeltaX == 0)
        {
            EndPull();
            return;
        }

        var deltaX = _lastDeltaX;
        _lastDeltaX = 0;
        var panelWidth = _contentPanel!.Bounds.Width;
        // Kept signed, so a negative delta never exceeds a positive threshold; width 400 and delta
        // 130 give 0.325, which passes the default 0.3.
        var normalizedDistance = deltaX / panelWidth;

        if (e.PullDirection == PullDirection.LeftToRight &&
            GetCanGoBack(this) && PreviousView != null)
        {
            if (normalizedDistance > LeftToRightPullThreshold)
            {
                // The snap finishes first and EndPull runs next, so the presenters are back at
                // their resting positions and opacities before the navigation call.
                await SnapToPreviousView();
                EndPull();
                await TryNavigateBack();
                return;
            }
        }
        else if (e.PullDirection == PullDirection.RightToLeft &&
                 GetCanGoForward(this) && NextView != null)
        {
            if (normalizedDistance > RightToLeftPullThreshold)
            {
                await SnapToNextView();
                EndPull();
                await TryNavigateForward();
                return;
            }
        }

        // Reached when the direction cannot navigate or the threshold was not passed.
        await SnapToCurrentView();
        EndPull();
    }

    private void EndPull()
    {
        PseudoClasses.Set(_pullingLeftPseudoclass, false);
        PseudoClasses.Set(_pullingRightPseudoclass, false);

        // The side presenters are hidden and every transform returns to zero, which is the resting
        // layout the pull handler builds on.
        _previousPresenter!.Opacity = 0;
        _currentPresenter!.Opacity = 1;
        _nextPresenter!.Opacity = 0;
        _previousPresenter!.RenderTransform = new TranslateTransform(0, 0);
        _currentPresenter!.RenderTransform = new TranslateTransform(0, 0);
        _nextPresenter!.RenderTransform = new TranslateTransform(0, 0);
    }

    private async Task SnapToCurrentView()
    {
        var animation = AnimationFactory.SlideTo(new Point(0, 0));
        await animation.RunAsync(_currentPresenter!);
    }

    private async Task SnapToPreviousView()
    {
        // Uses the control's own width, while pull distances were measured against the content
        // panel's width.
        var animationCurrent = AnimationFactory.SlideTo(new Point(Bounds.Width, 0));
        var animationPrevious = AnimationFactory.SlideTo(new Point(0, 0));
        var animationFade = AnimationFactory.FadeTo(1.0);

        await Task.WhenAll(
        [
            animationCurrent.RunAsync(_currentPresenter!),
            animationPrevious.RunAsync(_previousPresenter!),
            animationFade.RunAsync(_previousPresenter!)
        ]);
    }

    private async Task SnapToNextView()
    {
        var animationCurrent = AnimationFactory.SlideTo(new Point(-Bounds.Width, 0));
        var animationNext = AnimationFactory.SlideTo(new Point(0, 0));
        var animationFade = AnimationFactory.FadeTo(1.0);

        await Task.WhenAll(
        [
            animationCurrent.RunAsync(_currentPresenter!),
            animationNext.RunAsync(_nextPresenter!),
            animationFade.RunAsync(_nextPresenter!)
        ]);
    }
}
