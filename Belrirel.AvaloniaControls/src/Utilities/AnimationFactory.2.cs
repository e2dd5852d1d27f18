/*
 * Builds Avalonia Animation objects from a small set of shapes and returns them without running
 * them. Six general builders cover a one-way run or a there-and-back run. The one-way shapes start
 * from a given value, start from the property's current value, or take several setters per frame.
 * The named helpers below (fades, slides, canvas moves, spins, collapses, pulses, vibrate) mostly
 * just choose a property and target values and hand off to those builders. Pulse, PulseOnce and
 * Vibrate build their key frames themselves. The only shared state is the two read-only defaults
 * used whenever a caller passes null for duration or easing.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Collections;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls.Utilities;

public static class AnimationFactory
{
    /// <summary>
    /// A single easing instance is shared by every animation built with a null easing argument. It
    /// is never changed here.
    /// </summary>
    private readonly static Easing _defaultEasing = new CubicEaseInOut();
    /// <summary>
    /// Fallback length of one run when duration is null. It also serves as the KeyTime of the last
    /// key frame, so that frame lands exactly at the end.
    /// </summary>
    private readonly static TimeSpan _defaultDuration = TimeSpan.FromMilliseconds(500);

    /// <summary>
    /// Animates one property from a given start value to an end value over one run. With the
    /// default FillMode.Forward, the end value stays applied after the animation finishes.
    /// </summary>
    public static Animation Once<T>(
        AvaloniaProperty property,
        T from,
        T to,
        TimeSpan? duration = null,
        Easing? easing = null,
        FillMode fillMode = FillMode.Forward)
    {
        // Duration and the last KeyTime are computed from the same expression, so the final key
        // frame always sits at the end of the run. For example, with duration null both are 500
        // ms.
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            Easing = easing ?? _defaultEasing,
            FillMode = fillMode,
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children =
            {
                new KeyFrame
                {
                    // The start value is set explicitly at time zero, so the run does not depend
                    // on whatever value the property held before.
                    Setters = { new Setter(property, from) },
                    KeyTime = TimeSpan.Zero
                },
                new KeyFrame
                {
                    Setters = { new Setter(property, to) },
                    KeyTime = duration ?? _defaultDuration
                }
            }
        };

        return animation;
    }

    /// <summary>
    /// Plays from start to end and then back again in a single animation. Two iterations with
    /// Alternate direction make the second iteration play the key frames in reverse, so the
    /// property finishes on the start value. With 500 ms per iteration the whole effect takes 1000
    /// ms.
    /// </summary>
    public static Animation OnceAndBack<T>(
        AvaloniaProperty property,
        T from,
        T to,
        TimeSpan? duration = null,
        Easing? easing = null,
        FillMode fillMode = FillMode.Both)
    {
        // The default FillMode.Both applies the start value before the animation begins and keeps
        // the final value, which is the start value again, after it ends.
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            Easing = easing ?? _defaultEasing,
            FillMode = fillMode,
            IterationCount = new IterationCount(2),
            PlaybackDirection = PlaybackDirection.Alternate,
            Children =
            {
                new KeyFrame
                {
                    // The same two-frame layout as Once. The return trip comes only from the
                    // iteration count and direction, not from extra key frames.
                    Setters = { new Setter(property, from) },
                    KeyTime = TimeSpan.Zero
                },
                new KeyFrame
                {
                    Setters = { new Setter(property, to) },
                    KeyTime = duration ?? _defaultDuration
                }
            }
        };

        return animation;
    }

    /// <summary>
    /// Animates one property to a target value without a frame at time zero, so the animation
    /// begins from the property's current value. This lets the same animation be reused from any
    /// starting state.
    /// </summary>
    public static Animation OnceTo<T>(
        AvaloniaProperty property,
        T to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // FillMode is fixed to Forward here and cannot be passed in, so the target value is held
        // after the run.
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Forward,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children =
            {
                new KeyFrame
                {
                    // This is the only key frame, placed at the end of the run.
                    Setters = { new Setter(property, to) },
                    KeyTime = duration ?? _defaultDuration
                }
            }
        };

        return animation;
    }

    /// <summary>
    /// Goes from the current value to the target and back over two Alternate iterations.
    /// FillMode.Both keeps the value the animation ends on once it completes.
    /// </summary>
    public static Animation OnceToAndBack<T>(
        AvaloniaProperty property,
        T to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Both,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(2),
            PlaybackDirection = PlaybackDirection.Alternate,
            Children =
            {
                new KeyFrame
                {
                    // A single end-time frame. In the second, reversed iteration this frame
                    // becomes the starting point.
                    Setters = { new Setter(property, to) },
                    KeyTime = duration ?? _defaultDuration
                }
            }
        };

        return animation;
    }

    /// <summary>
    /// The multi-property form of Once. Every setter in one sequence goes into the frame at time
    /// zero, and every setter in the other goes into the frame at the end. The setters for a
    /// property should appear in both sequences so that it has a value at each end.
    /// </summary>
    public static Animation ManyOnce(
        IEnumerable<IAnimationSetter> from,
        IEnumerable<IAnimationSetter> to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The time-zero frame is built first so the setters can be appended with AddRange rather
        // than through a collection initializer.
        var keyFrame1 = new KeyFrame
        {
            KeyTime = TimeSpan.Zero
        };
        // Each sequence is enumerated once here. An empty sequence leaves this frame with no
        // setters.
        keyFrame1.Setters.AddRange(from);

        var keyFrame2 = new KeyFrame
        {
            KeyTime = duration ?? _defaultDuration
        };
        keyFrame2.Setters.AddRange(to);

        // The frames are added in time order, start frame then end frame.
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Forward,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children = { keyFrame1, keyFrame2 }
        };

        return animation;
    }

    /// <summary>
    /// The multi-property form of OnceAndBack. All given properties go to their end values and then
    /// return over two Alternate iterations.
    /// </summary>
    public static Animation ManyOnceAndBack(
        IEnumerable<IAnimationSetter> from,
        IEnumerable<IAnimationSetter> to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        var keyFrame1 = new KeyFrame
        {
            KeyTime = TimeSpan.Zero,
        };
        // The start values are needed at time zero so that the reversed second iteration has
        // somewhere to return to.
        keyFrame1.Setters.AddRange(from);

        var keyFrame2 = new KeyFrame
        {
            KeyTime = duration ?? _defaultDuration,
        };
        keyFrame2.Setters.AddRange(to);

        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Both,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(2),
            PlaybackDirection = PlaybackDirection.Alternate,
            Children = { keyFrame1, keyFrame2 }
        };

        return animation;
    }

    /// <summary>
    /// The multi-property form of OnceTo. Each setter in the given sequence animates from the
    /// property's current value to its value here.
    /// </summary>
    public static Animation ManyOnceTo(
        IEnumerable<IAnimationSetter> to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        var keyFrame = new KeyFrame
        {
            KeyTime = duration ?? _defaultDuration,
        };
        // An empty sequence produces a frame with no setters, so nothing is animated.
        keyFrame.Setters.AddRange(to);

        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Forward,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children = { keyFrame }
        };

        return animation;
    }

    // convenience methods
    // Opacity
    public static Animation FadeIn(TimeSpan? duration = null, Easing? easing = null)
    {
        // Opacity rises from its current value to fully opaque. The 1.0 is a double, so T is
        // inferred as double.
        return OnceTo(Visual.OpacityProperty, 1.0, duration, easing);
    }

    public static Animation FadeOut(TimeSpan? duration = null, Easing? easing = null)
    {
        // Opacity drops from its current value to fully transparent.
        return OnceTo(Visual.OpacityProperty, 0.0, duration, easing);
    }

    public static Animation FadeTo(double endingOpacity, TimeSpan? duration = null, Easing? easing = null)
    {
        // Opacity moves from its current value to any chosen level, rather than only 0 or 1 as in
        // FadeIn and FadeOut.
        return OnceTo(Visual.OpacityProperty, endingOpacity, duration, easing);
    }

    public static Animation Fade(double startingOpacity, double endingOpacity, TimeSpan? duration = null, Easing? easing = null)
    {
        // Both opacity values are given, so the fade always begins at startingOpacity, whatever
        // the current value is.
        return Once(Visual.OpacityProperty, startingOpacity, endingOpacity, duration, easing);
    }

    // Translate
    public static Animation SlideTo(
        Point to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The X and Y offsets of a TranslateTransform are animated together from their current
        // values to the two coordinates of the target point.
        var setters = new[]
        {
            new Setter(TranslateTransform.XProperty, to.X),
            new Setter(TranslateTransform.YProperty, to.Y)
        };

        return ManyOnceTo(setters, duration, easing);
    }

    // Canvas.Move
    public static Animation CanvasMoveTo(
        Point from,
        Point to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The Canvas.Left and Canvas.Top start values come from the first point. Because they go
        // to ManyOnce, the element is placed there at time zero before it moves.
        Setter[] setters = [
            new Setter(Avalonia.Controls.Canvas.LeftProperty, from.X),
            new Setter(Avalonia.Controls.Canvas.TopProperty, from.Y)
        ];

        // The end values come from the second point, with X mapped to Left and Y mapped to Top.
        Setter[] keyFrameSetters = [
            new Setter(Avalonia.Controls.Canvas.LeftProperty, to.X),
            new Setter(Avalonia.Controls.Canvas.TopProperty, to.Y)
        ];

        return ManyOnce(setters, keyFrameSetters, duration, easing);
    }

    public static Animation CanvasMoveLeft(
        double from,
        double to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // Only the horizontal canvas position moves, with an explicit start value.
        return Once(Avalonia.Controls.Canvas.LeftProperty, from, to, duration, easing);
    }

    public static Animation CanvasMoveTop(
        double from,
        double to,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // Only the vertical canvas position moves, with an explicit start value.
        return Once(Avalonia.Controls.Canvas.TopProperty, from, to, duration, easing);
    }

    // TranslateTransform
    public static Animation Jump(
        double height,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The Y offset goes from 0 to minus height and then back to 0, because of OnceAndBack.
        // Avalonia's Y axis points down, so the negative offset moves the element up. For example,
        // height 20 gives an offset of 0, then -20, then 0 again.
        return OnceAndBack(TranslateTransform.YProperty, 0.0, -height, duration, easing);
    }

    // RotateTransform
    public static Animation Spin(
        double startAngle,
        double angle,
        bool onceAndBack = false,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // A false flag rotates once from startAngle to angle and holds there. A true flag rotates
        // there and back, so it ends at startAngle.
        return !onceAndBack
            ? Once(RotateTransform.AngleProperty, startAngle, angle, duration, easing)
            : OnceAndBack(RotateTransform.AngleProperty, startAngle, angle, duration, easing);
    }

    // Rotate3DTransform
    public static Animation SpinX(
        double startAngle,
        double angle,
        bool onceAndBack = false,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The same choice as Spin, applied to the X-axis angle of a Rotate3DTransform.
        return !onceAndBack
            ? Once(Rotate3DTransform.AngleXProperty, startAngle, angle, duration, easing)
            : OnceAndBack(Rotate3DTransform.AngleXProperty, startAngle, angle, duration, easing);
    }

    public static Animation SpinY(
        double startAngle,
        double angle,
        bool onceAndBack = false,
        TimeSpan? duration = null,
        Easing? easing = null,
        FillMode fillMode = FillMode.Forward)
    {
        // The fillMode argument is passed only on the one-way branch. The there-and-back branch
        // uses OnceAndBack's default, FillMode.Both.
        return !onceAndBack
            ? Once(Rotate3DTransform.AngleYProperty, startAngle, angle, duration, easing, fillMode)
            : OnceAndBack(Rotate3DTransform.AngleYProperty, startAngle, angle, duration, easing);
    }

    // Width or height
    public static Animation CollapseVertical(
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // Height animates from its current value to 0. The element needs a numeric Height to start
        // from for the change to be visible.
        return OnceTo(Layoutable.HeightProperty, 0.0, duration, easing);
    }

    public static Animation ExpandVertical(
        double height,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // Height animates from its current value to the given height.
        return OnceTo(Layoutable.HeightProperty, height, duration, easing);
    }

    // ScaleTransform
    public static Animation ScaledCollapse(
        bool collapseHorizontal,
        bool collapseVertical,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The setter list holds only the axes that were requested. With both flags false, the
        // animation's single frame has no setters.
        var ve = new AvaloniaList<Setter>();

        // Scaling to 0 on an axis shrinks the element to nothing along that axis, starting from
        // its current scale.
        if(collapseHorizontal)
            ve.Add(new Setter(ScaleTransform.ScaleXProperty, 0.0));
        if (collapseVertical)
            ve.Add(new Setter(ScaleTransform.ScaleYProperty, 0.0));

        return ManyOnceTo(ve, duration, easing);
    }

    public static Animation ScaledExpand(
        bool expandHorizontal,
        bool expandVertical,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The mirror of ScaledCollapse. Each requested axis goes from its current scale back to
        // 1.0.
        var ve = new AvaloniaList<Setter>();

        if (expandHorizontal)
            ve.Add(new Setter(ScaleTransform.ScaleXProperty, 1.0));
        if (expandVertical)
            ve.Add(new Setter(ScaleTransform.ScaleYProperty, 1.0));

        return ManyOnceTo(ve, duration, easing);
    }

    // bouncey
    public static Animation Pulse(
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The key frame positions use Cue, which is a fraction of Duration, instead of KeyTime.
        // With the default 500 ms the frames fall at 0, 75, 125, 175 and 500 ms. The scale goes
        // 1.0, 1.2, 1.1, 1.2 and back to 1.0, so the two quick peaks are followed by a long
        // settle.
        var animation = new Animation
        {
            Duration = duration ?? _defaultDuration,
            FillMode = FillMode.Both,
            Easing = easing ?? _defaultEasing,
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children =
            {
                new KeyFrame
                {
                    // Both axes are set to the same value in every frame, so the element scales
                    // evenly and its proportions do not change.
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.0),
                        new Setter(ScaleTransform.ScaleYProperty, 1.0)
                    },
                    Cue = new Cue(0)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.2),
                        new Setter(ScaleTransform.ScaleYProperty, 1.2)
                    },
                    Cue = new Cue(0.15)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.1),
                        new Setter(ScaleTransform.ScaleYProperty, 1.1)
                    },
                    Cue = new Cue(0.25)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.2),
                        new Setter(ScaleTransform.ScaleYProperty, 1.2)
                    },
                    Cue = new Cue(0.35)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.0),
                        new Setter(ScaleTransform.ScaleYProperty, 1.0)
                    },
                    Cue = new Cue(1)
                }
            }
        };
        return animation;
    }

    public static Animation PulseOnce(
        double scaleTo = 1.08,
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // PulseOnce has its own 400 ms fallback instead of the shared default. It also creates a
        // new CubicEaseInOut on each call rather than using the shared instance.
        var animation = new Animation
        {
            Duration = duration ?? TimeSpan.FromMilliseconds(400),
            FillMode = FillMode.Both,
            Easing = easing ?? new CubicEaseInOut(),
            IterationCount = new IterationCount(1),
            PlaybackDirection = PlaybackDirection.Normal,
            Children =
            {
                new KeyFrame
                {
                    // The scale rises from 1.0 to scaleTo at the halfway cue and returns to 1.0 at
                    // the end. With the defaults, the peak of 1.08 comes at 200 ms.
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.0),
                        new Setter(ScaleTransform.ScaleYProperty, 1.0)
                    },
                    Cue = new Cue(0)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, scaleTo),
                        new Setter(ScaleTransform.ScaleYProperty, scaleTo),
                    },
                    Cue = new Cue(0.5)
                },
                new KeyFrame
                {
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, 1.0),
                        new Setter(ScaleTransform.ScaleYProperty, 1.0)
                    },
                    Cue = new Cue(1)
                }
            }
        };

        return animation;
    }

    public static Animation Vibrate(
        TimeSpan? duration = null,
        Easing? easing = null)
    {
        // The requested duration is the total length of the effect, not the length of one
        // iteration. Each iteration is fixed at 75 ms.
        duration ??= _defaultDuration;
        // The number of iterations is the requested length divided by 75. The cast to ulong below
        // drops the fractional part. For example, 500 ms gives 6.67, which becomes 6 iterations,
        // or 450 ms in total. Any duration under 75 ms gives 0 iterations.
        var iterationCount = duration.Value.TotalMilliseconds / 75;

        // With Normal direction, each 75 ms iteration begins again from the values in the first
        // frame instead of reversing.
        var animation = new Animation
        {
            Duration = TimeSpan.FromMilliseconds(75),
            FillMode = FillMode.Both,
            Easing = new CubicEaseInOut(),
            IterationCount = new IterationCount((ulong)iterationCount),
            PlaybackDirection = PlaybackDirection.Normal
        };

        // The first frame shrinks the element slightly and tilts it 4 degrees.
        animation.Children.Add(new KeyFrame
        {
            Setters =
            {
                new Setter
                {
                    // Object-initializer form of Setter. It is equivalent to the constructor form
                    // used elsewhere in this class.
                    Property = ScaleTransform.ScaleXProperty,
                    Value = 0.95
                },
                new Setter
                {
                    Property = ScaleTransform.ScaleYProperty,
                    Value = 0.95
                },
                new Setter
                {
                    Property = RotateTransform.AngleProperty,
                    Value = 4.0
                }
            },
            Cue = new Cue(0)
        });

        // The second frame grows the element to 1.05 and tilts it the other way, to -3 degrees, by
        // the end of each iteration.
        animation.Children.Add(new KeyFrame
        {
            Setters =
            {
                new Setter
                {
                    // Scale and rotation change together, so the element both shakes and wobbles
                    // in size.
                    Property = ScaleTransform.ScaleXProperty,
                    Value = 1.05
                },
                new Setter
                {
                    Property = ScaleTransform.ScaleYProperty,
                    Value = 1.05
                },
                new Setter
                {
                    Property = RotateTransform.AngleProperty,
                    Value = -3.0
                }
            },
            Cue = new Cue(1)
        });

        // The returned animation targets both ScaleTransform and RotateTransform properties, so it
        // affects only objects that carry those properties.
        return animation;
    }
}
