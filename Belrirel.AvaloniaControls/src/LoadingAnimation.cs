/*
 * Makes a templated child pulse between full and half size with a compositor animation, running
 * only while IsActive is true and the control is loaded. OnApplyTemplate captures PART_Child.
 * OnLoaded and a change of IsActive to true start the pulse, while unloading or a change to false
 * drops the size subscription and resets the scale. The scaling center follows the child's bounds
 * so the shrink stays centered. Until the template is applied and the child has a composition
 * visual, a start request does nothing.
 */
using System;
using System.Numerics;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A loading indicator animation control.
/// </summary>
[TemplatePart("PART_Child", typeof(Control), IsRequired = true)]
public class LoadingAnimation : TemplatedControl
{
    /// <summary>
    /// Defaults to true, so the pulse starts on load unless a binding or setter turns it off.
    /// </summary>
    public static readonly StyledProperty<bool> IsActiveProperty =
        AvaloniaProperty.Register<LoadingAnimation, bool>(nameof(IsActive),
            defaultValue: true,
            defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Stays null until the template is applied, and every animation helper returns early while it
    /// is null.
    /// </summary>
    private Control? _child;
    /// <summary>
    /// Holds at most one bounds subscription. It is disposed before being replaced and when
    /// animations are removed, so stale handlers never keep moving the center point.
    /// </summary>
    private IDisposable? _boundsSubscription;

    /// <summary>
    /// Gets or sets whether the animation is active.
    /// </summary>
    public bool IsActive
    {
        get => GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    static LoadingAnimation()
    {
        // Register property change handler
        IsActiveProperty.Changed.AddClassHandler<LoadingAnimation>(IsActiveChanged);

        // Set default alignments
        HorizontalAlignmentProperty.OverrideDefaultValue<LoadingAnimation>(HorizontalAlignment.Center);
        VerticalAlignmentProperty.OverrideDefaultValue<LoadingAnimation>(VerticalAlignment.Center);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        _child = e.NameScope.Get<Control>("PART_Child");
    }

    protected override void OnLoaded(Avalonia.Interactivity.RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // A control loaded with IsActive false stays still until the property later changes to
        // true.
        if (IsActive)
        {
            AddScalingCompositionAnimation();
        }
    }

    protected override void OnUnloaded(Avalonia.Interactivity.RoutedEventArgs e)
    {
        base.OnUnloaded(e);
        RemoveCompositionAnimations();
    }

    private static void IsActiveChanged(LoadingAnimation animation, AvaloniaPropertyChangedEventArgs args)
    {
        if (args.NewValue is bool isActive && isActive)
        {
            animation.AddScalingCompositionAnimation();
        }
        else if (args.NewValue is bool isInactive && !isInactive)
        {
            animation.RemoveCompositionAnimations();
        }
    }

    private void AddScalingCompositionAnimation()
    {
        if (_child == null) return;

        // No composition visual exists yet for a child that is not attached, so nothing can be
        // animated.
        var visual = ElementComposition.GetElementVisual(_child);
        if (visual == null) return;

        var compositor = visual.Compositor;
        if (compositor == null) return;

        // Create scaling animation (Reverse Repeat)
        var scaleAnimation = compositor.CreateVector3KeyFrameAnimation();
        scaleAnimation.Target = "Scale";
        scaleAnimation.Duration = TimeSpan.FromSeconds(1);
        scaleAnimation.IterationBehavior = AnimationIterationBehavior.Forever;
        // With Forever and Alternate, each one-second pass runs 1.0 to 0.5 and then back, giving a
        // two-second pulse.
        scaleAnimation.Direction = PlaybackDirection.Alternate;

        // Scale from 1.0 to 0.5 and back to 1.0 (Reverse Repeat)
        scaleAnimation.InsertKeyFrame(0f, new Vector3(1f, 1f, 0f), new LinearEasing());
        scaleAnimation.InsertKeyFrame(1f, new Vector3(0.5f, 0.5f, 0f), new LinearEasing());

        var animationGroup = compositor.CreateAnimationGroup();
        animationGroup.Add(scaleAnimation);

        // Set center point based on bounds and subscribe to future bounds changes
        UpdateCenterPoint();
        visual.StartAnimationGroup(animationGroup);

        // Disposing first keeps repeated activations from stacking handlers.
        _boundsSubscription?.Dispose();
        _boundsSubscription = _child.GetObservable(Visual.BoundsProperty).Subscribe(_ => UpdateCenterPoint());
    }

    private void UpdateCenterPoint()
    {
        if (_child == null) return;
        var visual = ElementComposition.GetElementVisual(_child);
        if (visual == null) return;
        visual.CenterPoint = new Vector3(
            (float)_child.Bounds.Width / 2,
            (float)_child.Bounds.Height / 2,
            0);
    }

    private void RemoveCompositionAnimations()
    {
        // This runs before the null checks, so center updates stop even when the child or its
        // visual is gone.
        _boundsSubscription?.Dispose();
        _boundsSubscription = null;
        if (_child == null) return;

        var visual = ElementComposition.GetElementVisual(_child);
        if (visual == null) return;

        // Reset scale to default immediately
        visual.Scale = new Vector3(1, 1, 0);
    }
}
