/*
 * Builds two control themes in code and returns them as plain objects. Build_156 styles a
 * ListBoxItem as a small dot: its template is made by Build_157 whenever the template is applied,
 * and the item's Foreground drives the dot's fill. Build_158 styles DialogContent and defers its
 * template to Build_159. It then adds one nested style per DialogPlacement value, each aligning
 * and rounding the templated DialogFrame named PART_Frame. The same service provider flows into
 * every builder so resource lookups and name registration resolve against the caller's context.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Avalonia.Styling.Styles
    {
        private partial class bt
        {
            /// <summary>
            /// Returns an unsealed ControlTheme for ListBoxItem, with base setters first and then
            /// the :pointerover and :selected nested styles.
            /// </summary>
            public static object Build_156(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme(typeof(ListBoxItem));
                // The 4 px left and right margin puts 8 px between adjacent dots.
                theme.Add(new Setter(Layoutable.MarginProperty, new Thickness(4d, 0d, 4d, 0d)));
                theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // In Avalonia's ARGB uint form, 0xFFFFFF has a zero alpha byte, so the background
                // is invisible but still gives the item a surface to hit-test.
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0xFFFFFF)));
                // The template is not built here; the factory calls Build_157 with the same
                // service provider each time an item needs its visual tree.
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    TargetType = typeof(ListBoxItem),
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_157, serviceProvider),
                }));
                // Unselected items draw at 30% opacity; only :selected raises the item itself back
                // to 1.
                theme.Add(new Setter(Visual.OpacityProperty, 0.3d));

                // Matches the Ellipse inside the template, not the item. Its Opacity of 1 sits
                // under the item's own 0.3, because a child's opacity multiplies with its
                // parent's.
                var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Ellipse>());
                pointerOver.Add(new Setter(Shape.StrokeProperty,
                    new DynamicResourceExtension("ForegroundBrush").ProvideValue(serviceProvider)));
                pointerOver.Add(new Setter(Shape.StrokeThicknessProperty, 1.5d));
                pointerOver.Add(new Setter(Visual.OpacityProperty, 1d));
                theme.Add(pointerOver);

                // A selected item gets full opacity and the ForegroundBrush resource as
                // Foreground. Through the TemplateBinding in Build_157, that brush becomes the
                // dot's fill. Example: selecting an item takes its dot from 0.3 opacity in the
                // default foreground to opacity 1 in ForegroundBrush.
                var selected = new Style(x => x.Nesting().Class(":selected"));
                selected.Add(new Setter(Visual.OpacityProperty, 1d));
                selected.Add(new Setter(TemplatedControl.ForegroundProperty,
                    new DynamicResourceExtension("ForegroundBrush").ProvideValue(serviceProvider)));
                theme.Add(selected);

                return theme;
            }

            /// <summary>
            /// Creates the 6 by 6 ellipse that forms the whole ListBoxItem template.
            /// </summary>
            public static object Build_157(IServiceProvider serviceProvider)
            {
                var container = new Ellipse();
                container.BeginInit();
                // The name is also registered in the template's name scope when the provider
                // offers one; without a scope, the `?.` skips registration and the ellipse cannot
                // be found by name.
                container.Name = "Container";
                (serviceProvider.GetService(typeof(INameScope)) as INameScope)?.Register("Container", container);
                // The size is set at Template priority, the level Avalonia gives values that come
                // from a control template.
                container.SetValue(Layoutable.WidthProperty, 6d, BindingPriority.Template);
                container.SetValue(Layoutable.HeightProperty, 6d, BindingPriority.Template);
                // Fill follows the templated item's Foreground, so it changes whenever a style
                // changes the item's Foreground.
                container.Bind(Shape.FillProperty,
                    new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
                // Pairs with BeginInit so that property changes made in between are treated as one
                // initialization.
                container.EndInit();
                return container;
            }

            /// <summary>
            /// Returns the DialogContent theme. Placement-driven styles come after the base setters
            /// and template, and header and footer presenter styles follow them.
            /// </summary>
            public static object Build_158(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme(typeof(DialogContent));
                theme.Add(new Setter(TemplatedControl.BackgroundProperty,
                    new DynamicResourceExtension("BrushGreyscale800").ProvideValue(serviceProvider)));
                theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                // A static resource is resolved once, when ProvideValue runs here. The dynamic
                // resources used elsewhere keep following later changes to their keys.
                theme.Add(new Setter(DialogContent.DrawerWidthProperty,
                    new StaticResourceExtension("DialogDrawerWidth").ProvideValue(serviceProvider)));
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_159, serviceProvider),
                }));

                // Each placement style fires only when Placement equals its value. Summary: Center
                // centers the frame with rounded corners; Drawer and Context stretch both ways;
                // Floating docks right and stretches vertically; General stretches horizontally
                // and sits at the bottom.
                var center = new Style(x => x.Nesting()
                    .PropertyEquals(DialogContent.PlacementProperty, DialogPlacement.Center)
                    .Template().OfType<DialogFrame>().Name("PART_Frame"));
                center.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
                center.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                center.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                    new DynamicResourceExtension("DialogCornerRadius").ProvideValue(serviceProvider)));
                theme.Add(center);

                // Drawer removes the frame's corner radius and border, so the frame meets the
                // edges square.
                var drawer = new Style(x => x.Nesting()
                    .PropertyEquals(DialogContent.PlacementProperty, DialogPlacement.Drawer)
                    .Template().OfType<DialogFrame>().Name("PART_Frame"));
                drawer.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                drawer.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
                drawer.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
                drawer.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Add(drawer);

                var floating = new Style(x => x.Nesting()
                    .PropertyEquals(DialogContent.PlacementProperty, DialogPlacement.Floating)
                    .Template().OfType<DialogFrame>().Name("PART_Frame"));
                floating.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                floating.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
                floating.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                    new DynamicResourceExtension("DialogCornerRadius").ProvideValue(serviceProvider)));
                theme.Add(floating);

                // Context and General take the static DialogPanelCornerRadius, whereas Center and
                // Floating take the dynamic DialogCornerRadius.
                var context = new Style(x => x.Nesting()
                    .PropertyEquals(DialogContent.PlacementProperty, DialogPlacement.Context)
                    .Template().OfType<DialogFrame>().Name("PART_Frame"));
                context.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                context.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
                context.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                    new StaticResourceExtension("DialogPanelCornerRadius").ProvideValue(serviceProvider)));
                context.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Add(context);

                var general = new Style(x => x.Nesting()
                    .PropertyEquals(DialogContent.PlacementProperty, DialogPlacement.General)
                    .Template().OfType<DialogFrame>().Name("PART_Frame"));
                general.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                general.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom));
                general.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                    new StaticResourceExtension("DialogPanelCornerRadius").ProvideValue(serviceProvider)));
                general.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Add(general);

                // The header presenter gets 20 px above and below, with no side margin.
                var header = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
                header.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 20d, 0d, 20d)));
                theme.Add(header);

                // The footer presenter gets 20 px on the left, right and bottom.
                var footer = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_FooterPresenter"));
                footer.Add(new Setter(Layoutable.MarginProperty, new Thickness(20d, 0d, 20d, 20d)));
                theme.Add(footer);

                // With the stretch-footer class, this style also matches the footer. Because it is
                // added after the plain footer style, its 0,4,0,0 margin and stretch alignment
                // take effect.
                var stretchFooter = new Style(x => x.Nesting().Class("stretch-footer")
                    .Template().OfType<ContentPresenter>().Name("PART_FooterPresenter"));
                stretchFooter.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                stretchFooter.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 4d, 0d, 0d)));
                theme.Add(stretchFooter);

                return theme;
            }
        }
    }
}
