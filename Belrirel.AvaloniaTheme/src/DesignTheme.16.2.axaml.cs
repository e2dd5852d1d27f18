/*
 * Builds one Avalonia ControlTheme for Button together with the visual tree its template creates.
 * Build_137 makes the theme, adds fixed setters, a foreground looked up by resource key, and
 * nested styles for pointer-over, pressed, keyboard focus, disabled and several class-based
 * backgrounds. Its Template setter hands Build_138 to a deferred factory, so a button's visual
 * tree is built only when that button applies the template. Build_138 returns a Panel holding a
 * ContentPresenter and a Border overlay, each registered by name, and the theme's nested selectors
 * reach into that tree through those names. Both methods build their objects inside the XamlIl
 * context, whose parent stack must be pushed and popped in matched pairs around every object still
 * being filled in.
 */
namespace Belrirel.AvaloniaTheme
{
    using System;
    using System.Linq;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Metadata;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Markup.Xaml;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Media;
    using Avalonia.Styling;
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns the finished ControlTheme as an object. Every local typed ControlTheme here
            /// (theme, foregroundTheme, pointerOverTheme, foldTheme, betRaise2Theme and the rest)
            /// refers to the same instance as buttonTheme. So every Add lands on that one theme,
            /// and the order of the Add calls is the order of its setters and child styles.
            /// </summary>
            public static unsafe object Build_137(global::System.IServiceProvider serviceProvider)
            {
                // The context supplies the parent stack, the service provider and the name scope
                // that the DynamicResource extensions and the template factory below read from.
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context = CreateContext(serviceProvider);
                global::Avalonia.Styling.ControlTheme buttonTheme = new Avalonia.Styling.ControlTheme();
                Avalonia.Styling.ControlTheme currentTheme = buttonTheme;
                // Pushed first and popped by the last PopParent before the return; every later
                // push nests inside it, so markup extensions resolving values below see this theme
                // as an ancestor.
                context.PushParent(currentTheme);
                // A ControlTheme applies only to controls of its TargetType; with Button here,
                // each nested selector that starts from Nesting(null) refers to the themed button.
                currentTheme.TargetType = typeof(global::Avalonia.Controls.Button);
                // theme is the alias used for most Adds below. The fixed setters give a bold font,
                // zero border thickness, corner radius 12, padding 20 left and right and 8 top and
                // bottom, left and centre alignment and MinHeight 0, so the button's height
                // follows its content plus padding.
                Avalonia.Styling.ControlTheme theme = currentTheme;
                ((global::Avalonia.Styling.StyleBase)currentTheme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty, Value = GlobalFonts.Montserrat }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.Bold }));
                Avalonia.Styling.ControlTheme foregroundTheme = theme;
                Avalonia.Styling.Setter foregroundSetter = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter pushedSetter = foregroundSetter;
                // The setter stays on the parent stack while its value is provided, so the
                // resource extension can find the object it is being assigned into.
                context.PushParent(pushedSetter);
                pushedSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                Avalonia.Styling.Setter activeSetter = pushedSetter;
                // Foreground is not a fixed brush: the key is resolved at run time against the
                // resources in scope, and a change of that resource updates every button using
                // this theme.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension foregroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale900");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> foregroundProvider = context;
                // ProvideTargetProperty is filled only for the duration of ProvideValue and set
                // back to null right after, so a later extension never sees the previous target.
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding foregroundBinding = foregroundResource.ProvideValue(foregroundProvider);
                context.ProvideTargetProperty = null;
                // The setter's value is the binding returned by the extension, not a brush, which
                // is what lets the resolved brush follow resource changes.
                activeSetter.Value = foregroundBinding;
                // Matches the push above; the setter is added to the theme only after it has been
                // popped and is complete.
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)foregroundTheme).Add((global::Avalonia.Styling.SetterBase)foregroundSetter);
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new global::Avalonia.Thickness(0d, 0d, 0d, 0d) }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, Value = (IImmutableBrush)new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)16777215) }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new global::Avalonia.CornerRadius(12d, 12d, 12d, 12d) }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Thickness(20d, 8d, 20d, 8d) }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Left }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Center }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Center }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Center }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Control.FocusAdornerProperty, Value = null }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MinHeightProperty, Value = 0d }));
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter
                {
                    // The template content is not built here. A pointer to Build_138 and the
                    // current context go to a deferred factory, which runs Build_138 each time a
                    // button instantiates the template, so every button gets its own tree.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                    Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate() { Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_138), context), }
                }));
                Avalonia.Styling.ControlTheme pointerOverTheme = theme;
                // Selector path: from the themed button (Nesting), when it has the :pointerover
                // pseudo-class, into its template, to a Border named PART_StateOverlay. Only the
                // overlay's Background changes; the overlay lies above the content, so the fixed
                // brush it draws is layered over the content and the button's own background.
                global::Avalonia.Styling.Style pointerOverStyle = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Name((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(global::Avalonia.Controls.Border)), "PART_StateOverlay") };
                ((global::Avalonia.Styling.StyleBase)pointerOverStyle).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = (IImmutableBrush)new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(553648127u) }));
                ((global::Avalonia.Styling.StyleBase)pointerOverTheme).Add((global::Avalonia.Styling.IStyle)pointerOverStyle);
                Avalonia.Styling.ControlTheme pressedTheme = theme;
                // Same path as the pointer-over style, but for :pressed and with a different fixed
                // brush. A pressed button usually also has :pointerover, so both styles match;
                // this one is added later.
                global::Avalonia.Styling.Style pressedStyle = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Name((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), ":pressed")), typeof(global::Avalonia.Controls.Border)), "PART_StateOverlay") };
                ((global::Avalonia.Styling.StyleBase)pressedStyle).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = (IImmutableBrush)new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(536870912u) }));
                ((global::Avalonia.Styling.StyleBase)pressedTheme).Add((global::Avalonia.Styling.IStyle)pressedStyle);
                Avalonia.Styling.ControlTheme focusTheme = theme;
                // Keyboard focus (:focus-visible) is shown by the content presenter's own border,
                // using a fixed brush and a thickness of 4 on every side. The base setter
                // FocusAdorner = null removes the default focus adorner, so this border is the
                // focus cue this theme provides.
                Avalonia.Styling.Style focusStyle = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Name((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), ":focus-visible")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter") };
                // focusTarget and focusStyle are the same object; the setters go in through one
                // name and the style is added to the theme through the other.
                global::Avalonia.Styling.Style focusTarget = focusStyle;
                ((global::Avalonia.Styling.StyleBase)focusTarget).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty, Value = (IImmutableBrush)new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(1073741824u) }));
                ((global::Avalonia.Styling.StyleBase)focusTarget).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty, Value = new global::Avalonia.Thickness(4d, 4d, 4d, 4d) }));
                ((global::Avalonia.Styling.StyleBase)focusTheme).Add((global::Avalonia.Styling.IStyle)focusStyle);
                Avalonia.Styling.ControlTheme disabledTheme = theme;
                Avalonia.Styling.Style disabledStyle = new Avalonia.Styling.Style();
                global::Avalonia.Styling.Style activeStyle = disabledStyle;
                // Two styles are nested here, each pushed while its selector and children are set.
                // The outer matches the button in its :disabled state; the inner, a child of the
                // outer, narrows to the presenter inside the template.
                context.PushParent(activeStyle);
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), ":disabled");
                Avalonia.Styling.Style disabledParent = activeStyle;
                global::Avalonia.Styling.Style disabledPresenterStyle = new Avalonia.Styling.Style();
                activeStyle = disabledPresenterStyle;
                context.PushParent(activeStyle);
                // Nesting(null) inside the inner selector stands for the outer :disabled match, so
                // the full path is the disabled button, then /template/, then
                // ContentPresenter#PART_ContentPresenter.
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Name((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
                // presenterForegroundParent and presenterBackgroundParent both hold the inner
                // presenter style; each of the two setters below is added to it through one of
                // them.
                global::Avalonia.Styling.Style presenterForegroundParent = activeStyle;
                Avalonia.Styling.Style presenterBackgroundParent = activeStyle;
                global::Avalonia.Styling.Setter disabledBackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = disabledBackgroundSetter;
                context.PushParent(activeSetter);
                // Background is set on the presenter itself rather than on the button, so while
                // the button is disabled the presenter shows this resource instead of what its
                // template binding forwards from the button's Background, including any class
                // background.
                activeSetter.Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
                Avalonia.Styling.Setter disabledBackgroundTarget = activeSetter;
                // Resolved at run time like the foreground, so the disabled look follows changes
                // to that resource.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension disabledBackgroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> disabledBackgroundProvider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding disabledBackgroundBinding = disabledBackgroundResource.ProvideValue(disabledBackgroundProvider);
                context.ProvideTargetProperty = null;
                disabledBackgroundTarget.Value = disabledBackgroundBinding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)presenterBackgroundParent).Add((global::Avalonia.Styling.SetterBase)disabledBackgroundSetter);
                global::Avalonia.Styling.Setter disabledForegroundSetter = new Avalonia.Styling.Setter();
                activeSetter = disabledForegroundSetter;
                context.PushParent(activeSetter);
                // TextElement.Foreground is an inherited property, so setting it on the presenter
                // greys the presented content that does not set its own foreground, whatever the
                // button's Foreground is.
                activeSetter.Property = global::Avalonia.Controls.Documents.TextElement.ForegroundProperty;
                Avalonia.Styling.Setter disabledForegroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension disabledForegroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale600");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> disabledForegroundProvider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding disabledForegroundBinding = disabledForegroundResource.ProvideValue(disabledForegroundProvider);
                context.ProvideTargetProperty = null;
                disabledForegroundTarget.Value = disabledForegroundBinding;
                // Pops the foreground setter; the inner presenter style is still on the stack
                // until the next PopParent.
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)presenterForegroundParent).Add((global::Avalonia.Styling.SetterBase)disabledForegroundSetter);
                // Pops the inner presenter style; it is added to the outer :disabled style only
                // now, after both of its setters are in place.
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)disabledParent).Add((global::Avalonia.Styling.IStyle)disabledPresenterStyle);
                // Pops the outer :disabled style, leaving only the theme on the parent stack
                // before the class styles start.
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)disabledTheme).Add((global::Avalonia.Styling.IStyle)disabledStyle);
                Avalonia.Styling.ControlTheme pillTheme = theme;
                // The pill class only changes CornerRadius, to a value far larger than any
                // ordinary button height; the drawn corners are then limited by the button's own
                // size, giving fully rounded ends. Build_138 binds CornerRadius to both the
                // presenter and the overlay, so both get the same shape.
                Avalonia.Styling.Style pillStyle = new Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "pill") };
                ((global::Avalonia.Styling.StyleBase)pillStyle).Add((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new global::Avalonia.CornerRadius(10000d, 10000d, 10000d, 10000d) }));
                ((global::Avalonia.Styling.StyleBase)pillTheme).Add((global::Avalonia.Styling.IStyle)pillStyle);
                Avalonia.Styling.ControlTheme foldTheme = pillTheme;
                // fold, checkcall, betraise1, betraise2 and betraise3 each follow one pattern: a
                // style matching the button with that class, holding a single Background setter
                // whose value comes from a dynamic resource key. A button carrying none of these
                // classes gets no Background from this theme. They are added in that order, so if
                // a button carries two of them, the one added later takes effect.
                Avalonia.Styling.Style foldStyle = new Avalonia.Styling.Style();
                activeStyle = foldStyle;
                // Pushed while its selector is set and its setter is built, then popped before the
                // style is added to the theme, the same bracket used for the disabled styles.
                context.PushParent(activeStyle);
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "fold");
                Avalonia.Styling.Style foldParent = activeStyle;
                global::Avalonia.Styling.Setter foldBackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = foldBackgroundSetter;
                context.PushParent(activeSetter);
                // Background goes on the button; Build_138 forwards it to the presenter through a
                // template binding, which is how this colour reaches the screen.
                activeSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter foldBackgroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension foldResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushTeltetecFold");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> foldProvider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                // The returned binding looks the key up at run time. If the resource changes,
                // every button with this class follows it without restyling.
                global::Avalonia.Data.IBinding foldBinding = foldResource.ProvideValue(foldProvider);
                context.ProvideTargetProperty = null;
                foldBackgroundTarget.Value = foldBinding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)foldParent).Add((global::Avalonia.Styling.SetterBase)foldBackgroundSetter);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)foldTheme).Add((global::Avalonia.Styling.IStyle)foldStyle);
                Avalonia.Styling.ControlTheme checkCallTheme = foldTheme;
                Avalonia.Styling.Style checkCallStyle = new Avalonia.Styling.Style();
                activeStyle = checkCallStyle;
                context.PushParent(activeStyle);
                // Same shape as the fold style, differing only in the class name and the resource
                // key.
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "checkcall");
                Avalonia.Styling.Style checkCallParent = activeStyle;
                global::Avalonia.Styling.Setter checkCallBackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = checkCallBackgroundSetter;
                context.PushParent(activeSetter);
                activeSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter checkCallBackgroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension checkCallResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushTeltetecCheck");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> checkCallProvider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding checkCallBinding = checkCallResource.ProvideValue(checkCallProvider);
                context.ProvideTargetProperty = null;
                checkCallBackgroundTarget.Value = checkCallBinding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)checkCallParent).Add((global::Avalonia.Styling.SetterBase)checkCallBackgroundSetter);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)checkCallTheme).Add((global::Avalonia.Styling.IStyle)checkCallStyle);
                Avalonia.Styling.ControlTheme betRaise1Theme = checkCallTheme;
                Avalonia.Styling.Style betRaise1Style = new Avalonia.Styling.Style();
                activeStyle = betRaise1Style;
                context.PushParent(activeStyle);
                // Same shape again; only the class and the resource key differ.
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "betraise1");
                Avalonia.Styling.Style betRaise1Parent = activeStyle;
                global::Avalonia.Styling.Setter betRaise1BackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = betRaise1BackgroundSetter;
                context.PushParent(activeSetter);
                activeSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter betRaise1BackgroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension betRaise1Resource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushTeltetecBet1");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> betRaise1Provider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding betRaise1Binding = betRaise1Resource.ProvideValue(betRaise1Provider);
                context.ProvideTargetProperty = null;
                betRaise1BackgroundTarget.Value = betRaise1Binding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)betRaise1Parent).Add((global::Avalonia.Styling.SetterBase)betRaise1BackgroundSetter);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)betRaise1Theme).Add((global::Avalonia.Styling.IStyle)betRaise1Style);
                Avalonia.Styling.ControlTheme betRaise2Theme = betRaise1Theme;
                Avalonia.Styling.Style betRaise2Style = new Avalonia.Styling.Style();
                activeStyle = betRaise2Style;
                context.PushParent(activeStyle);
                // Same shape; class and resource key are the only differences.
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "betraise2");
                Avalonia.Styling.Style betRaise2Parent = activeStyle;
                global::Avalonia.Styling.Setter betRaise2BackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = betRaise2BackgroundSetter;
                context.PushParent(activeSetter);
                activeSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter betRaise2BackgroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension betRaise2Resource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushTeltetecBet2");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> betRaise2Provider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding betRaise2Binding = betRaise2Resource.ProvideValue(betRaise2Provider);
                context.ProvideTargetProperty = null;
                betRaise2BackgroundTarget.Value = betRaise2Binding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)betRaise2Parent).Add((global::Avalonia.Styling.SetterBase)betRaise2BackgroundSetter);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)betRaise2Theme).Add((global::Avalonia.Styling.IStyle)betRaise2Style);
                // Built like the previous class styles but added through theme rather than a
                // chained alias; it is the same ControlTheme instance, so the result is the same.
                global::Avalonia.Styling.Style betRaise3Style = new Avalonia.Styling.Style();
                activeStyle = betRaise3Style;
                context.PushParent(activeStyle);
                // Last class style; no class style follows it, so it is the last one added to the
                // theme.
                activeStyle.Selector = global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Nesting(null), "betraise3");
                Avalonia.Styling.Style betRaise3Parent = activeStyle;
                global::Avalonia.Styling.Setter betRaise3BackgroundSetter = new Avalonia.Styling.Setter();
                activeSetter = betRaise3BackgroundSetter;
                context.PushParent(activeSetter);
                activeSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter betRaise3BackgroundTarget = activeSetter;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension betRaise3Resource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushTeltetecBet3");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> betRaise3Provider = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.bd();
                global::Avalonia.Data.IBinding betRaise3Binding = betRaise3Resource.ProvideValue(betRaise3Provider);
                context.ProvideTargetProperty = null;
                betRaise3BackgroundTarget.Value = betRaise3Binding;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)betRaise3Parent).Add((global::Avalonia.Styling.SetterBase)betRaise3BackgroundSetter);
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)betRaise3Style);
                // Pops the theme pushed at the start, leaving the parent stack as it was on entry.
                context.PopParent();
                // The theme is returned only after all nested styles are attached.
                return buttonTheme;
            }
            /// <summary>
            /// Builds one button's visual tree each time the deferred factory runs it: a Panel
            /// whose two children share the same space. The ContentPresenter is added first and the
            /// Border second; a Panel draws later children above earlier ones, so the overlay sits
            /// on top of the content.
            /// </summary>
            public static object Build_138(global::System.IServiceProvider serviceProvider)
            {
                global::CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context = CreateContext(serviceProvider);
                // The root is kept in the context's IntermediateRoot while its children are
                // attached, and that same object is returned at the end.
                context.IntermediateRoot = new global::Avalonia.Controls.Panel();
                global::Avalonia.Controls.Panel rootPanel = (global::Avalonia.Controls.Panel)context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)rootPanel).BeginInit();
                // The panel's BeginInit is paired with the EndInit at the very end, after both
                // children have been initialized.
                Avalonia.Controls.Controls presenterChildren = rootPanel.Children;
                global::Avalonia.Controls.Presenters.ContentPresenter contentPresenter = new Avalonia.Controls.Presenters.ContentPresenter();
                Avalonia.Controls.Presenters.ContentPresenter presenter = contentPresenter;
                ((global::System.ComponentModel.ISupportInitialize)contentPresenter).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)presenterChildren).Add(contentPresenter);
                Avalonia.Controls.Presenters.ContentPresenter presenterInit = presenter;
                Avalonia.Controls.Presenters.ContentPresenter presenterTarget = presenter;
                ((global::Avalonia.StyledElement)presenter).Name = "PART_ContentPresenter";
                global::Avalonia.Controls.Presenters.ContentPresenter namedPresenter = presenter;
                // Registering the name in the template's name scope is what lets selectors ending
                // in #PART_ContentPresenter, and lookups of template parts by name, find this
                // presenter.
                context.AvaloniaNameScope.Register("PART_ContentPresenter", namedPresenter);
                // Each TemplateBinding ties a presenter property to the matching property of the
                // button that owns the template, so setters on the button reach the presenter.
                // Example: with the theme's padding of 20 and 8 and zero border, a line of content
                // 16 high gives a presenter 16 + 8 + 8 = 32 high.
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                // The button's background and border are drawn by the presenter, not by a separate
                // Border, which is why the focus and disabled styles target the presenter.
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                global::CompiledAvaloniaXaml.XamlDynamicSetters.bk(presenterTarget, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                // CornerRadius also reaches the overlay below, so the presenter's background and
                // the state overlay are rounded the same, including the large pill radius.
                global::Avalonia.AvaloniaObjectExtensions.Bind(presenterTarget, global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)presenterInit).EndInit();
                Avalonia.Controls.Controls overlayChildren = rootPanel.Children;
                // The overlay has no content, and until a pointer-over or pressed style sets its
                // Background it has none, so it draws nothing.
                global::Avalonia.Controls.Border stateOverlay = new Avalonia.Controls.Border();
                Avalonia.Controls.Border overlay = stateOverlay;
                ((global::System.ComponentModel.ISupportInitialize)stateOverlay).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)overlayChildren).Add(stateOverlay);
                Avalonia.Controls.Border overlayInit = overlay;
                // overlayTarget receives the corner-radius binding and IsHitTestVisible = false.
                // Without the latter the overlay, lying above the presenter, would be the element
                // hit by the pointer instead of the content beneath it.
                Avalonia.Controls.Border overlayTarget = overlay;
                ((global::Avalonia.StyledElement)overlay).Name = "PART_StateOverlay";
                global::Avalonia.Controls.Border namedOverlay = overlay;
                // Registered under PART_StateOverlay, the name the pointer-over and pressed
                // selectors look for.
                context.AvaloniaNameScope.Register("PART_StateOverlay", namedOverlay);
                global::Avalonia.AvaloniaObjectExtensions.Bind(overlayTarget, global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)overlayTarget).SetValue(global::Avalonia.Input.InputElement.IsHitTestVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)overlayInit).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)rootPanel).EndInit();
                // Returns the root panel with both named children attached and initialized.
                return context.IntermediateRoot;
            }
        }
    }
}
