/*
 * Extension methods that build a one-off animation of a single property, mostly Opacity, and run
 * it on a control. Each returns the Task from Animation.RunAsync, so callers can await the end of
 * the animation or stop it with the cancellation token. Duration and easing are passed to
 * AnimationFactory unchanged, with null meaning that factory's defaults.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;

namespace Belrirel.AvaloniaControls.Utilities;

public static class ControlAnimations
{
    public static Task AnimateOnce<T>(
        this Animatable control,
        AvaloniaProperty property,
        T from,
        T to,
        TimeSpan? duration = null,
        Easing? easing = null,
        CancellationToken cancellationToken = default)
    {
        // FillMode.Forward keeps the final value applied after the animation ends, so the property
        // does not snap back to its value from before the animation.
        var animation = AnimationFactory.Once(property, from, to, duration, easing, FillMode.Forward);
        return animation.RunAsync(control, cancellationToken);
    }
    public static Task AnimateFadeIn(
        this Animatable control,
        TimeSpan? duration = null,
        Easing? easing = null,
        CancellationToken cancellationToken = default)
    {
        // This starts from opacity 0, so a control that is already visible first jumps to
        // transparent.
        var animation = AnimationFactory.Once(Visual.OpacityProperty, 0.0, 1.0, duration, easing, FillMode.Forward);
        return animation.RunAsync(control, cancellationToken);
    }
    
    public static Task AnimateFadeOut(
        this Visual control,
        TimeSpan? duration = null,
        Easing? easing = null,
        CancellationToken cancellationToken = default)
    {
        // Only the end value is given, and FillMode is not passed here, unlike the from/to
        // overloads.
        var animation = AnimationFactory.OnceTo(Visual.OpacityProperty, 0.0, duration, easing);
        return animation.RunAsync(control, cancellationToken);
    }
    
    public static Task AnimateFadeTo(
        this Visual control, 
        double endingOpacity,
        TimeSpan? duration = null,
        Easing? easing = null, 
        CancellationToken cancellationToken = default)
    {
        var animation = AnimationFactory.OnceTo(Visual.OpacityProperty, endingOpacity, duration, easing);
        return animation.RunAsync(control, cancellationToken);
    }
    
    public static Task AnimateFade(
        this Visual control, 
        double startingOpacity,
        double endingOpacity,
        TimeSpan? duration = null,
        Easing? easing = null, 
        CancellationToken cancellationToken = default)
    {
        // Both ends are explicit, so the control first jumps to startingOpacity whatever its
        // current opacity is.
        var animation = AnimationFactory.Once(Visual.OpacityProperty, startingOpacity, endingOpacity, duration, easing, FillMode.Forward);
        return animation.RunAsync(control, cancellationToken);
    }
}
