/*
 * Builds two parts of a design theme through a shared construction context. The first is a card
 * template: a bordered DockPanel with a title and description column on the left and a content
 * area beside it. The second is a control theme for BadgeDot that makes it a 6 by 6 dot, turns off
 * input and focus, and picks its brush from color class names. Each Build method creates its
 * context from the service provider, then pushes each object onto the context's parent stack while
 * its children and markup extensions are set up, and pops it afterwards. The BadgeDot template
 * does not build the dot at once; it stores a factory pointing at Build_127, which makes a fresh
 * Ellipse each time the template is applied.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using CompiledAvaloniaXaml;
using System;
using System.ComponentModel;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// Builds the visual tree for one instance of the card template and returns its root
        /// Border. Every value that the control owner can change is a TemplateBinding to the
        /// templated parent, so this tree holds no state of its own. Title and Description are read
        /// through properties declared on SelectionRadioCard, so the templated parent must carry
        /// those properties for the text bindings to resolve.
        /// </summary>
        public static object Build_125(IServiceProvider param)
        {
            // The context is created once per call and threads through the whole build. The name
            // scope, the parent stack and the target property used by markup extensions all live
            // on it, so every nested step must use this same instance.
            var ctx = CreateContext(param);
            var obj = new Avalonia.Controls.Border();
            // The Border is recorded as the intermediate root before any children exist, so the
            // context can reach the template root while the inner elements are still being built.
            ctx.IntermediateRoot = obj;
            ((ISupportInitialize)obj).BeginInit();
            var obj_root = obj;
            // Each PushParent here is matched by a PopParent at the closing of the same nesting
            // level. If one pop is missing or out of order, later markup extensions resolve
            // against the wrong parent.
            ctx.PushParent(obj_root);
            {
                var root = obj_root;
                // Registering the name in the template's name scope makes the part findable by
                // that name once the template is applied. Each name appears only once in this
                // tree, and registering a second element under a taken name would clash.
                root.Name = "PART_Border";
                ctx.AvaloniaNameScope.Register("PART_Border", root);
                // Padding, background, border brush, thickness and corner radius all follow the
                // templated parent. Setting Padding on the card therefore insets the whole
                // DockPanel, not only the content area.
                var obj_padding = new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.PaddingProperty);
                ((AvaloniaObject)root).Bind((Avalonia.AvaloniaProperty)Decorator.PaddingProperty, (Avalonia.Data.IBinding)obj_padding.ProvideValue());
                ((AvaloniaObject)root).Bind((Avalonia.AvaloniaProperty)Border.BackgroundProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.BackgroundProperty).ProvideValue());
                ((AvaloniaObject)root).Bind((Avalonia.AvaloniaProperty)Border.BorderBrushProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.BorderBrushProperty).ProvideValue());
                ((AvaloniaObject)root).Bind((Avalonia.AvaloniaProperty)Border.BorderThicknessProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((AvaloniaObject)root).Bind((Avalonia.AvaloniaProperty)Border.CornerRadiusProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.CornerRadiusProperty).ProvideValue());
                var property = root;
                // The DockPanel becomes the Border's single child before its own BeginInit block
                // finishes. Its children are then added in order, and that order decides docking:
                // the left column is added first and the content presenter last.
                var obj2 = new Avalonia.Controls.DockPanel();
                ((ISupportInitialize)obj2).BeginInit();
                ((Avalonia.Controls.Decorator)property).Child = obj2;
                var obj_root_child = obj2;
                ctx.PushParent(obj_root_child);
                {
                    var root_child = obj_root_child;
                    root_child.Name = "PART_DockPanel";
                    ctx.AvaloniaNameScope.Register("PART_DockPanel", root_child);
                    {
                        // The StackPanel holds the title above the description. It is added to the
                        // DockPanel before the content presenter, so it claims its left strip
                        // first.
                        var root_child_child = new Avalonia.Controls.StackPanel();
                        ((ISupportInitialize)root_child_child).BeginInit();
                        ((Avalonia.Controls.Panel)root_child).Children.Add(root_child_child);
                        var obj_root_child_child = root_child_child;
                        ctx.PushParent(obj_root_child_child);
                        {
                            // The StackPanel is centered vertically and docked Left, both at
                            // Template priority, so a style of lower priority cannot move it. A
                            // tall content area therefore leaves the title block centered beside
                            // it rather than pinned to the top.
                            var root_child_child_ = obj_root_child_child;
                            ((AvaloniaObject)root_child_child_).SetValue((Avalonia.AvaloniaProperty)Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                            ((AvaloniaObject)root_child_child_).SetValue((Avalonia.StyledProperty<Dock>)DockPanel.DockProperty, Avalonia.Controls.Dock.Left, Avalonia.Data.BindingPriority.Template);
                            var property_ = root_child_child_;
                            var root_child_child__child = new Avalonia.Controls.TextBlock();
                            ((ISupportInitialize)root_child_child__child).BeginInit();
                            ((Avalonia.Controls.Panel)property_).Children.Add(root_child_child__child);
                            var obj_root_child_child__child = root_child_child__child;
                            ctx.PushParent(obj_root_child_child__child);
                            {
                                var root_child_child__child__ = obj_root_child_child__child;
                                root_child_child__child__.Name = "PART_Title";
                                ctx.AvaloniaNameScope.Register("PART_Title", root_child_child__child__);
                                // The foreground comes from a dynamic resource, so a change to the
                                // BrushGreyscale050 entry at runtime, such as a theme switch,
                                // restyles the title without rebuilding the template. If no
                                // dictionary in scope defines the key, the foreground stays
                                // unresolved.
                                var obj_OPERAND1 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale050");
                                // The extension reads the target property from the context to
                                // produce a value of the right kind. The property is set just
                                // before ProvideValue and reset to null right after, so a later
                                // extension call does not see a stale target.
                                ctx.ProvideTargetProperty = Avalonia.Controls.TextBlock.ForegroundProperty;
                                var foreground = obj_OPERAND1.ProvideValue(ctx);
                                ctx.ProvideTargetProperty = null;
                                ((AvaloniaObject)root_child_child__child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.TextBlock.ForegroundProperty, (Avalonia.Data.IBinding)foreground);
                                ((AvaloniaObject)root_child_child__child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.TextBlock.TextProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)SelectionRadioCard.TitleProperty).ProvideValue());
                            }
                            // The TextBlock is popped before EndInit is called on it. Each
                            // element's EndInit runs after all of its own children are finished
                            // and before its parent's EndInit.
                            ctx.PopParent();
                            ((ISupportInitialize)obj_root_child_child__child).EndInit();
                            var root_child_child__child2 = new Avalonia.Controls.TextBlock();
                            ((ISupportInitialize)root_child_child__child2).BeginInit();
                            ((Avalonia.Controls.Panel)property_).Children.Add(root_child_child__child2);
                            var obj_root_child_child__child2 = root_child_child__child2;
                            ctx.PushParent(obj_root_child_child__child2);
                            {
                                // The description uses the dimmer BrushGreyscale200 brush. Its
                                // IsVisible is bound to Description through
                                // ObjectConverters.IsNotNull, so a null Description hides the line
                                // and frees its height. An empty string is not null, so it keeps
                                // the line visible but blank.
                                var root_child_child__child2__ = obj_root_child_child__child2;
                                root_child_child__child2__.Name = "PART_Description";
                                ctx.AvaloniaNameScope.Register("PART_Description", root_child_child__child2__);
                                var obj_OPERAND1 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale200");
                                ctx.ProvideTargetProperty = Avalonia.Controls.TextBlock.ForegroundProperty;
                                var foreground = obj_OPERAND1.ProvideValue(ctx);
                                ctx.ProvideTargetProperty = null;
                                ((AvaloniaObject)root_child_child__child2__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.TextBlock.ForegroundProperty, (Avalonia.Data.IBinding)foreground);
                                ((AvaloniaObject)root_child_child__child2__).Bind((Avalonia.AvaloniaProperty)Avalonia.Visual.IsVisibleProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)SelectionRadioCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue());
                                ((AvaloniaObject)root_child_child__child2__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.TextBlock.TextProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)SelectionRadioCard.DescriptionProperty).ProvideValue());
                            }
                            ctx.PopParent();
                            ((ISupportInitialize)obj_root_child_child__child2).EndInit();
                        }
                        ctx.PopParent();
                        ((ISupportInitialize)obj_root_child_child).EndInit();
                        // The ContentPresenter is the last DockPanel child and sets no Dock value.
                        // With the DockPanel's default last-child fill, it takes all space to the
                        // right of the left column. For example, in a 300 wide panel with a 120
                        // wide text column, it gets the remaining 180.
                        var root_child_child2 = new Avalonia.Controls.Presenters.ContentPresenter();
                        ((ISupportInitialize)root_child_child2).BeginInit();
                        ((Avalonia.Controls.Panel)root_child).Children.Add(root_child_child2);
                        {
                            // The presenter takes the card's Content, content template, alignments
                            // and foreground from the templated parent. Its TextWrapping is set to
                            // Wrap, so plain string content wraps inside the width left over
                            // rather than spilling past the border.
                            var root_child_child__ = root_child_child2;
                            root_child_child__.Name = "PART_ContentPresenter";
                            ctx.AvaloniaNameScope.Register("PART_ContentPresenter", root_child_child__);
                            ((AvaloniaObject)root_child_child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                            ((AvaloniaObject)root_child_child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                            XamlDynamicSetters.bk(root_child_child__, Avalonia.Data.BindingPriority.Template, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                            ((AvaloniaObject)root_child_child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                            ((AvaloniaObject)root_child_child__).Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, new Avalonia.Data.TemplateBinding((Avalonia.AvaloniaProperty)TemplatedControl.ForegroundProperty).ProvideValue());
                            ((AvaloniaObject)root_child_child__).SetValue((Avalonia.AvaloniaProperty)Avalonia.Controls.Presenters.ContentPresenter.TextWrappingProperty, Avalonia.Media.TextWrapping.Wrap, Avalonia.Data.BindingPriority.Template);
                        }
                        ((ISupportInitialize)root_child_child2).EndInit();
                    }
                }
                // This pops the DockPanel, so the stack is back to holding only the Border before
                // the Border itself is closed.
                ctx.PopParent();
                ((ISupportInitialize)obj_root_child).EndInit();
            }
            // After this final pop the parent stack is empty again, which is the state the context
            // started in.
            ctx.PopParent();
            ((ISupportInitialize)obj_root).EndInit();
            // The fully initialized Border is returned as an object; the caller treats it as the
            // template's root control.
            return obj_root;
        }

        /// <summary>
        /// Builds the BadgeDot control theme: a fixed small size, a default brush, input and focus
        /// turned off, a deferred template, and seven nested class styles that swap the Background
        /// brush. The method is unsafe only because it takes the address of Build_127 as a function
        /// pointer.
        /// </summary>
        public static unsafe object Build_126(IServiceProvider param)
        {
            // This theme owns its own context. The Setters and nested Styles below are pushed onto
            // its parent stack, while Build_127 later receives its own service provider when the
            // template is applied.
            var ctx = CreateContext(param);
            var obj = new Avalonia.Styling.ControlTheme();
            var obj_root = obj;
            ctx.PushParent(obj_root);
            {
                var root = obj_root;
                // Setting TargetType to BadgeDot limits where this theme can apply. The setters
                // below target properties that BadgeDot has as a templated control.
                root.TargetType = typeof(BadgeDot);
                {
                    var styles = new Avalonia.Styling.Setter();
                    // Width and Height are both 6.0 device-independent units. Build_127 binds the
                    // ellipse to these values, so changing them here resizes the drawn dot too.
                    styles.Property = Avalonia.Layout.Layoutable.WidthProperty;
                    var value = styles;
                    value.Value = 6.0;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    styles.Property = Avalonia.Layout.Layoutable.HeightProperty;
                    var value = styles;
                    value.Value = 6.0;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    // The default Background is the dynamic BrushPurple500 resource. A BadgeDot
                    // without any color class therefore looks the same as one with the purple
                    // class below.
                    var styles = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles);
                    styles.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var value = styles;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500");
                    // The Setter is pushed as parent and the target property is set before
                    // ProvideValue. After ProvideValue, the target is cleared and the Setter is
                    // popped, in that order, before the Setter is added to the theme.
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    value.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    // With layout rounding off, the dot's size and position are not snapped to
                    // whole device pixels. At fractional scales, the 6 unit circle keeps its true
                    // size instead of being rounded up or down by a pixel.
                    styles.Property = Avalonia.Layout.Layoutable.UseLayoutRoundingProperty;
                    var value = styles;
                    value.Value = false;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    // The dot is not hit-test visible, so pointer input passes through it to the
                    // elements beneath. A badge drawn over a button, for example, does not block
                    // clicks on that button.
                    styles.Property = Avalonia.Input.InputElement.IsHitTestVisibleProperty;
                    var value = styles;
                    value.Value = false;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    // The dot is not focusable, so keyboard focus navigation skips it.
                    styles.Property = Avalonia.Input.InputElement.FocusableProperty;
                    var value = styles;
                    value.Value = false;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    styles.Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty;
                    var value = styles;
                    // Width is fixed at 6, so the alignment only places the dot inside its layout
                    // slot. Left pins it to the slot's left edge; for example, a 40 wide slot puts
                    // it at x 0, where a stretch alignment would center it at x 17.
                    value.Value = Avalonia.Layout.HorizontalAlignment.Left;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Setter();
                    styles.Property = Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    var value = styles;
                    // The template stores a deferred factory rather than a built tree. Each time
                    // the template is applied, Build_127 runs and creates a new Ellipse, so no two
                    // BadgeDot instances share a visual.
                    var allocator = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    allocator.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3
                        <Avalonia.Controls.Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_127, ctx);
                    value.Value = allocator;
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    // Nesting(null) followed by Class selects the BadgeDot itself when it carries
                    // the class, here purple. The nested Setter then replaces the theme's base
                    // Background for that instance only.
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "purple");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var value = styles_1;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    value.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    // Inner pops close the Setter before the enclosing Style, which keeps the
                    // parent stack in step with the nesting. The finished Style is then added to
                    // the theme.
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "green");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    // With the green class, Background resolves to BrushGreen600. Through the
                    // template's Fill binding, adding or removing the class recolors the dot at
                    // runtime without rebuilding it.
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreen600");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "orange");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushOrange500");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    // The grey and white classes use the same greyscale brushes as the card
                    // template's description and title text, BrushGreyscale200 and
                    // BrushGreyscale050.
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector =
                        Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null), "grey");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale200");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector =
                        Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null), "white");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale050");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    // The red and yellow classes map to the error and warning brushes,
                    // BrushError400 and BrushWarning400, rather than to keys named after the
                    // colors.
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "red");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushError400");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "yellow");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushWarning400");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
                {
                    // The nested class styles are added in the order purple, green, orange, grey,
                    // white, red, yellow and blue. When an element carries two of these classes,
                    // the style added later takes precedence; for example, a dot with both red and
                    // blue classes gets BrushInfo400.
                    var styles = new Avalonia.Styling.Style();
                    ctx.PushParent(styles);
                    styles.Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(null),
                        "blue");
                    var styles_1 = new Avalonia.Styling.Setter();
                    ctx.PushParent(styles_1);
                    styles_1.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    var obj_value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushInfo400");
                    ctx.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bd();
                    styles_1.Value = obj_value.ProvideValue(ctx);
                    ctx.ProvideTargetProperty = null;
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)styles).Add(styles_1);
                    ctx.PopParent();
                    ((Avalonia.Styling.StyleBase)root).Add(styles);
                }
            }
            // This pops the ControlTheme, the only object still on this context's parent stack.
            ctx.PopParent();
            // The theme is returned without BeginInit and EndInit calls, since the theme object
            // here is given none.
            return obj_root;
        }

        /// <summary>
        /// Builds the visual for one BadgeDot: a single Ellipse with no children, so no parent
        /// stack pushes are needed here.
        /// </summary>
        public static object Build_127(IServiceProvider param)
        {
            var ctx = CreateContext(param);
            // The Ellipse is the template root and is recorded on the context before its
            // properties are bound.
            var obj = new Avalonia.Controls.Shapes.Ellipse();
            ctx.IntermediateRoot = obj;
            ((ISupportInitialize)obj).BeginInit();
            var obj_root = obj;
            var root = obj_root;
            // The name PART_Dot is registered so the ellipse can be found by name in the applied
            // template's name scope.
            root.Name = "PART_Dot";
            ctx.AvaloniaNameScope.Register("PART_Dot", root);
            // Width and Height are bound to the templated BadgeDot's own Width and Height. With
            // the theme defaults, the ellipse is 6 by 6; if a control sets Width 10 and Height 6,
            // it becomes a 10 by 6 oval.
            root.Bind((Avalonia.AvaloniaProperty)Avalonia.Layout.Layoutable.WidthProperty, (Avalonia.Data.IBinding)new Avalonia.Data.TemplateBinding(Avalonia.Layout.Layoutable.WidthProperty).ProvideValue());
            root.Bind((Avalonia.AvaloniaProperty)Avalonia.Layout.Layoutable.HeightProperty, (Avalonia.Data.IBinding)new Avalonia.Data.TemplateBinding(Avalonia.Layout.Layoutable.HeightProperty).ProvideValue());
            // ClipToBounds is set at Template priority, so drawing is kept inside the ellipse's
            // own bounds.
            root.SetValue(Avalonia.Visual.ClipToBoundsProperty, true, Avalonia.Data.BindingPriority.Template);
            // Fill follows the templated control's Background. The base setter and every class
            // style therefore recolor the dot only by changing Background, never by touching the
            // Ellipse directly.
            root.Bind((Avalonia.AvaloniaProperty)Avalonia.Controls.Shapes.Shape.FillProperty, (Avalonia.Data.IBinding)new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
            ((ISupportInitialize)root).EndInit();
            // The initialized Ellipse is returned as the template's root control.
            return obj_root;
        }
    }
}
