/*
 * Provides extension methods that animate one Avalonia property of a control, mostly opacity. Each
 * returns a Task the caller can await, or stop through the cancellation token. Each method builds
 * an animation with AnimationFactory and starts it on the control with RunAsync, passing duration
 * and easing through unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;

namespace Belrirel.AvaloniaControls.Utilities;

public static class ControlAnimations
{
    /// <summary>
    /// The from/to variants request FillMode.Forward, so the final value stays applied once the
    /// animation ends.
    /// </summary>
    public static Task AnimateOnce<T>(this Animatable control, AvaloniaProperty property, T from, T to,
        TimeSpan? duration = null, Easing? easing = null, CancellationToken cancellationToken = default) =>
        AnimationFactory.Once(property, from, to, duration, easing, FillMode.Forward).RunAsync(control, cancellationToken);
    public static Task AnimateFadeIn(this Animatable control, TimeSpan? duration = null, Easing? easing = null, CancellationToken cancellationToken = default) =>
        AnimationFactory.Once(Visual.OpacityProperty, 0.0, 1.0, duration, easing, FillMode.Forward).RunAsync(control, cancellationToken);

    /// <summary>
    /// These take only an end value and pass no fill mode. They also extend Visual, while the first
    /// two extend any Animatable.
    /// </summary>
    public static Task AnimateFadeOut(this Visual control, TimeSpan? duration = null, Easing? easing = null, CancellationToken cancellationToken = default) =>
        AnimationFactory.OnceTo(Visual.OpacityProperty, 0.0, duration, easing)
            .RunAsync(control, cancellationToken);

    public static Task AnimateFadeTo(this Visual control, double endingOpacity, TimeSpan? duration = null, Easing? easing = null, CancellationToken cancellationToken = default) =>
        AnimationFactory.OnceTo(Visual.OpacityProperty, endingOpacity, duration, easing)
            .RunAsync(control, cancellationToken);

    public static Task AnimateFade(this Visual control, double startingOpacity, double endingOpacity, TimeSpan? duration = null, Easing? easing = null, CancellationToken cancellationToken = default) =>
        AnimationFactory.Once(Visual.OpacityProperty, startingOpacity, endingOpacity, duration, easing, FillMode.Forward).RunAsync(control, cancellationToken);
}
