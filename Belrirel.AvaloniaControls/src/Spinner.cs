/*
 * A templated control that spins forever through a composition animation and shows or hides itself
 * as IsBusy changes. Going busy shows it at once, or after Delay when UseDelay is set. Going idle
 * hides it at once, or after whatever remains of MinimumShowDuration since it was shown.
 * _pendingVisibility holds the single outstanding timer, and every IsBusy change cancels it first.
 * So a busy spell that ends within the delay never shows the spinner.
 */
using System;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_Child", typeof(Control), IsRequired = true)]
public class Spinner : TemplatedControl
{
    private Control? _child;
    private IDisposable? _pendingVisibility;
    /// <summary>
    /// Set by Show and used to work out how much of MinimumShowDuration is left.
    /// </summary>
    private DateTime _shownAt;

    /// <summary>The spinner shows while busy; unbound, it is busy and always shows.</summary>
    public static readonly StyledProperty<bool> IsBusyProperty =
        AvaloniaProperty.Register<Spinner, bool>(nameof(IsBusy), true);

    /// <summary>With <see cref="UseDelay"/>, how long a busy spell lasts before the spinner shows.</summary>
    public static readonly StyledProperty<TimeSpan> DelayProperty =
        AvaloniaProperty.Register<Spinner, TimeSpan>(nameof(Delay));

    /// <summary>Once shown, the spinner stays at least this long, so short spells don't flicker.</summary>
    public static readonly StyledProperty<TimeSpan> MinimumShowDurationProperty =
        AvaloniaProperty.Register<Spinner, TimeSpan>(nameof(MinimumShowDuration));

    /// <summary>
    /// Delay only applies when this is true and Delay is greater than zero.
    /// </summary>
    public static readonly StyledProperty<bool> UseDelayProperty =
        AvaloniaProperty.Register<Spinner, bool>(nameof(UseDelay));

    static Spinner()
    {
        // A class handler, so each Spinner instance routes its own IsBusy changes to
        // OnIsBusyChanged.
        IsBusyProperty.Changed.AddClassHandler<Spinner>((spinner, e) => spinner.OnIsBusyChanged((bool)e.NewValue!));
    }

    public bool IsBusy { get => GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

    public TimeSpan Delay { get => GetValue(DelayProperty); set => SetValue(DelayProperty, value); }

    public TimeSpan MinimumShowDuration { get => GetValue(MinimumShowDurationProperty); set => SetValue(MinimumShowDurationProperty, value); }

    public bool UseDelay { get => GetValue(UseDelayProperty); set => SetValue(UseDelayProperty, value); }

    private void OnIsBusyChanged(bool isBusy)
    {
        _pendingVisibility?.Dispose();
        _pendingVisibility = null;

        if (isBusy)
        {
            // Already visible: nothing is scheduled and _shownAt keeps the earlier show time.
            if (IsVisible)
            {
                return;
            }

            if (UseDelay && Delay > TimeSpan.Zero)
            {
                _pendingVisibility = Avalonia.Threading.DispatcherTimer.RunOnce(Show, Delay);
            }
            else
            {
                Show();
            }

            return;
        }

        // With MinimumShowDuration 500 ms and a show 200 ms ago, remaining is 300 ms and hiding is
        // deferred by that much. If Show never ran, _shownAt is DateTime's default, remaining is
        // far below zero and the spinner hides at once.
        var remaining = MinimumShowDuration - (DateTime.UtcNow - _shownAt);
        if (IsVisible && remaining > TimeSpan.Zero)
        {
            _pendingVisibility = Avalonia.Threading.DispatcherTimer.RunOnce(() => IsVisible = false, remaining);
        }
        else
        {
            IsVisible = false;
        }
    }

    private void Show()
    {
        _shownAt = DateTime.UtcNow;
        IsVisible = true;
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // PART_Child is a required template part.
        _child = e.NameScope.Get<Control>("PART_Child");
    }

    protected override void OnLoaded(Avalonia.Interactivity.RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // The animation turns RotationAngle from 0 to 2π over one second, linearly and repeating
        // forever. The center point is set first so the control spins about its middle.
        var visual = ElementComposition.GetElementVisual(this)!;
        var compositor = visual.Compositor;
        var animation = compositor.CreateScalarKeyFrameAnimation();
        animation.Target = "RotationAngle";
        animation.Duration = TimeSpan.FromSeconds(1);
        animation.IterationBehavior = AnimationIterationBehavior.Forever;
        animation.InsertKeyFrame(0, 0);
        animation.InsertKeyFrame(1, 2 * MathF.PI, new LinearEasing());

        
        var animationGroup = compositor.CreateAnimationGroup();
        animationGroup.Add(animation);

        visual.CenterPoint = new System.Numerics.Vector3((float)Bounds.Width / 2, (float)Bounds.Height / 2, 0);
        visual.StartAnimationGroup(animationGroup);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        // Bounds at load time can differ from later bounds, so the rotation center is recomputed
        // whenever visibility or bounds change.
        if (change.Property == IsVisibleProperty || change.Property == BoundsProperty)
        {
            // This property is used in order to try to prevent crashes when the visual doesn't exist. However, there is no way to check if the visual is valid, which can cause undocumented crashes.
            // Issue: https://github.com/AvaloniaUI/Avalonia/issues/20237
            var visual = ElementComposition.GetElementVisual(this);
            if (visual is null)
            {
                return;
            }

            visual.CenterPoint =
                new System.Numerics.Vector3((float)Bounds.Width / 2, (float)Bounds.Height / 2, 0);
        }

        // The base handler runs after the center point update, including for all other properties.
        base.OnPropertyChanged(change);
    }
}
