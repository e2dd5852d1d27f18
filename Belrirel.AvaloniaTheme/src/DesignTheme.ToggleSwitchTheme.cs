/*
 * Builds and returns the control theme for ToggleSwitch. It first sets base property values, a
 * knob slide animation and a deferred control template. It then adds nested styles that restyle
 * named template parts by size class, checked state, pointer, focus, pressed and disabled state.
 * Every object is pushed onto the shared context's parent stack while its values are resolved and
 * popped afterwards, so that resource lookups see the chain of owners that encloses them. Each
 * push in the method is paired with a pop, and the theme itself is popped last, just before it is
 * returned.
 */
namespace Belrirel.AvaloniaTheme
{
    using global::Avalonia;
    using global::Avalonia.Animation;
    using global::Avalonia.Animation.Easings;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Presenters;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Input;
    using global::Avalonia.Layout;
    using global::Avalonia.Markup.Xaml.MarkupExtensions;
    using global::Avalonia.Markup.Xaml.Templates;
    using global::Avalonia.Markup.Xaml.XamlIl.Runtime;
    using global::Avalonia.Media.Immutable;
    using global::Avalonia.Styling;
    using global::System;

    /// <summary>
    /// DesignTheme
    /// </summary>
    public partial class DesignTheme : global::Avalonia.Styling.Styles
    {
        private partial class XamlBuilders
        {
            /// <summary>
            /// Takes the service provider, wraps it in a context, and returns the finished
            /// ControlTheme as an object; the local functions below all capture that one context,
            /// so they must run while the theme is still on its parent stack.
            /// </summary>
            public static unsafe object Build_203(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);

                // The nesting selector with no parent, which inside a control theme stands for the
                // themed ToggleSwitch itself.
                Selector Self() => Selectors.Nesting(null);
                // Adds a class to the nesting selector; pseudo-classes are passed with their
                // leading colon, so ":checked" matches the checked pseudo-class.
                Selector Pseudo(string pseudoClass) => Selectors.Class(Selectors.Nesting(null), pseudoClass);
                // Composes owner, then a step into the owner's template, then a type match, then a
                // name match, so Part(Self(), typeof(Border), "TrackBorder") reaches the Border
                // named TrackBorder inside the switch's template.
                Selector Part(Selector owner, Type type, string name) => Selectors.Name(Selectors.OfType(Selectors.Template(owner), type), name);

                // Creates a setter whose value is a dynamic resource reference, so the brush
                // follows later changes to the resource it names.
                Setter DynamicSetter(AvaloniaProperty property, string key)
                {
                    var setter = new Setter { Property = property };
                    // The setter is pushed before ProvideValue and popped after it, so the
                    // extension resolves with the setter and its enclosing styles as parents;
                    // popping later would leave the setter on the stack for the next lookup.
                    context.PushParent(setter);
                    setter.Value = new DynamicResourceExtension(key).ProvideValue(context);
                    context.PopParent();
                    return setter;
                }

                // Same as DynamicSetter, but StaticResourceExtension resolves the resource once,
                // when ProvideValue runs, so the theme keeps that value afterwards.
                Setter StaticSetter(AvaloniaProperty property, string key)
                {
                    var setter = new Setter { Property = property };
                    context.PushParent(setter);
                    setter.Value = new StaticResourceExtension(key).ProvideValue(context);
                    context.PopParent();
                    return setter;
                }

                // Creates a style with the given selector and keeps it on the parent stack while
                // fill adds setters or nested styles, so lookups inside fill see it as their
                // owner; the style is attached to its parent only after fill returns.
                void AddStyle(StyleBase parent, Selector selector, Action<Style> fill)
                {
                    var style = new Style { Selector = selector };
                    context.PushParent(style);
                    fill(style);
                    context.PopParent();
                    parent.Add(style);
                }

                // The theme stays on the parent stack until the final PopParent, so every setter
                // and style built below resolves its resources with the theme in its parent chain.
                var theme = new ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(ToggleSwitch);

