/*
 * Builds a ComboBox control theme as one object tree: a ControlTheme with base setters, a control
 * template, and nested styles for size classes and pseudo-classes. Build_118 creates the theme,
 * then builds each setter and nested style in turn. Before resolving a dynamic brush resource it
 * pushes that setter or style onto the shared context's parent stack, and pops it afterward, so
 * every push must be matched for the stack to end where it began. Brush values are stored as
 * dynamic resource bindings rather than fixed brushes, so they resolve against whatever resources
 * are in scope where a ComboBox uses the theme. The template's controls are not built here; a
 * pointer to Build_119 is wrapped in a deferred factory and called later. The state styles reach
 * into named template parts (PART_Background, ContentPresenter, PlaceholderTextBlock,
 * DropDownGlyph), so those names and types must match what the template produces.
 */
using System;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// Returns the finished ControlTheme typed as object. The method is unsafe only because it
        /// takes the address of Build_119 as an unmanaged function pointer further down.
        /// serviceProvider may be null by its declared type, and it is used only as the argument to
        /// CreateContext.
        /// </summary>
        public static unsafe object Build_118(global::System.IServiceProvider? serviceProvider)
        {
            {
                // One context object serves the whole method. The later context1 to context14
                // variables are aliases of it, each cast to IServiceProvider when handed to
                // ProvideValue.
                var context = CreateContext(serviceProvider);
                // Every setter and nested style below ends up inside this one instance, which is
                // also the return value.
                Avalonia.Styling.ControlTheme controlTheme = new Avalonia.Styling.ControlTheme();
                // The theme is pushed first and popped only at the very end, so it stays at the
                // bottom of the parent stack while everything nested inside it is built.
                context.PushParent(controlTheme);
                // Restricting the theme to ComboBox is what makes ComboBox-only properties, such
                // as PlaceholderForegroundProperty and MaxDropDownHeightProperty, valid targets
                // for the setters below.
                controlTheme.TargetType = typeof(global::Avalonia.Controls.ComboBox);
                // closure, backgroundOwner and every later ...Owner variable of type ControlTheme
                // refer to this same theme. Each Add on them appends to the same setter and style
                // collections, in the order written.
                Avalonia.Styling.ControlTheme closure = controlTheme;
                // The Background setter sets the pattern used by every brush setter here. Push the
                // setter, set Property, create a DynamicResourceExtension with the resource key,
                // and resolve it while the target property is set. Then clear the target property,
                // store the resulting binding as Value, pop the setter, and add it to its owner.
                Avalonia.Styling.ControlTheme backgroundOwner = controlTheme;
                // setter1, setter2 and setter3 are all the same Setter. setter2 is reused below as
                // a scratch variable for each later setter that needs the context.
                Avalonia.Styling.Setter setter1 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter setter2 = setter1;
                context.PushParent(setter2);
                // The property comes from TemplatedControl, so it sets the ComboBox's own
                // Background. Whether the border part shows it depends on the template built by
                // Build_119.
                setter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                Avalonia.Styling.Setter setter3 = setter2;
                // The key is only stored here; the brush behind BrushGreyscale800 is looked up
                // when the binding is applied to a control, not when the theme is built.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale800");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context1 = context;
                // ProvideTargetProperty is set only around the ProvideValue call and reset to null
                // right after it, so the next markup extension never sees the previous setter's
                // property. The helper throws rather than returning an unresolved target.
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                // ProvideValue yields an IBinding, not a brush. Storing the binding as the
                // setter's Value lets the brush follow later changes to the resource.
                global::Avalonia.Data.IBinding binding = dynamicResourceExtension.ProvideValue((IServiceProvider)context1);
                context.ProvideTargetProperty = null;
                setter3.Value = (object)binding;
                // The setter is popped before it is added, so the stack is back to just the theme
                // when the next setter is pushed.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)backgroundOwner).Add((Avalonia.Styling.SetterBase)setter1);
                // The default text brush comes from the BrushGreyscale050 key, resolved with the
                // same push, resolve and pop sequence as the Background setter.
                Avalonia.Styling.ControlTheme foregroundOwner = closure;
                Avalonia.Styling.Setter setter4 = new Avalonia.Styling.Setter();
                setter2 = setter4;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                Avalonia.Styling.Setter setter5 = setter2;
                // The disabled state later swaps this text colour for BrushGreyscale600 on the
                // ContentPresenter part rather than changing this property.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension1 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale050");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context2 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding1 = dynamicResourceExtension1.ProvideValue((IServiceProvider)context2);
                context.ProvideTargetProperty = null;
                setter5.Value = (object)binding1;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)foregroundOwner).Add((Avalonia.Styling.SetterBase)setter4);
                // The resting border brush comes from BrushGreyscale700. The disabled style reuses
                // that key for PART_Background.
                Avalonia.Styling.ControlTheme borderBrushOwner = closure;
                Avalonia.Styling.Setter setter6 = new Avalonia.Styling.Setter();
                setter2 = setter6;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
                Avalonia.Styling.Setter setter7 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension2 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale700");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context3 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding2 = dynamicResourceExtension2.ProvideValue((IServiceProvider)context3);
                context.ProvideTargetProperty = null;
                setter7.Value = (object)binding2;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)borderBrushOwner).Add((Avalonia.Styling.SetterBase)setter6);
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // A literal value needs no markup extension, so setters like this one skip the
                    // context stack. Thickness(2, 2, 2, 2) gives a uniform two-unit border on
                    // every side.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                    Value = (object)new global::Avalonia.Thickness(2, 2, 2, 2)
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // All four corners get a radius of 12.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,
                    Value = (object)new global::Avalonia.CornerRadius(12, 12, 12, 12)
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // The default MinHeight of 40 equals the value in the .s class style below, so
                    // a ComboBox with no size class matches the small variant.
                    Property = global::Avalonia.Layout.Layoutable.MinHeightProperty,
                    Value = (object)40.0
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Thickness takes left, top, right, bottom: 16 left, 10 top, 0 right, 10
                    // bottom. With the 40 minimum height, 20 of those units are vertical padding.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                    Value = (object)new global::Avalonia.Thickness(16, 10, 0, 10)
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Written as 14.0 so the boxed value is a double, the type the font size
                    // property holds. The same applies to the 40.0 and 504.0 values.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,
                    Value = (object)14.0
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // GlobalFonts.Montserrat is read once, while the theme is built, and stored as
                    // a fixed value rather than a resource lookup.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty,
                    Value = (object)GlobalFonts.Montserrat
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Medium weight applies to every size variant, since neither class style below
                    // overrides it.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty,
                    Value = (object)global::Avalonia.Media.FontWeight.Medium
                });
                // The placeholder colour is set as a ComboBox property here. The disabled style
                // instead targets the PlaceholderTextBlock part's Foreground directly.
                Avalonia.Styling.ControlTheme placeholderOwner = closure;
                Avalonia.Styling.Setter setter8 = new Avalonia.Styling.Setter();
                setter2 = setter8;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.ComboBox.PlaceholderForegroundProperty;
                Avalonia.Styling.Setter setter9 = setter2;
                // BrushGreyscale400 is the resting placeholder brush, one step lighter in key name
                // than the disabled BrushGreyscale600 used later.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension3 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale400");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context4 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding3 = dynamicResourceExtension3.ProvideValue((IServiceProvider)context4);
                context.ProvideTargetProperty = null;
                setter9.Value = (object)binding3;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)placeholderOwner).Add((Avalonia.Styling.SetterBase)setter8);
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // A single Cursor instance is created here and becomes this setter's Value for
                    // every ComboBox that uses the theme.
                    Property = global::Avalonia.Input.InputElement.CursorProperty,
                    Value = (object)new global::Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Hand)
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // A null FocusAdorner removes the default focus decoration. Keyboard focus is
                    // shown instead by the :focus-visible style below, which recolours
                    // PART_Background's border and thickens it to 4.
                    Property = global::Avalonia.Controls.Control.FocusAdornerProperty,
                    Value = (object)null
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // The open drop-down is limited to 504 units of height. Taller item lists rely
                    // on the vertical scroll setting below.
                    Property = global::Avalonia.Controls.ComboBox.MaxDropDownHeightProperty,
                    Value = (object)504.0
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Content is stretched across the inside of the control, while the control
                    // itself is left-aligned within its parent by the HorizontalAlignment setter
                    // below.
                    Property = global::Avalonia.Controls.ComboBox.HorizontalContentAlignmentProperty,
                    Value = (object)global::Avalonia.Layout.HorizontalAlignment.Stretch
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Content is centred vertically, so the extra height of the .m variant is
                    // shared evenly above and below the text.
                    Property = global::Avalonia.Controls.ComboBox.VerticalContentAlignmentProperty,
                    Value = (object)global::Avalonia.Layout.VerticalAlignment.Center
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // Left alignment means the ComboBox sizes to its content rather than filling
                    // its container's width, unless a local Width or HorizontalAlignment on the
                    // control takes over.
                    Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                    Value = (object)global::Avalonia.Layout.HorizontalAlignment.Left
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // These are ScrollViewer attached properties set on the ComboBox: horizontal
                    // scrolling is disabled here and vertical scrolling is Auto in the next
                    // setter. Which scroll viewer reads them depends on the template.
                    Property = global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty,
                    Value = (object)global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled
                });
                ((Avalonia.Styling.StyleBase)closure).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty,
                    Value = (object)global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto
                });
                // The Template setter pushes two parents, the setter and then the ControlTemplate.
                // They are popped in reverse order, the template first and then the setter.
                Avalonia.Styling.ControlTheme templateOwner = closure;
                Avalonia.Styling.Setter setter10 = new Avalonia.Styling.Setter();
                setter2 = setter10;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                Avalonia.Styling.Setter setter11 = setter2;
                // template and templateTarget are the same ControlTemplate. It is assigned as the
                // setter's Value only after its own pop.
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate template = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                Avalonia.Markup.Xaml.Templates.ControlTemplate templateTarget = template;
                context.PushParent((object)templateTarget);
                // The template's TargetType repeats the theme's ComboBox target, so the content
                // built later can rely on ComboBox members.
                templateTarget.TargetType = typeof(Avalonia.Controls.ComboBox);
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context5 = context;
                // Content is a deferred factory, not controls. The address of Build_119 and
                // context5 are stored, and Build_119 runs later whenever the template is applied,
                // so each templated ComboBox gets controls built at that time.
                templateTarget.Content = (object)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_119, (IServiceProvider)context5);
                context.PopParent();
                setter11.Value = (object)template;
                // This pop matches the push of the Template setter, returning the stack to just
                // the theme.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)templateOwner).Add((Avalonia.Styling.SetterBase)setter10);
                // The size-class styles hold only literal values, so they are built without
                // touching the context stack.
                Avalonia.Styling.ControlTheme smallOwner = closure;
                // Class(Nesting(null), "s") means the themed control itself carrying class "s", so
                // the style applies only to a ComboBox with Classes containing s.
                Avalonia.Styling.Style style1 = new Avalonia.Styling.Style()
                {
                    Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), "s")
                };
                Avalonia.Styling.Style smallStyle = style1;
                ((Avalonia.Styling.StyleBase)smallStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // These three values repeat the base MinHeight, Padding and FontSize setters
                    // exactly. Applying class s therefore gives the same result as no size class.
                    Property = global::Avalonia.Layout.Layoutable.MinHeightProperty,
                    Value = (object)40.0
                });
                ((Avalonia.Styling.StyleBase)smallStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                    Value = (object)new global::Avalonia.Thickness(16, 10, 0, 10)
                });
                ((Avalonia.Styling.StyleBase)smallStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,
                    Value = (object)14.0
                });
                ((Avalonia.Styling.StyleBase)smallOwner).Add((Avalonia.Styling.IStyle)style1);
                // The medium variant works the same way for class "m".
                Avalonia.Styling.ControlTheme mediumOwner = closure;
                Avalonia.Styling.Style style2 = new Avalonia.Styling.Style()
                {
                    Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), "m")
                };
                Avalonia.Styling.Style mediumStyle = style2;
                ((Avalonia.Styling.StyleBase)mediumStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // With class m, MinHeight becomes 48 instead of 40, vertical padding 12 + 12 =
                    // 24 instead of 20, and font size 18 instead of 14. Left padding stays 16 and
                    // right padding 0.
                    Property = global::Avalonia.Layout.Layoutable.MinHeightProperty,
                    Value = (object)48.0
                });
                ((Avalonia.Styling.StyleBase)mediumStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                    Value = (object)new global::Avalonia.Thickness(16, 12, 0, 12)
                });
                ((Avalonia.Styling.StyleBase)mediumStyle).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,
                    Value = (object)18.0
                });
                ((Avalonia.Styling.StyleBase)mediumOwner).Add((Avalonia.Styling.IStyle)style2);
                // The pointer-over style holds a dynamic brush setter, so unlike the size styles
                // it is pushed as a parent while that setter's resource is resolved. It is popped
                // after the setter is added.
                Avalonia.Styling.ControlTheme pointerOverOwner = closure;
                Avalonia.Styling.Style style3 = new Avalonia.Styling.Style();
                Avalonia.Styling.Style style4 = style3;
                // style3, style4 and pointerOverStyle are one object here. style4 is reused below
                // as a scratch variable for every later pushed style.
                context.PushParent((object)style4);
                // Read from the inside out, the selector is the themed control with :pointerover,
                // then into its template, then a Border named PART_Background. OfType matches that
                // exact type, not subclasses. The setter changes the Border's own BorderBrush, not
                // the ComboBox's.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":pointerover")), typeof(Avalonia.Controls.Border)), "PART_Background");
                Avalonia.Styling.Style pointerOverStyle = style4;
                Avalonia.Styling.Setter setter12 = new Avalonia.Styling.Setter();
                setter2 = setter12;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter setter13 = setter2;
                // BrushPurple500 is also the pressed-state key below, so hover and press give the
                // border the same colour.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension4 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushPurple500");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context6 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding4 = dynamicResourceExtension4.ProvideValue((IServiceProvider)context6);
                context.ProvideTargetProperty = null;
                setter13.Value = (object)binding4;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)pointerOverStyle).Add((Avalonia.Styling.SetterBase)setter12);
                // This pop matches the push of the pointer-over style. The style is then added to
                // the theme.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)pointerOverOwner).Add((Avalonia.Styling.IStyle)style3);
                // The :focus-visible style follows the same layout, but its border part gets two
                // setters, a brush and a thickness.
                Avalonia.Styling.ControlTheme focusVisibleOwner = closure;
                Avalonia.Styling.Style style5 = new Avalonia.Styling.Style();
                style4 = style5;
                context.PushParent((object)style4);
                // The pseudo-class is :focus-visible rather than plain focus, so this border
                // treatment stands in for the focus adorner removed above.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":focus-visible")), typeof(Avalonia.Controls.Border)), "PART_Background");
                // style6 and focusVisibleStyle alias the same style, so both the brush setter and
                // the thickness setter land in it.
                Avalonia.Styling.Style style6 = style4;
                Avalonia.Styling.Style focusVisibleStyle = style4;
                Avalonia.Styling.Setter setter14 = new Avalonia.Styling.Setter();
                setter2 = setter14;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter setter15 = setter2;
                // BrushGreyscale100 gives the focused border a different colour from both the
                // resting BrushGreyscale700 and the hover and press purple.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension5 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale100");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context7 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding5 = dynamicResourceExtension5.ProvideValue((IServiceProvider)context7);
                context.ProvideTargetProperty = null;
                setter15.Value = (object)binding5;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)focusVisibleStyle).Add((Avalonia.Styling.SetterBase)setter14);
                ((Avalonia.Styling.StyleBase)style6).Add((Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter()
                {
                    // PART_Background's border becomes 4 units thick on every side while focus is
                    // visible, twice the base BorderThickness of 2.
                    Property = global::Avalonia.Controls.Border.BorderThicknessProperty,
                    Value = (object)new global::Avalonia.Thickness(4, 4, 4, 4)
                });
                // This pop matches the push of the focus style. The style is then added to the
                // theme.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)focusVisibleOwner).Add((Avalonia.Styling.IStyle)style5);
                // The pressed style mirrors the pointer-over style: same part, same property and
                // same brush key, with only the pseudo-class changed.
                Avalonia.Styling.ControlTheme pressedOwner = closure;
                Avalonia.Styling.Style style7 = new Avalonia.Styling.Style();
                style4 = style7;
                context.PushParent((object)style4);
                // The selector matches the themed control in the :pressed state, then the Border
                // named PART_Background inside its template.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":pressed")), typeof(Avalonia.Controls.Border)), "PART_Background");
                Avalonia.Styling.Style pressedStyle = style4;
                Avalonia.Styling.Setter setter16 = new Avalonia.Styling.Setter();
                setter2 = setter16;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter setter17 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension6 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushPurple500");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context8 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding6 = dynamicResourceExtension6.ProvideValue((IServiceProvider)context8);
                context.ProvideTargetProperty = null;
                setter17.Value = (object)binding6;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)pressedStyle).Add((Avalonia.Styling.SetterBase)setter16);
                // This pop matches the push of the pressed style.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)pressedOwner).Add((Avalonia.Styling.IStyle)style7);
                // The drop-down-open style holds only a fixed transform, so it is built without
                // pushing anything onto the context.
                Avalonia.Styling.ControlTheme dropDownOpenOwner = closure;
                Avalonia.Styling.Style style9 = new Avalonia.Styling.Style()
                {
                    Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":dropdownopen")), typeof(Avalonia.Controls.Shapes.Path)), "DropDownGlyph")
                };
                Avalonia.Styling.Style dropDownOpenStyle = style9;
                // The setter targets RenderTransform on the glyph. Its Value is filled in after
                // the transform is prepared.
                Avalonia.Styling.Setter rotateSetter = new global::Avalonia.Styling.Setter()
                {
                    Property = global::Avalonia.Visual.RenderTransformProperty
                };
                // One RotateTransform instance serves as the value for every glyph this style
                // matches.
                global::Avalonia.Media.RotateTransform rotateTransform = new global::Avalonia.Media.RotateTransform();
                // An angle of 180 turns the DropDownGlyph path upside down while the drop-down is
                // open, rotating about its RenderTransformOrigin. The angle is stored at Template
                // binding priority.
                rotateTransform.SetValue<double>(global::Avalonia.Media.RotateTransform.AngleProperty, 180.0, global::Avalonia.Data.BindingPriority.Template);
                rotateSetter.Value = (object)rotateTransform;
                ((Avalonia.Styling.StyleBase)dropDownOpenStyle).Add((Avalonia.Styling.SetterBase)rotateSetter);
                ((Avalonia.Styling.StyleBase)dropDownOpenOwner).Add((Avalonia.Styling.IStyle)style9);
                // The :disabled style sets nothing itself. It holds four child styles, each
                // re-targeting one template part, and they take effect only while the ComboBox is
                // disabled.
                Avalonia.Styling.ControlTheme disabledOwner = closure;
                Avalonia.Styling.Style style10 = new Avalonia.Styling.Style();
                style4 = style10;
                context.PushParent((object)style4);
                // This selector matches the themed control when it carries the :disabled
                // pseudo-class.
                style4.Selector = (global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":disabled");
                // style11 and disabledStyle keep a handle on the outer disabled style, because
                // style4 is reused for each child style below.
                Avalonia.Styling.Style style11 = style4;
                Avalonia.Styling.Style disabledStyle = style4;
                Avalonia.Styling.Style style12 = new Avalonia.Styling.Style();
                style4 = style12;
                // The outer disabled style stays on the stack while its children are built, so two
                // styles are pushed at once here.
                context.PushParent((object)style4);
                // Inside a nested style, Nesting(null) refers to the enclosing :disabled selector.
                // The full match is therefore the disabled control, then into its template, then
                // the Border named PART_Background.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null)), typeof(Avalonia.Controls.Border)), "PART_Background");
                Avalonia.Styling.Style style13 = style4;
                // style12, style13 and disabledBorderStyle are the same style, so the border-brush
                // setter and the background setter both belong to it.
                Avalonia.Styling.Style disabledBorderStyle = style4;
                Avalonia.Styling.Setter setter18 = new Avalonia.Styling.Setter();
                setter2 = setter18;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter setter19 = setter2;
                // BrushGreyscale700 and BrushGreyscale800 are the same keys as the base
                // BorderBrush and Background setters. They are set here directly on
                // PART_Background while disabled.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension7 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale700");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context9 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding7 = dynamicResourceExtension7.ProvideValue((IServiceProvider)context9);
                context.ProvideTargetProperty = null;
                setter19.Value = (object)binding7;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledBorderStyle).Add((Avalonia.Styling.SetterBase)setter18);
                Avalonia.Styling.Setter setter20 = new Avalonia.Styling.Setter();
                setter2 = setter20;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BackgroundProperty;
                Avalonia.Styling.Setter setter21 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension8 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale800");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context10 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding8 = dynamicResourceExtension8.ProvideValue((IServiceProvider)context10);
                context.ProvideTargetProperty = null;
                setter21.Value = (object)binding8;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)style13).Add((Avalonia.Styling.SetterBase)setter20);
                // This pop matches the push of the border child. The outer disabled style is back
                // on top before the child is added to it.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledStyle).Add((Avalonia.Styling.IStyle)style12);
                // The owner here is the outer disabled style, not the theme, so the content rule
                // applies only while disabled.
                Avalonia.Styling.Style disabledContentOwner = style11;
                Avalonia.Styling.Style style14 = new Avalonia.Styling.Style();
                style4 = style14;
                context.PushParent((object)style4);
                // The selector looks in the template for a part named ContentPresenter whose exact
                // type is ContentControl. A part with that name but another type is not matched.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null)), typeof(Avalonia.Controls.ContentControl)), "ContentPresenter");
                Avalonia.Styling.Style disabledContentStyle = style4;
                Avalonia.Styling.Setter setter22 = new Avalonia.Styling.Setter();
                setter2 = setter22;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                Avalonia.Styling.Setter setter23 = setter2;
                // BrushGreyscale600 is the shared disabled colour: the content text, the
                // placeholder text and the glyph stroke all use this key.
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension9 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale600");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context11 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding9 = dynamicResourceExtension9.ProvideValue((IServiceProvider)context11);
                context.ProvideTargetProperty = null;
                setter23.Value = (object)binding9;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledContentStyle).Add((Avalonia.Styling.SetterBase)setter22);
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledContentOwner).Add((Avalonia.Styling.IStyle)style14);
                // The placeholder child is added to the disabled style as well, so the placeholder
                // text dims only in the disabled state.
                Avalonia.Styling.Style disabledPlaceholderOwner = style11;
                Avalonia.Styling.Style style15 = new Avalonia.Styling.Style();
                style4 = style15;
                context.PushParent((object)style4);
                // The selector targets the PlaceholderTextBlock part by name and exact type
                // TextBlock, and sets its Foreground directly.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null)), typeof(Avalonia.Controls.TextBlock)), "PlaceholderTextBlock");
                Avalonia.Styling.Style disabledPlaceholderStyle = style4;
                Avalonia.Styling.Setter setter24 = new Avalonia.Styling.Setter();
                setter2 = setter24;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                Avalonia.Styling.Setter setter25 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension10 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale600");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context12 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding10 = dynamicResourceExtension10.ProvideValue((IServiceProvider)context12);
                context.ProvideTargetProperty = null;
                setter25.Value = (object)binding10;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledPlaceholderStyle).Add((Avalonia.Styling.SetterBase)setter24);
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledPlaceholderOwner).Add((Avalonia.Styling.IStyle)style15);
                // The glyph child completes the disabled set, recolouring the DropDownGlyph path.
                Avalonia.Styling.Style disabledGlyphOwner = style11;
                Avalonia.Styling.Style style16 = new Avalonia.Styling.Style();
                style4 = style16;
                context.PushParent((object)style4);
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null)), typeof(Avalonia.Controls.Shapes.Path)), "DropDownGlyph");
                Avalonia.Styling.Style disabledGlyphStyle = style4;
                Avalonia.Styling.Setter setter26 = new Avalonia.Styling.Setter();
                setter2 = setter26;
                context.PushParent(setter2);
                // The glyph's colour is changed through Stroke, so the disabled colour applies to
                // the path's outline.
                setter2.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                Avalonia.Styling.Setter setter27 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension11 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushGreyscale600");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context13 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding11 = dynamicResourceExtension11.ProvideValue((IServiceProvider)context13);
                context.ProvideTargetProperty = null;
                setter27.Value = (object)binding11;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledGlyphStyle).Add((Avalonia.Styling.SetterBase)setter26);
                // This pop matches the push of the glyph child.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledGlyphOwner).Add((Avalonia.Styling.IStyle)style16);
                // This pop matches the push of the outer disabled style at the start of the block.
                // After it, only the theme remains on the stack.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)disabledOwner).Add((Avalonia.Styling.IStyle)style10);
                // The error style is the last one added to the theme, after the pointer-over,
                // focus, pressed and disabled styles.
                Avalonia.Styling.ControlTheme errorOwner = closure;
                Avalonia.Styling.Style style17 = new Avalonia.Styling.Style();
                style4 = style17;
                context.PushParent((object)style4);
                // This selector matches whenever the ComboBox carries the :error pseudo-class, and
                // recolours PART_Background's border with the BrushError500 key.
                style4.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((Avalonia.Styling.Selector)null), ":error")), typeof(Avalonia.Controls.Border)), "PART_Background");
                Avalonia.Styling.Style errorStyle = style4;
                Avalonia.Styling.Setter setter28 = new Avalonia.Styling.Setter();
                setter2 = setter28;
                context.PushParent(setter2);
                setter2.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter setter29 = setter2;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension12 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"BrushError500");
                CompiledAvaloniaXaml.XamlIlContext.Context<DesignTheme> context14 = context;
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ResolveProvideTargetPropertyOrThrow();
                global::Avalonia.Data.IBinding binding12 = dynamicResourceExtension12.ProvideValue((IServiceProvider)context14);
                context.ProvideTargetProperty = null;
                setter29.Value = (object)binding12;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)errorStyle).Add((Avalonia.Styling.SetterBase)setter28);
                // This pop matches the push of the error style.
                context.PopParent();
                ((Avalonia.Styling.StyleBase)errorOwner).Add((Avalonia.Styling.IStyle)style17);
                // This final pop matches the theme's push at the start, which leaves the context's
                // parent stack balanced for this method.
                context.PopParent();
                // The fully populated theme is returned.
                return (object)controlTheme;
            }
        }
    }
}
