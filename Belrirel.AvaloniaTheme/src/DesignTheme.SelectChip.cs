/*
 * Builds Avalonia visual trees and a control theme in code, the way loaded XAML would. Build_13
 * returns a template tree: a dashed, rounded rectangle with a centered stack on top holding an
 * icon badge, a title and an optional description, each tied to the templated control's
 * properties. Build_14 returns the SelectChip theme, based on the ComboBox theme, with pill-shaped
 * sizing, a StackPanel items panel from Build_15, a template from Build_16, and nested styles for
 * keyboard focus and the disabled state. Both builders create their parts lazily through deferred
 * factories.
 */
using System;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class d
        {
            /// <summary>
            /// Each element gets BeginInit, is attached to its parent, is configured, and then gets
            /// EndInit. The EndInit calls close innermost first, and the root closes last. Named
            /// parts are registered in the scope that sp provides, so template code can find them
            /// by name.
            /// </summary>
            public static object Build_13(IServiceProvider sp)
            {
                // The cast expects the service provider to supply a name scope. All five PART_
                // registrations below depend on it.
                var nameScope = (INameScope)sp.GetService(typeof(INameScope));
                var root = new Panel();
                root.BeginInit();

                // The rectangle sits under the content because it is added to the Panel first. Its
                // fill and stroke follow the templated control's Background and BorderBrush.
                var border = new Rectangle();
                border.BeginInit();
                root.Children.Add(border);
                border.Name = "PART_Border";
                nameScope.Register("PART_Border", border);
                border.SetValue(Layoutable.MarginProperty, new Thickness(1.0, 1.0, 1.0, 1.0), BindingPriority.Template);
                border.Bind(Shape.FillProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.SetValue(Rectangle.RadiusXProperty, 16.0, BindingPriority.Template);
                border.SetValue(Rectangle.RadiusYProperty, 16.0, BindingPriority.Template);
                border.Bind(Shape.StrokeProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                // The dash pattern is 4 on, then 3 off, and it repeats along the 2-thick stroke.
                // This makes the outline dashed rather than solid.
                var dashes = new AvaloniaList<double>();
                dashes.Add(4.0);
                dashes.Add(3.0);
                border.SetValue(Shape.StrokeDashArrayProperty, dashes, BindingPriority.Template);
                border.SetValue(Shape.StrokeThicknessProperty, 2.0, BindingPriority.Template);
                border.EndInit();

                var content = new StackPanel();
                content.BeginInit();
                root.Children.Add(content);
                // The templated control's Padding becomes this stack's margin, so it insets the
                // content from the dashed outline.
                content.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                content.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                content.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                content.SetValue(StackPanel.SpacingProperty, 16.0, BindingPriority.Template);

                var iconBadge = new Border();
                iconBadge.BeginInit();
                content.Children.Add(iconBadge);
                iconBadge.Name = "PART_IconBadge";
                nameScope.Register("PART_IconBadge", iconBadge);
                iconBadge.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                // A resource observable re-applies the brush whenever the BrushPurple500 resource
                // changes, for example when the theme variant switches. A one-time lookup would
                // not.
                iconBadge.Bind(Border.BackgroundProperty, iconBadge.GetResourceObservable("BrushPurple500"), BindingPriority.Template);

                // The base URI lets the bound icon path resolve against this assembly's resources.
                var icon = new global::Avalonia.Svg.Skia.Svg(new Uri("avares://Belrirel.AvaloniaTheme/"));
                icon.BeginInit();
                iconBadge.Child = icon;
                icon.Name = "PART_Icon";
                nameScope.Register("PART_Icon", icon);
                icon.Bind(global::Avalonia.Svg.Skia.Svg.PathProperty, new TemplateBinding(CreateActionCard.IconSourceProperty).ProvideValue());
                icon.EndInit();
                iconBadge.EndInit();

                var textStack = new StackPanel();
                textStack.BeginInit();
                content.Children.Add(textStack);
                textStack.SetValue(StackPanel.SpacingProperty, 4.0, BindingPriority.Template);

                var title = new TextBlock();
                title.BeginInit();
                textStack.Children.Add(title);
                title.Name = "PART_Title";
                nameScope.Register("PART_Title", title);
                title.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                title.Classes.Add("h5");
                // The brush resource is bound in the same dynamic way as the badge background. The
                // h5 class added above brings in any text styles keyed on that class.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
                title.Bind(TextBlock.TextProperty, new TemplateBinding(CreateActionCard.TitleProperty).ProvideValue());
                title.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);
                title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                title.EndInit();

                var description = new TextBlock();
                description.BeginInit();
                textStack.Children.Add(description);
                description.Name = "PART_Description";
                nameScope.Register("PART_Description", description);
                description.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                description.Classes.Add("caption");
                description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale400"), BindingPriority.Template);
                // ObjectConverters.IsNotNull hides the description only when Description is null.
                // An empty string still counts as not null, so it stays visible and takes up
                // spacing in the stack.
                description.Bind(Visual.IsVisibleProperty, new TemplateBinding(CreateActionCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue());
                description.Bind(TextBlock.TextProperty, new TemplateBinding(CreateActionCard.DescriptionProperty).ProvideValue());
                description.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);
                description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                description.EndInit();

                textStack.EndInit();
                content.EndInit();
                root.EndInit();
                return root;
            }
            /// <summary>
            /// Builds a ControlTheme for SelectChip. The theme layers setters and nested styles on
            /// top of whatever the ComboBox theme defines.
            /// </summary>
            public static unsafe object Build_14(IServiceProvider sp)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(SelectChip);
                // The ComboBox theme is resolved once, here, as a static resource through sp.
                // Later changes to that resource do not reach this theme.
                theme.BasedOn = (ControlTheme)new StaticResourceExtension(typeof(ComboBox)).ProvideValue(sp);
                theme.Add(new Setter { Property = TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(16.0, 16.0, 16.0, 16.0) });
                theme.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 32.0 });
                // A padding of 16 left, 0 top, 12 right and 0 bottom gives less room on the right
                // than on the left. A MinHeight of 32 with a corner radius of 16 makes a fully
                // rounded pill.
                theme.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(16.0, 0.0, 12.0, 0.0) });
                theme.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.SemiBold });
                theme.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
                // Each time the items panel is needed, the deferred factory calls Build_15. Every
                // use therefore gets its own StackPanel instead of sharing one.
                theme.Add(new Setter { Property = ItemsControl.ItemsPanelProperty, Value = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_15, sp) } });

                var template = new ControlTemplate();
                template.TargetType = typeof(SelectChip);
                // The template content is created lazily by Build_16 each time the template is
                // applied.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_16, sp);
                theme.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = template });

                // This style matches the Border named PART_Background inside the template, but
                // only while the control has :focus-visible. In that state the border thickens to
                // 2 on every side.
                var focusStyle = new Style
                {
                    Selector = Selectors.Nesting(null).Class(":focus-visible").Template().OfType(typeof(Border)).Name("PART_Background")
                };
                focusStyle.Add(new Setter { Property = Border.BorderThicknessProperty, Value = new Thickness(2.0, 2.0, 2.0, 2.0) });
                theme.Add(focusStyle);

                var disabledStyle = new Style
                {
                    Selector = Selectors.Nesting(null).Class(":disabled")
                };
                disabledStyle.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) });
                // This style is nested inside the :disabled style, so the PrefixTextBlock recolor
                // applies only while the control is disabled.
                var prefixStyle = new Style
                {
                    Selector = Selectors.Nesting(null).Template().OfType(typeof(TextBlock)).Name("PrefixTextBlock")
                };
                // The brush is a dynamic resource, so it updates if BrushGreyscale600 changes at
                // runtime.
                prefixStyle.Add(new Setter { Property = TextBlock.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale600") });
                disabledStyle.Add(prefixStyle);
                theme.Add(disabledStyle);

                return theme;
            }
            /// <summary>
            /// Returns a new, empty StackPanel with the default vertical orientation. The panel is
            /// used as the chip's items panel.
            /// </summary>
            public static object Build_15(IServiceProvider sp)
            {
                var panel = new StackPanel();
                panel.BeginInit();
                panel.EndInit();
                return panel;
            }
        }
    }
}
