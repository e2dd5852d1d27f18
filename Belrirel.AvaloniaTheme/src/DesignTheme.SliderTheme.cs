/*
 * Builds Avalonia's ControlTheme for Slider in code: base setters, then one template, then nested
 * styles that resize the template parts and recolour them by state. Build_209 creates the theme,
 * and each setter or style it fills is pushed onto the shared context's parent stack while it is
 * filled and popped after, so brush resources resolve against the object being built. The
 * template's control tree is handed to Build_210, which is called later through a function
 * pointer. Styles are appended in a fixed order (size classes, pointer-over, pressed, focus,
 * disabled), and that order settles which brush wins when several states match.
 */
using Avalonia.Styling;
namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class d {
            /// <summary>
            /// Returns the finished ControlTheme as object; the method is unsafe only because it
            /// takes the address of Build_210 as a raw function pointer further down.
            /// </summary>
            public static unsafe object Build_209(global::System.IServiceProvider sp)
            {
                // The context from CreateContext carries the parent stack that every
                // PushParent/PopParent pair below depends on; each push in this method is matched
                // by exactly one pop before the method returns.
                var context = CreateContext(sp);
                {
                    var o = new Avalonia.Styling.ControlTheme();
                    // The theme itself is the bottom of the parent stack for the whole build; it
                    // is popped only just before the return, after every nested style has been
                    // attached.
                    context.PushParent(o);
                    // Targeting Slider means these setters reach a Slider only when this theme is
                    // its theme, not every control in scope.
                    o.TargetType = typeof(Avalonia.Controls.Slider);
                    {
                        // Alias used for the plain setters; later nested styles are added through
                        // o directly, which is the same object.
                        Avalonia.Styling.ControlTheme parentStyle = o;
                        {
                            var s = new Avalonia.Styling.Setter();
                            // Pushed before ProvideValue so the dynamic resource is created with
                            // this setter as its nearest parent; popping before Add keeps the
                            // stack balanced for the next block.
                            context.PushParent(s);
                            s.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                            // A dynamic resource, not a fixed brush, so the background follows
                            // whatever "BrushGreyscale600" resolves to at runtime, including later
                            // resource changes.
                            s.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale600")
                                .ProvideValue(context);
                            context.PopParent();
                            parentStyle.Add(s);
                        }
                        {
                            // Same push, resolve, pop, add sequence as the background setter, this
                            // time giving the foreground the "BrushPurple500" resource.
                            var s = new Avalonia.Styling.Setter();
                            context.PushParent(s);
                            s.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                            s.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500")
                                .ProvideValue(context);
                            context.PopParent();
                            parentStyle.Add(s);
                        }
                        // Default pointer is a hand; the disabled style at the end replaces it
                        // with an arrow.
                        parentStyle.Add(new Avalonia.Styling.Setter(global::Avalonia.Input.InputElement.CursorProperty, new Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Hand)));
                        // Setting the focus adorner to null removes the default keyboard-focus
                        // decoration; focus is shown instead by the ":focus-visible" thumb style
                        // further down.
                        parentStyle.Add(new Avalonia.Styling.Setter(global::Avalonia.Controls.Control.FocusAdornerProperty, null));
                        // Centres the slider vertically inside whatever space its parent gives it.
                        parentStyle.Add(new Avalonia.Styling.Setter(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center));
                        {
                            // The template setter needs two stack levels: the setter, then the
                            // ControlTemplate inside it, popped in reverse order at the end of the
                            // block.
                            var s = new Avalonia.Styling.Setter();
                            context.PushParent(s);
                            s.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                            var template = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                            context.PushParent(template);
                            // Rather than building the template's controls here, the address of
                            // Build_210 is cast to nint and wrapped by the Avalonia helper, so
                            // Build_210 produces the control tree when the template is applied;
                            // the current context is passed along with it.
                            template.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>(
                                (nint)(delegate*<global::System.IServiceProvider, object>)&Build_210, context);
                            // Pops the template first, then the setter, undoing the two pushes in
                            // reverse so the theme is on top again.
                            context.PopParent();
                            s.Value = template;
                            context.PopParent();
                            parentStyle.Add(s);
                        }
                        {
                            // Style for sliders carrying class "s"; it holds only fixed numeric
                            // setters and no resource lookups, so it needs no push or pop on the
                            // context.
                            var s = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class("s") };
                            {
                                {
                                    // Reaches into the applied template for the Grid named
                                    // "SliderContainer" and gives it a minimum height of 24.
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.Grid)).Name("SliderContainer") };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.MinHeightProperty, 24d));
                                    }
                                    s.Add(s2);
                                }
                                {
                                    // For class "s" the template's Thumb named "thumb" is fixed at
                                    // 12 by 12.
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb") };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.WidthProperty, 12d));
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HeightProperty, 12d));
                                    }
                                    s.Add(s2);
                                }
                                {
                                    // No name in this selector, so every RepeatButton in the
                                    // template gets height 4, both decrease and increase parts
                                    // alike.
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.RepeatButton)) };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HeightProperty, 4d));
                                    }
                                    s.Add(s2);
                                }
                            }
                            // Nested styles are added to the theme o, so they apply only where
                            // this theme is in force.
                            o.Add(s);
                        }
                        {
                            // Same three template parts as class "s", with larger values:
                            // container minimum 32, thumb 20 by 20, track buttons 6. If a slider
                            // had both classes, this style, added later, would supply all three
                            // values.
                            var s = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class("l") };
                            {
                                {
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.Grid)).Name("SliderContainer") };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.MinHeightProperty, 32d));
                                    }
                                    s.Add(s2);
                                }
                                {
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb") };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.WidthProperty, 20d));
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HeightProperty, 20d));
                                    }
                                    s.Add(s2);
                                }
                                {
                                    var s2 = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.RepeatButton)) };
                                    {
                                        s2.Add(new Avalonia.Styling.Setter(Avalonia.Layout.Layoutable.HeightProperty, 6d));
                                    }
                                    s.Add(s2);
                                }
                            }
                            o.Add(s);
                        }
                        {
                            // Pointer-over style: only the decrease-side RepeatButton changes, so
                            // only the part before the thumb lightens to "BrushPurple400" while
                            // the increase side keeps its own brush.
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            // Selector reads as the slider itself in ":pointerover" state, then
                            // inside its template the RepeatButton named "PART_DecreaseButton".
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":pointerover").Template().OfType(typeof(Avalonia.Controls.RepeatButton)).Name("PART_DecreaseButton");
                            {
                                {
                                    var s2 = new Avalonia.Styling.Setter();
                                    context.PushParent(s2);
                                    s2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    s2.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple400")
                                        .ProvideValue(context);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            context.PopParent();
                            o.Add(s);
                        }
                        {
                            // Uses the same "BrushPurple400" as the decrease button, so hovering
                            // anywhere on the slider lightens the filled track and the thumb
                            // together.
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":pointerover").Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb");
                            {
                                {
                                    var s2 = new Avalonia.Styling.Setter();
                                    context.PushParent(s2);
                                    s2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    s2.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple400")
                                        .ProvideValue(context);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            context.PopParent();
                            o.Add(s);
                        }
                        {
                            // Added after the pointer-over styles, so while the slider is both
                            // hovered and pressed this darker "BrushPurple600" wins over
                            // "BrushPurple400".
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":pressed").Template().OfType(typeof(Avalonia.Controls.RepeatButton)).Name("PART_DecreaseButton");
                            {
                                {
                                    var s2 = new Avalonia.Styling.Setter();
                                    context.PushParent(s2);
                                    s2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    s2.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple600")
                                        .ProvideValue(context);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            context.PopParent();
                            o.Add(s);
                        }
                        {
                            // Pressed colour for the thumb, ordered after its pointer-over style
                            // for the same precedence reason as the decrease button.
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":pressed").Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb");
                            {
                                {
                                    var s2 = new Avalonia.Styling.Setter();
                                    context.PushParent(s2);
                                    s2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    s2.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple600")
                                        .ProvideValue(context);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            context.PopParent();
                            o.Add(s);
                        }
                        {
                            // Keyboard focus shown only on the thumb, only in ":focus-visible"
                            // state, replacing the adorner cleared at the top.
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":focus-visible").Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb");
                            {
                                {
                                    var s2 = new Avalonia.Styling.Setter();
                                    context.PushParent(s2);
                                    // Targets the RingBrush property declared on SliderHalo and
                                    // gives it the "BrushGreyscale400" resource; the style puts no
                                    // other setter on the thumb for focus.
                                    s2.Property = global::Belrirel.AvaloniaTheme.SliderHalo.RingBrushProperty;
                                    s2.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale400")
                                        .ProvideValue(context);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            context.PopParent();
                            o.Add(s);
                        }
                        {
                            // The disabled style is added last, so its greyscale brushes override
                            // the pointer-over and pressed brushes whenever those selectors also
                            // match.
                            var s = new Avalonia.Styling.Style();
                            context.PushParent(s);
                            s.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Class(":disabled");
                            {
                                // Plain setter on the slider itself: arrow cursor, undoing the
                                // hand set at the top.
                                s.Add(new Avalonia.Styling.Setter(Avalonia.Input.InputElement.CursorProperty, new Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Arrow)));
                                {
                                    // Each nested disabled style pushes itself, then its setter,
                                    // and pops both in reverse before being added to the outer
                                    // style.
                                    var s2 = new Avalonia.Styling.Style();
                                    context.PushParent(s2);
                                    s2.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.RepeatButton)).Name("PART_DecreaseButton");
                                    var setter = new Avalonia.Styling.Setter();
                                    context.PushParent(setter);
                                    setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    setter.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context);
                                    context.PopParent();
                                    s2.Add(setter);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                                {
                                    // The increase side gets "BrushGreyscale800" while the
                                    // decrease side and thumb share "BrushGreyscale700", keeping
                                    // the two parts of the track distinct when disabled.
                                    var s2 = new Avalonia.Styling.Style();
                                    context.PushParent(s2);
                                    s2.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.RepeatButton)).Name("PART_IncreaseButton");
                                    var setter = new Avalonia.Styling.Setter();
                                    context.PushParent(setter);
                                    setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    setter.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale800").ProvideValue(context);
                                    context.PopParent();
                                    s2.Add(setter);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                                {
                                    // Thumb takes the same greyscale as the decrease button, so
                                    // when disabled it blends with the part before it.
                                    var s2 = new Avalonia.Styling.Style();
                                    context.PushParent(s2);
                                    s2.Selector = global::Avalonia.Styling.Selectors.Nesting(null).Template().OfType(typeof(Avalonia.Controls.Primitives.Thumb)).Name("thumb");
                                    var setter = new Avalonia.Styling.Setter();
                                    context.PushParent(setter);
                                    setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                                    setter.Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context);
                                    context.PopParent();
                                    s2.Add(setter);
                                    context.PopParent();
                                    s.Add(s2);
                                }
                            }
                            // Pops the disabled style itself; only the theme pushed at the start
                            // remains on the stack.
                            context.PopParent();
                            o.Add(s);
                        }
                        // Final pop balances the push made right after the theme was created.
                        context.PopParent();
                        // The caller receives the fully populated theme; every setter and nested
                        // style has been attached by now, and the template's content is built
                        // later by Build_210.
                        return o;
                    }
                }
            }
        }
    }
}
