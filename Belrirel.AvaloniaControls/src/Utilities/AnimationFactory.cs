/*
 * Builds ready-to-run Avalonia Animation objects for common effects such as fades, slides, canvas
 * moves, jumps, rotations, collapses and pulses. A few general builders assemble the key frames.
 * They come in one-way and there-and-back forms, and in single-property and multi-setter forms.
 * Most named effects just call one of them with a fixed property and target values. A missing
 * duration or easing falls back to the shared 500 ms and cubic ease-in-out defaults. Pulse,
 * PulseOnce and Vibrate lay out their own key frames by cue instead. Each call returns a new
 * Animation for the caller to run against a target.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using System;
using System.Collections.Generic;

namespace Belrirel.AvaloniaControls.Utilities
{
    /// <summary>
    /// Stateless apart from the two read-only defaults, so every method can be called from anywhere
    /// in any order.
    /// </summary>
    public static class AnimationFactory
    {
        #region Static Construction

        /// <summary>
        /// One easing instance is handed to every animation that is not given its own easing, so
        /// all those animations share this object.
        /// </summary>
        static private readonly Easing _defaultEasing = new CubicEaseInOut();
        /// <summary>
        /// Used both as an animation's Duration and as the KeyTime of its last frame; keeping the
        /// two equal is what places that frame at the very end of the run.
        /// </summary>
        static private readonly TimeSpan _defaultDuration = TimeSpan.FromMilliseconds(500);

        #endregion

        #region Generics

        /// <summary>
        /// Animates one property from a given start value to an end value, once. With the default
        /// FillMode.Forward the end value stays applied after the run finishes.
        /// </summary>
        static public Animation Once<T>(
            AvaloniaProperty property,
            T from,
            T to,
            TimeSpan? duration = null,
            Easing? easing = null,
            FillMode fillMode = FillMode.Forward)
        {
            return new Animation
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
                        // The value is boxed as T, so T decides the stored type: passing 1 where
                        // the property is a double would store an int unless T is forced to
                        // double.
                        Setters = { new Setter { Property = property, Value = from } },
                        KeyTime = TimeSpan.Zero
                    },
                    new KeyFrame
                    {
                        Setters = { new Setter { Property = property, Value = to } },
                        KeyTime = duration ?? _defaultDuration
                    }
                }
            };
        }

        /// <summary>
        /// Same two frames as Once, but played twice with alternating direction, so it goes from→to
        /// and then to→from. Duration is per pass, so the default round trip takes 2 × 500 = 1000
        /// ms.
        /// </summary>
        static public Animation OnceAndBack<T>(
            AvaloniaProperty property,
            T from,
            T to,
            TimeSpan? duration = null,
            Easing? easing = null,
            FillMode fillMode = FillMode.Both)
        {
            // FillMode.Both applies the first frame before the animation starts and holds the
            // final value afterwards. After the reverse pass, that final value is "from" again.
            return new Animation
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
                        // In the second, reversed iteration this frame is reached last, which is
                        // why the element ends at "from".
                        Setters = { new Setter { Property = property, Value = from } },
                        KeyTime = TimeSpan.Zero
                    },
                    new KeyFrame
                    {
                        Setters = { new Setter { Property = property, Value = to } },
                        KeyTime = duration ?? _defaultDuration
                    }
                }
            };
        }

        /// <summary>
        /// Animates one property toward a target without a start frame, so the run starts from
        /// whatever value the property has when the animation begins. This lets it continue
        /// smoothly from an earlier animation's held value.
        /// </summary>
        static public Animation OnceTo<T>(
            AvaloniaProperty property,
            T to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Unlike Once, fill mode is fixed to Forward here, so the target value stays in place
            // once reached.
            return new Animation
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
                        // Only key frame, placed at the full duration; it is the sole explicit
                        // value in the animation.
                        Setters = { new Setter { Property = property, Value = to } },
                        KeyTime = duration ?? _defaultDuration
                    }
                }
            };
        }

        /// <summary>
        /// Like OnceTo but alternating over two passes: current value → target → back to the
        /// starting value, taking twice the duration in total.
        /// </summary>
        static public Animation OnceToAndBack<T>(
            AvaloniaProperty property,
            T to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Both keeps the start applied before the run and leaves the value where the reverse
            // pass ends.
            return new Animation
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
                        // Single end frame; on the reversed pass the animation travels from here
                        // back toward the implicit start value.
                        Setters = { new Setter { Property = property, Value = to } },
                        KeyTime = duration ?? _defaultDuration
                    }
                }
            };
        }

        /// <summary>
        /// Multi-property version of Once: every setter in "from" goes into the start frame and
        /// every setter in "to" goes into the end frame. The two lists are expected to name the
        /// same properties.
        /// </summary>
        static public Animation ManyOnce(
            IEnumerable<IAnimationSetter> from,
            IEnumerable<IAnimationSetter> to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Start frame at time zero; its setters are filled in after construction because the
            // list comes from the caller.
            var keyFrame1 = new KeyFrame
            {
                KeyTime = TimeSpan.Zero
            };

            // AddRange enumerates "from" here, once, so a lazy sequence is evaluated at build
            // time.
            keyFrame1.Setters.AddRange(from);

            // The end frame's KeyTime equals the animation Duration so it lands exactly at the end
            // of the run.
            var keyFrame2 = new KeyFrame
            {
                KeyTime = duration ?? _defaultDuration
            };

            // Same property set as the start frame is expected; each property is then interpolated
            // between its two values.
            keyFrame2.Setters.AddRange(to);

            // One forward pass that holds the "to" values afterwards.
            return new Animation
            {
                Duration = duration ?? _defaultDuration,
                FillMode = FillMode.Forward,
                Easing = easing ?? _defaultEasing,
                IterationCount = new IterationCount(1),
                PlaybackDirection = PlaybackDirection.Normal,
                Children =
                {
                    keyFrame1,
                    keyFrame2
                }
            };
        }

        /// <summary>
        /// Multi-property version of OnceAndBack: plays from→to and then to→from, taking twice the
        /// duration.
        /// </summary>
        static public Animation ManyOnceAndBack(
            IEnumerable<IAnimationSetter> from, 
            IEnumerable<IAnimationSetter> to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Start frame, reached both at the beginning and again at the end of the reversed
            // second pass.
            var keyFrame1 = new KeyFrame
            {
                KeyTime = TimeSpan.Zero
            };

            // Setters are copied from the caller's sequence into this frame's own list.
            keyFrame1.Setters.AddRange(from);

            // Turning point of the alternation, placed at the end of each pass.
            var keyFrame2 = new KeyFrame
            {
                KeyTime = duration ?? _defaultDuration
            };

            // Setters the animation reaches halfway through its two passes.
            keyFrame2.Setters.AddRange(to);

            // Both fill mode keeps the start values applied before and after the round trip.
            return new Animation
            {
                Duration = duration ?? _defaultDuration,
                FillMode = FillMode.Both,
                Easing = easing ?? _defaultEasing,
                IterationCount = new IterationCount(2),
                PlaybackDirection = PlaybackDirection.Alternate,
                Children =
                {
                    keyFrame1,
                    keyFrame2
                }
            };
        }

        /// <summary>
        /// Multi-property version of OnceTo: each property runs from its current value to its
        /// target in "to".
        /// </summary>
        static public Animation ManyOnceTo(
            IEnumerable<IAnimationSetter> to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Single frame at the end; there is no explicit start frame, so the current values
            // form the start.
            var keyFrame = new KeyFrame
            {
                KeyTime = duration ?? _defaultDuration
            };

            // Empty "to" leaves a frame with no setters, and then no property is animated.
            keyFrame.Setters.AddRange(to);

            // Forward fill keeps the targets applied after the run.
            return new Animation
            {
                Duration = duration ?? _defaultDuration,
                FillMode = FillMode.Forward,
                Easing = easing ?? _defaultEasing,
                IterationCount = new IterationCount(1),
                PlaybackDirection = PlaybackDirection.Normal,
                Children =
                {
                    keyFrame
                }
            };
        }

        #endregion

        #region Visual

        /// <summary>
        /// Animates Opacity from its current value up to fully opaque.
        /// </summary>
        static public Animation FadeIn(
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // The explicit <double> makes the literal 1 stored as a double, which matches the
            // double-typed Opacity property.
            return OnceTo<double>(Visual.OpacityProperty, 1, duration, easing);
        }

        /// <summary>
        /// Animates Opacity from its current value down to fully transparent.
        /// </summary>
        static public Animation FadeOut(
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // <double> again forces the literal 0 to a double rather than an int.
            return OnceTo<double>(Visual.OpacityProperty, 0, duration, easing);
        }

        /// <summary>
        /// Animates Opacity from its current value to a caller-chosen level.
        /// </summary>
        static public Animation FadeTo(
            double endingOpacity,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Opacity is normally 0 to 1, so a value such as 0.5 gives half transparency.
            return OnceTo<double>(Visual.OpacityProperty, endingOpacity, duration, easing);
        }

        /// <summary>
        /// Animates Opacity between two explicit values regardless of the current one. The start is
        /// applied as soon as the animation starts.
        /// </summary>
        static public Animation Fade(
            double startingOpacity,
            double endingOpacity,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // T is inferred as double from both arguments, so no explicit type argument is needed
            // here.
            return Once(
                Visual.OpacityProperty,
                startingOpacity,
                endingOpacity,
                duration,
                easing);
        }

        #endregion

        #region Slides

        /// <summary>
        /// Moves a TranslateTransform's offset from its current X and Y to the given point. The
        /// offsets are relative to the element's laid-out position, not absolute.
        /// </summary>
        static public Animation SlideTo(
            Point to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // X and Y are separate properties, so the multi-setter builder is needed to move both
            // in one animation.
            return ManyOnceTo(
                [
                    new Setter(TranslateTransform.XProperty, to.X),
                    new Setter(TranslateTransform.YProperty, to.Y)
                ],
                duration,
                easing);
        }

        /// <summary>
        /// Moves an element on a Canvas by animating its Canvas.Left and Canvas.Top attached
        /// properties between two explicit points.
        /// </summary>
        static public Animation CanvasMoveTo(
            Point from,
            Point to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Start frame values; they are applied at time zero, so the element jumps to "from" if
            // it was elsewhere.
            var fromSetters = new Setter[]
            {
                new Setter(Canvas.LeftProperty, from.X),
                new Setter(Canvas.TopProperty, from.Y)
            };

            // End frame values, in the same property order as the start frame.
            var toSetters = new Setter[]
            {
                new Setter(Canvas.LeftProperty, to.X),
                new Setter(Canvas.TopProperty, to.Y)
            };

            // Forward fill leaves the element at "to" after the move.
            return ManyOnce(fromSetters, toSetters, duration, easing);
        }

        /// <summary>
        /// Animates only Canvas.Left between two values, leaving the vertical position alone.
        /// </summary>
        static public Animation CanvasMoveLeft(
            double from,
            double to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Both arguments are double, so the boxed values match Canvas.Left's double type.
            return Once(
                Canvas.LeftProperty,
                from,
                to,
                duration,
                easing);
        }

        /// <summary>
        /// Animates only Canvas.Top between two values, leaving the horizontal position alone.
        /// </summary>
        static public Animation CanvasMoveTop(
            double from,
            double to,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Same shape as the horizontal version, with the Top attached property.
            return Once(
                Canvas.TopProperty,
                from,
                to,
                duration,
                easing);
        }

        #endregion

        #region Jumps

        /// <summary>
        /// Lifts an element by "height" and brings it back down, using a TranslateTransform's Y
        /// offset.
        /// </summary>
        static public Animation Jump(
            double height,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Y grows downward, so the target is -height: with height 20 the element rises to Y =
            // -20 and the alternate pass returns it to 0. T is inferred as double because int 0
            // converts to double.
            return OnceAndBack(
                TranslateTransform.YProperty,
                0,
                -height,
                duration,
                easing);
        }

        #endregion

        #region Rotations

        /// <summary>
        /// Rotates a RotateTransform's Angle from startAngle to angle in degrees, either one way or
        /// there and back.
        /// </summary>
        static public Animation Spin(
            double startAngle,
            double angle,
            bool onceAndBack = false,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // One-way spin: the angle stays at "angle" afterwards.
            if (!onceAndBack)
            {
                // Going from 0 to 360 ends at an angle that looks the same as the start, so the
                // element shows one full turn.
                return Once(
                    RotateTransform.AngleProperty,
                    startAngle,
                    angle,
                    duration,
                    easing);
            }
            else
            {
                // Round trip: turns to "angle" and back to startAngle over two durations.
                return OnceAndBack(
                    RotateTransform.AngleProperty,
                    startAngle,
                    angle,
                    duration,
                    easing);
            }
        }

        /// <summary>
        /// Same choice as Spin, applied to a Rotate3DTransform's X-axis angle, which tilts the
        /// element toward or away from the viewer.
        /// </summary>
        static public Animation SpinX(
            double startAngle,
            double angle,
            bool onceAndBack = false,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Single-pass branch, held at the end angle.
            if (!onceAndBack)
            {
                // X-axis rotation of the 3D transform; values are in degrees.
                return Once(
                    Rotate3DTransform.AngleXProperty,
                    startAngle,
                    angle,
                    duration,
                    easing);
            }
            else
            {
                // Alternating branch that returns to startAngle.
                return OnceAndBack(
                    Rotate3DTransform.AngleXProperty,
                    startAngle,
                    angle,
                    duration,
                    easing);
            }
        }

        /// <summary>
        /// Y-axis version of the 3D spin. It also takes a fill mode, which is passed on in the
        /// one-way branch.
        /// </summary>
        static public Animation SpinY(
            double startAngle,
            double angle,
            bool onceAndBack = false,
            TimeSpan? duration = null,
            Easing? easing = null,
            FillMode fillMode = FillMode.Forward)
        {
            // One-way branch, where the caller's fill mode decides what stays applied after the
            // spin.
            if (!onceAndBack)
            {
                // With FillMode.Forward, the default, the end angle remains after the run.
                return Once(
                    Rotate3DTransform.AngleYProperty,
                    startAngle,
                    angle,
                    duration,
                    easing,
                    fillMode);
            }
            else
            {
                // Round-trip branch, using OnceAndBack's own fill-mode default.
                return OnceAndBack(
                    Rotate3DTransform.AngleYProperty,
                    startAngle,
                    angle,
                    duration,
                    easing);
            }
        }

        #endregion

        #region Collapses

        /// <summary>
        /// Shrinks Height from its current value to zero.
        /// </summary>
        static public Animation CollapseVertical(
            TimeSpan? duration = null,
            Easing ? easing = null)
        {
            // 0d keeps the stored value a double to match Height. The current Height becomes the
            // start value, so the element's Height must hold a number for the interpolation to
            // start from.
            return OnceTo(
                Layoutable.HeightProperty, 
                0d,
                duration,
                easing);
        }

        /// <summary>
        /// Grows Height from its current value to the given height.
        /// </summary>
        static public Animation ExpandVertical(
            double height,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Caller supplies the final height explicitly because the animation does not measure
            // content.
            return OnceTo(
                Layoutable.HeightProperty, 
                height, 
                duration, 
                easing);
        }

        /// <summary>
        /// Collapses by scaling to zero on the chosen axes through a ScaleTransform. Layout size
        /// stays unchanged; only the rendering shrinks.
        /// </summary>
        static public Animation ScaledCollapse(
            bool  collapseHorizontal,
            bool collapseVertical,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Collects only the setters for the chosen axes, so an unchosen axis keeps its current
            // scale.
            AvaloniaList<Setter> setters = new AvaloniaList<Setter>();

            // Scale 0 on X flattens the element to a vertical line.
            if (collapseHorizontal) setters.Add(new Setter(ScaleTransform.ScaleXProperty, 0d));
            // With both flags false the list stays empty and the animation changes nothing.
            if (collapseVertical) setters.Add(new Setter(ScaleTransform.ScaleYProperty, 0d));

            // No start frame, so each chosen axis shrinks from its current scale.
            return ManyOnceTo(setters, duration, easing);
        }

        /// <summary>
        /// Reverse of ScaledCollapse: scales the chosen axes back to 1, their natural size.
        /// </summary>
        static public Animation ScaledExpand(
            bool expandHorizontal,
            bool expandVertical,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Same selection approach as the collapse: one setter per chosen axis.
            AvaloniaList<Setter> setters = new AvaloniaList<Setter>();

            // Scale 1 is the untransformed width.
            if (expandHorizontal) setters.Add(new Setter(ScaleTransform.ScaleXProperty, 1d));
            // Scale 1 is the untransformed height.
            if (expandVertical) setters.Add(new Setter(ScaleTransform.ScaleYProperty, 1d));

            // Each chosen axis grows from its current scale, for example from 0 after a collapse.
            return ManyOnceTo(setters, duration, easing);
        }

        #endregion

        #region Other

        /// <summary>
        /// Heartbeat-style pulse on a ScaleTransform with a double beat up front and a slow settle.
        /// Frames are placed by Cue, a fraction of the duration, rather than by time.
        /// </summary>
        static public Animation Pulse(
            TimeSpan? duration = null, 
            Easing? easing = null)
        {
            // FillMode.Both applies scale 1 before the run and leaves it at 1 after.
            return new Animation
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
                        // Frame at cue 0: both axes at natural size, so the pulse always starts
                        // from 1 regardless of prior scale.
                        Setters =
                        {
                            new Setter
                            {
                                // X and Y are always set together in each frame so the element
                                // scales uniformly.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1d
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1d
                            }
                        },
                        Cue = new Cue(0.00)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // First peak at 15%: 1.2, reached at 75 ms with the 500 ms
                                // default.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1.2
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1.2
                            }
                        },
                        Cue = new Cue(0.15)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Short dip to 1.1 at 25% (125 ms by default) separates the two
                                // beats.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1.1
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1.1
                            }
                        },
                        Cue = new Cue(0.25)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Second peak back at 1.2 at 35% (175 ms by default).
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1.2
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1.2
                            }
                        },
                        Cue = new Cue(0.35)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // The remaining 65% of the time eases back to natural size.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1d
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1d
                            }
                        },
                        Cue = new Cue(1.00)
                    }
                }
            };
        }

        /// <summary>
        /// Single gentle swell and return, scaled by scaleTo, with its own defaults that do not
        /// follow the class-wide ones.
        /// </summary>
        static public Animation PulseOnce(
            double scaleTo = 1.08,
            TimeSpan? duration = null,
            Easing? easing = null)
        {
            // 400 ms and a fresh CubicEaseInOut are the defaults here, so changing the shared
            // default fields does not affect this pulse.
            return new Animation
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
                        // Starts explicitly at scale 1 on both axes.
                        Setters =
                        {
                            new Setter
                            {
                                // Uniform scaling: X and Y always carry the same value in every
                                // frame.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1d
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1d
                            }
                        },
                        Cue = new Cue(0.0)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Peak at the halfway point: with the default 1.08 and 400 ms, the
                                // element is 8% larger at 200 ms.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = scaleTo
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = scaleTo
                            }
                        },
                        Cue = new Cue(0.5)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Ends back at 1, and FillMode.Both holds that afterwards.
                                Property = ScaleTransform.ScaleXProperty,
                                Value = 1d
                            },
                            new Setter
                            {
                                Property = ScaleTransform.ScaleYProperty,
                                Value = 1d
                            }
                        },
                        Cue = new Cue(1.0)
                    }
}
            };
        }

        /// <summary>
        /// Shakes an element by repeating a short scale-and-rotate cycle for roughly the requested
        /// time.
        /// </summary>
        static public Animation Vibrate(
                        TimeSpan? duration = null,
            Easing? easing = null)
        {
            // Fills in the default here because the value is needed for arithmetic below, not just
            // passed through.
            duration ??= _defaultDuration;

            // Splits the requested length into 75 ms cycles. The ulong cast below truncates, so
            // 500 ms gives 6.67 and then 6 cycles, about 450 ms in all, and anything under 75 ms
            // gives a count of 0.
            double iterations = duration.Value.TotalMilliseconds / 75;

            // Duration is one cycle; IterationCount supplies the repetition.
            return new Animation
            {
                Duration = TimeSpan.FromMilliseconds(75),
                FillMode = FillMode.Both,
                Easing = new CubicEaseInOut(),
                IterationCount = new IterationCount((ulong)iterations),
                PlaybackDirection = PlaybackDirection.Normal,
                Children =
                {
                    new KeyFrame
                    {
                        // Playback is Normal, not Alternate, so every cycle restarts at this
                        // frame. The motion therefore snaps back here rather than sweeping back.
                        Setters =
                        {
                            new Setter
                            {
                                // Each cycle starts slightly shrunk (0.95) and tilted 4 degrees
                                // one way.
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
                                Value = 4d
                            }
                        },

                        Cue = new Cue(0.0)
                    },
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Each cycle ends slightly enlarged (1.05) and tilted 3 degrees
                                // the other way, giving a 7-degree swing per cycle.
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
                                Value = -3d
                            }
                        },

                        Cue = new Cue(1)
                    }
                }
            };
        }

        #endregion
    }
}