                theme.Add(DynamicSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"));
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
                theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
                theme.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // Clearing the focus adorner lets the FocusRing border styles further down show
                // keyboard focus instead.
                theme.Add(new Setter(Control.FocusAdornerProperty, null));
                // On and off content default to null; their presenters are also hidden below and
                // shown again only in the matching checked or unchecked style.
                theme.Add(new Setter(ToggleSwitch.OnContentProperty, null));
                theme.Add(new Setter(ToggleSwitch.OffContentProperty, null));

                // Animates Canvas.Left of the knob with cubic ease-out; 2,000,000 ticks at 10,000
                // ticks per millisecond gives a 200 ms slide.
                var knobTransition = new DoubleTransition
                {
                    Easing = Easing.Parse("CubicEaseOut"),
                    Property = Canvas.LeftProperty,
                    Duration = TimeSpan.FromTicks(2000000L)
                };
                var knobTransitions = new Transitions();
                knobTransitions.Add(knobTransition);
                theme.Add(new Setter(ToggleSwitch.KnobTransitionsProperty, knobTransitions));

                // The template setter and the template are both pushed so the deferred factory
                // gets a context whose parents include them.
                var templateSetter = new Setter { Property = TemplatedControl.TemplateProperty };
                context.PushParent(templateSetter);
                var template = new ControlTemplate();
                context.PushParent(template);
                // The template content is not built here: a function pointer to d.Build_204 is
                // wrapped with the current context in a deferred factory, and that factory is
                // stored as the content.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&d.Build_204, context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                // Both content presenters start hidden; the :unchecked and :checked styles below
                // make one of them visible again.
                AddStyle(theme, Part(Self(), typeof(ContentPresenter), "PART_OnContentPresenter"), style =>
                {
                    style.Add(new Setter(Visual.IsVisibleProperty, false));
                });
                AddStyle(theme, Part(Self(), typeof(ContentPresenter), "PART_OffContentPresenter"), style =>
                {
                    style.Add(new Setter(Visual.IsVisibleProperty, false));
                });

                // Styles for the "s" class shrink the switch: a 36 by 24 container around a 28 by
                // 16 track with a 12 by 12 knob. The small corner radius and padding come from
                // static resources.
                AddStyle(theme, Selectors.Class(Self(), "s"), small =>
                {
                    AddStyle(small, Part(Self(), typeof(Panel), "SwitchContainer"), style =>
                    {
                        style.Add(new Setter(Layoutable.WidthProperty, 36d));
                        style.Add(new Setter(Layoutable.HeightProperty, 24d));
                    });
                    AddStyle(small, Part(Self(), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(StaticSetter(Border.CornerRadiusProperty, "ToggleSwitchSmallRingRadius"));
                    });
                    AddStyle(small, Part(Self(), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(new Setter(Layoutable.WidthProperty, 28d));
                        style.Add(new Setter(Layoutable.HeightProperty, 16d));
                        style.Add(StaticSetter(Border.CornerRadiusProperty, "ToggleSwitchSmallRadius"));
                        style.Add(StaticSetter(Decorator.PaddingProperty, "ToggleSwitchSmallPadding"));
                    });
                    AddStyle(small, Part(Self(), typeof(Canvas), "PART_SwitchKnob"), style =>
                    {
                        style.Add(new Setter(Layoutable.WidthProperty, 12d));
                        style.Add(new Setter(Layoutable.HeightProperty, 12d));
                    });
                    AddStyle(small, Part(Self(), typeof(Panel), "PART_MovingKnobs"), style =>
                    {
                        style.Add(new Setter(Layoutable.WidthProperty, 12d));
                        style.Add(new Setter(Layoutable.HeightProperty, 12d));
                    });
                    AddStyle(small, Part(Self(), typeof(Border), "SwitchKnobIndicator"), style =>
                    {
                        style.Add(new Setter(Layoutable.WidthProperty, 12d));
                        style.Add(new Setter(Layoutable.HeightProperty, 12d));
                        style.Add(StaticSetter(Border.CornerRadiusProperty, "ToggleSwitchSmallRadius"));
                    });
                });

                // Unchecked state shows the off content and uses greyscale brushes; the hovered
                // track keeps its resting brush, and only the focus ring changes on hover.
                AddStyle(theme, Pseudo(":unchecked"), uncheckedStyle =>
                {
                    AddStyle(uncheckedStyle, Part(Self(), typeof(ContentPresenter), "PART_OffContentPresenter"), style =>
                    {
                        style.Add(new Setter(Visual.IsVisibleProperty, true));
                    });
                    AddStyle(uncheckedStyle, Part(Self(), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale500"));
                    });
                    // Pseudo(":pointerover") puts the state on the switch itself, so this matches
                    // the track while the pointer is anywhere over the control, not only over the
                    // track.
                    AddStyle(uncheckedStyle, Part(Pseudo(":pointerover"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale500"));
                    });
                    AddStyle(uncheckedStyle, Part(Pseudo(":pointerover"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushGreyscale800"));
                    });
                    AddStyle(uncheckedStyle, Part(Pseudo(":focus-visible"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushGreyscale600"));
                    });
                    // Pressing lightens the track to the 400 brush, a step lighter than the 500
                    // resting brush.
                    AddStyle(uncheckedStyle, Part(Pseudo(":pressed"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale400"));
                    });
                });

                // Checked state mirrors the unchecked block part for part, with purple brushes and
                // the on presenter made visible.
                AddStyle(theme, Pseudo(":checked"), checkedStyle =>
                {
                    AddStyle(checkedStyle, Part(Self(), typeof(ContentPresenter), "PART_OnContentPresenter"), style =>
                    {
                        style.Add(new Setter(Visual.IsVisibleProperty, true));
                    });
                    AddStyle(checkedStyle, Part(Self(), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushPurple500"));
                    });
                    AddStyle(checkedStyle, Part(Pseudo(":pointerover"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushPurple500"));
                    });
                    AddStyle(checkedStyle, Part(Pseudo(":pointerover"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushPurple900"));
                    });
                    AddStyle(checkedStyle, Part(Pseudo(":focus-visible"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushPurple700"));
                    });
                    AddStyle(checkedStyle, Part(Pseudo(":pressed"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushPurple400"));
                    });
                });

                // Matches a switch that has both the "neutral" class and the checked pseudo-class.
                // It covers the same parts and states as the plain checked block with greyscale
                // brushes, and it is added after that block in the theme.
                AddStyle(theme, Selectors.Class(Selectors.Class(Self(), "neutral"), ":checked"), neutralChecked =>
                {
                    AddStyle(neutralChecked, Part(Self(), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale200"));
                    });
                    AddStyle(neutralChecked, Part(Pseudo(":pointerover"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale200"));
                    });
                    AddStyle(neutralChecked, Part(Pseudo(":pointerover"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushGreyscale800"));
                    });
                    AddStyle(neutralChecked, Part(Pseudo(":focus-visible"), typeof(Border), "FocusRing"), style =>
                    {
                        style.Add(DynamicSetter(Border.BorderBrushProperty, "BrushGreyscale600"));
                    });
                    AddStyle(neutralChecked, Part(Pseudo(":pressed"), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale100"));
                    });
                });

                // Disabled state restores the arrow cursor over the theme's hand cursor and dims
                // the foreground, the track and the knob.
                AddStyle(theme, Pseudo(":disabled"), disabled =>
                {
                    disabled.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)));
                    disabled.Add(DynamicSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale600"));
                    AddStyle(disabled, Part(Self(), typeof(Border), "TrackBorder"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale700"));
                    });
                    AddStyle(disabled, Part(Self(), typeof(Border), "FocusRing"), style =>
                    {
                        // The focus ring gets the same fixed brush value that the theme uses for
                        // the control background.
                        style.Add(new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(16777215u)));
                    });
                    AddStyle(disabled, Part(Self(), typeof(Border), "SwitchKnobIndicator"), style =>
                    {
                        style.Add(DynamicSetter(Border.BackgroundProperty, "BrushGreyscale500"));
                    });
                });

                // Pops the theme pushed at the start, leaving the context's parent stack as it was
                // before this method pushed anything.
                context.PopParent();
                return theme;
            }
        }
    }
}
