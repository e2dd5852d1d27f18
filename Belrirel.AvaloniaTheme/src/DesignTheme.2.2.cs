/*
 * Builds the visual tree of a chip-style templated control and a series of solid color brushes,
 * each in a static method that takes an IServiceProvider and returns the new object. Build_7 nests
 * a Border, a horizontal StackPanel and three children: a left ContentPresenter, a TextBlock and a
 * right ContentPresenter. Each is template-bound to the templated parent, so its padding, brushes,
 * text and side content follow the Chip. Build_8 through Build_28 each look up one color resource
 * by key and wrap it in a new SolidColorBrush: purple shades first, then green, then one orange.
 * Every method starts from CreateContext(param). The brush methods set the parent and target
 * property on that context and restore both before returning.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Layout;
using Avalonia.Media.Imaging;
using Avalonia.Data.Converters;
using Avalonia.Controls.Shapes;
using Path = Avalonia.Controls.Shapes.Path;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Metadata;
using Avalonia.Media.Transformation;
using Avalonia.Controls.Templates;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : global::Avalonia.Styling.Styles
    {
    }
}
namespace Belrirel.AvaloniaTheme {
    public partial class DesignTheme
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns the Border as the root of the template. Each element is created, given
            /// BeginInit, attached to its parent, named, configured and then given EndInit. The end
            /// calls run innermost first, so the Border finishes initializing only after its whole
            /// subtree is built.
            /// </summary>
            public static global::System.Object Build_7(IServiceProvider param)
            {
                // The context carries the name scope that every named part below is registered in,
                // so one call to CreateContext serves the whole tree.
                var context = CreateContext(param);
                var border = new Border();
                // Records the Border as the root of the tree under construction before any child
                // is attached to it.
                context.IntermediateRoot = border;
                ((ISupportInitialize)border).BeginInit();
                // Setting Name and registering in the name scope are separate steps; both are
                // needed so the part carries its name and can also be found through the template's
                // name scope.
                border.Name = "PART_Border";
                context.AvaloniaNameScope.Register("PART_Border", border);
                // Each TemplateBinding ties a Border property to the matching property of the
                // templated parent, so changing Padding, Background, BorderBrush, BorderThickness
                // or CornerRadius on the Chip reaches the Border without further code.
                AvaloniaObjectExtensions.Bind(border, Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue(), null);
                AvaloniaObjectExtensions.Bind(border, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue(), null);
                AvaloniaObjectExtensions.Bind(border, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue(), null);
                AvaloniaObjectExtensions.Bind(border, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue(), null);
                AvaloniaObjectExtensions.Bind(border, Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue(), null);

                // A single StackPanel holds all three content parts, so their left-to-right order
                // is the order of the Children.Add calls below.
                var layout = new StackPanel();
                ((ISupportInitialize)layout).BeginInit();
                // The panel is attached as the Border's child before its own children are added;
                // the Border's padding from the template binding then surrounds the whole row.
                border.Child = layout;
                layout.Name = "PART_Layout";
                context.AvaloniaNameScope.Register("PART_Layout", layout);
                // These values use BindingPriority.Template rather than a local value, so a local
                // value set on the element outranks them.
                layout.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                layout.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                // Four units of space go between neighbouring children; with left content, text
                // and right content all present, the row reads left part, 4, text, 4, right part.
                layout.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

                // Left slot for optional content shown before the text.
                var innerLeftContent = new ContentPresenter();
                ((ISupportInitialize)innerLeftContent).BeginInit();
                // Added first, so it is the leftmost child of the horizontal panel.
                layout.Children.Add(innerLeftContent);
                innerLeftContent.Name = "PART_InnerLeftContent";
                context.AvaloniaNameScope.Register("PART_InnerLeftContent", innerLeftContent);
                innerLeftContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // The presenter shows whatever object the Chip holds in InnerLeftContent.
                AvaloniaObjectExtensions.Bind(innerLeftContent, ContentPresenter.ContentProperty, new TemplateBinding(Chip.InnerLeftContentProperty).ProvideValue(), null);
                // A second binding on the same source property drives visibility:
                // ObjectConverters.IsNotNull turns a null InnerLeftContent into false, so the
                // presenter is hidden rather than taking an empty slot.
                AvaloniaObjectExtensions.Bind(innerLeftContent, Visual.IsVisibleProperty, new TemplateBinding(Chip.InnerLeftContentProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue(), null);
                ((ISupportInitialize)innerLeftContent).EndInit();

                // The middle child shows the Chip's text.
                var text = new TextBlock();
                ((ISupportInitialize)text).BeginInit();
                layout.Children.Add(text);
                text.Name = "PART_Text";
                context.AvaloniaNameScope.Register("PART_Text", text);
                text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // The font family is fixed at Template priority instead of being bound, so it does
                // not follow the templated parent's font setting.
                text.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
                AvaloniaObjectExtensions.Bind(text, TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue(), null);
                // Foreground and Text are both template-bound, so the label's color and wording
                // follow the Chip's Foreground and Text.
                AvaloniaObjectExtensions.Bind(text, TextBlock.TextProperty, new TemplateBinding(Chip.TextProperty).ProvideValue(), null);
                ((ISupportInitialize)text).EndInit();

                // Right slot, mirroring the left one with InnerRightContent.
                var innerRightContent = new ContentPresenter();
                ((ISupportInitialize)innerRightContent).BeginInit();
                // Added after the TextBlock, so it is the rightmost child.
                layout.Children.Add(innerRightContent);
                innerRightContent.Name = "PART_InnerRightContent";
                context.AvaloniaNameScope.Register("PART_InnerRightContent", innerRightContent);
                innerRightContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // Content and visibility come from the same property, as on the left: the part
                // appears only while InnerRightContent is not null.
                AvaloniaObjectExtensions.Bind(innerRightContent, ContentPresenter.ContentProperty, new TemplateBinding(Chip.InnerRightContentProperty).ProvideValue(), null);
                AvaloniaObjectExtensions.Bind(innerRightContent, Visual.IsVisibleProperty, new TemplateBinding(Chip.InnerRightContentProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue(), null);
                ((ISupportInitialize)innerRightContent).EndInit();

                ((ISupportInitialize)layout).EndInit();
                ((ISupportInitialize)border).EndInit();
                // Returned as a plain object; the caller gets the Border, with the registered
                // names reachable through the context's name scope.
                return border;
            }
            /// <summary>
            /// Each brush method from here to the end follows the same steps with a different
            /// resource key. It creates an empty brush, resolves the key through a
            /// StaticResourceExtension with the brush pushed as parent and
            /// SolidColorBrush.ColorProperty as target, casts the result to Color and returns the
            /// brush.
            /// </summary>
            public static global::System.Object Build_8(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                // Pushing the brush makes it the current parent on the context while the resource
                // is resolved, so the extension sees the brush as the object being built.
                context.PushParent(brush);
                // The key is matched as an exact string against the available resources, so it
                // must be spelled the same as the resource's key, including leading zeros such as
                // in 050.
                var resource = new StaticResourceExtension("ColorPurple900");
                // The target property tells the extension which property the value is meant for;
                // it is set just before ProvideValue and cleared right after.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                // ProvideValue returns object, so the result has to be converted before it can be
                // assigned to the Color property.
                var value = resource.ProvideValue(context);
                // Clearing the target property keeps it from carrying over to later lookups made
                // through the same context.
                context.ProvideTargetProperty = null;
                // Unboxing to Color throws an InvalidCastException if the resource holds another
                // type, and a NullReferenceException if the value is null, because Color is a
                // value type.
                brush.Color = (Color)value;
                // Popping after assignment keeps the context's parent stack balanced with the
                // PushParent call above.
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Same steps as Build_8; only the key differs, naming the next purple resource.
            /// </summary>
            public static global::System.Object Build_9(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple800");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Like every brush method here, a new brush is created on each call, so separate calls
            /// return distinct brush objects even for the same key.
            /// </summary>
            public static global::System.Object Build_10(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple700");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_11(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple600");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_12(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple500");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// The purple keys run from 900 down to 050 across Build_8 to Build_17, one key per
            /// method.
            /// </summary>
            public static global::System.Object Build_13(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple400");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_14(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple300");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_15(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple200");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_16(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorPurple100");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_17(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                // Last purple key; the green keys follow in the same order of suffixes.
                var resource = new StaticResourceExtension("ColorPurple050");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// First of the green group, which repeats the purple pattern from 900 down to 050
            /// across Build_18 to Build_27.
            /// </summary>
            public static global::System.Object Build_18(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen900");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_19(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen800");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_20(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen700");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_21(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen600");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Only the key string changes from the neighbouring methods, so renaming a color
            /// resource means changing just this literal.
            /// </summary>
            public static global::System.Object Build_22(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen500");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_23(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen400");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_24(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen300");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_25(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen200");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_26(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorGreen100");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            public static global::System.Object Build_27(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                // Last green key, mirroring ColorPurple050 above.
                var resource = new StaticResourceExtension("ColorGreen050");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Only orange brush here, using the 900 key; it follows the same push, resolve, cast
            /// and pop order as the methods above.
            /// </summary>
            public static global::System.Object Build_28(IServiceProvider param)
            {
                var context = CreateContext(param);
                var brush = new SolidColorBrush();
                context.PushParent(brush);
                var resource = new StaticResourceExtension("ColorOrange900");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var value = resource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The resolved value is cast to Color and assigned while the brush is still the
                // pushed parent; the pop comes after.
                brush.Color = (Color)value;
                context.PopParent();
                return brush;
            }
        }
    }
}
