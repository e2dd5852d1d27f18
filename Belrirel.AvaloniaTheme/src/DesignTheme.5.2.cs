/*
 * Builds in code the visual tree for a ComboBox control template and returns its root. A
 * DataValidationErrors root wraps a two-column grid holding a background border, a placeholder
 * text, the presenter for the selected item, a chevron glyph and a drop-down popup that scrolls
 * the items. Each named element is registered in the context's name scope so the control can look
 * up its PART_ elements. Most properties are either fixed at Template priority or tied to the
 * templated ComboBox through TemplateBinding. The context's parent stack is pushed for the root,
 * the grid and briefly the glyph, and every push is matched by a pop before returning.
 */
using System;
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
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class TemplateBuilders
        {
            /// <summary>
            /// The context from CreateContext supplies the name scope and the parent stack that
            /// resource lookups resolve against, and the method returns the finished root.
            /// </summary>
            public static object BuildComboBoxTemplate(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var nameScope = context.AvaloniaNameScope;

                var root = new DataValidationErrors();
                // The root is recorded on the context and pushed first, and the final pop before
                // the return removes it again.
                context.IntermediateRoot = root;
                context.PushParent(root);

                // The star column takes whatever width the 40-pixel glyph column leaves, so a
                // 200-pixel-wide ComboBox gives 160 pixels for text and 40 for the chevron.
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions
                    {
                        new ColumnDefinition(1, GridUnitType.Star),
                        new ColumnDefinition(40, GridUnitType.Pixel)
                    }
                };
                root.Content = grid;
                context.PushParent(grid);

                var background = new Border { Name = "PART_Background" };
                grid.Children.Add(background);
                nameScope.Register("PART_Background", background);
                // Spanning both columns lets the border and background cover the whole control,
                // including the area behind the glyph.
                background.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                background[!Layoutable.MinHeightProperty] = new TemplateBinding(Layoutable.MinHeightProperty);
                background[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                background[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                background[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                background[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

                // The placeholder and the content presenter share column 0 and the same
                // padding-based margin, so they overlap exactly and only visibility decides which
                // text shows.
                var placeholder = new TextBlock { Name = "PlaceholderTextBlock" };
                grid.Children.Add(placeholder);
                nameScope.Register("PlaceholderTextBlock", placeholder);
                placeholder.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                placeholder[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                placeholder[!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty);
                placeholder[!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ComboBox.VerticalContentAlignmentProperty);
                placeholder[!TextBlock.ForegroundProperty] = new TemplateBinding(ComboBox.PlaceholderForegroundProperty);
                placeholder[!TextBlock.TextProperty] = new TemplateBinding(ComboBox.PlaceholderTextProperty);
                placeholder.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
                // With a single inner binding, the And converter passes that one value through, so
                // the placeholder is visible exactly when SelectionBoxItem is null.
                placeholder[!Visual.IsVisibleProperty] = new MultiBinding
                {
                    Converter = BoolConverters.And,
                    Bindings =
                    {
                        new TemplateBinding(ComboBox.SelectionBoxItemProperty) { Converter = ObjectConverters.IsNull }
                    }
                };

                var contentPresenter = new ContentControl { Name = "ContentPresenter" };
                grid.Children.Add(contentPresenter);
                nameScope.Register("ContentPresenter", contentPresenter);
                contentPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                contentPresenter[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                // The presenter itself is always centred vertically, while the alignment of its
                // content inside it follows the ComboBox's content alignment properties.
                contentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                contentPresenter[!ContentControl.HorizontalContentAlignmentProperty] = new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty);
                contentPresenter[!ContentControl.VerticalContentAlignmentProperty] = new TemplateBinding(ComboBox.VerticalContentAlignmentProperty);
                // Content and ContentTemplate come from SelectionBoxItem and
                // SelectionBoxItemTemplate, so the closed box shows the current selection with its
                // item template.
                contentPresenter[!ContentControl.ContentProperty] = new TemplateBinding(ComboBox.SelectionBoxItemProperty);
                contentPresenter[!ContentControl.ContentTemplateProperty] = new TemplateBinding(ComboBox.SelectionBoxItemTemplateProperty);

                var glyph = new Path { Name = "DropDownGlyph" };
                grid.Children.Add(glyph);
                nameScope.Register("DropDownGlyph", glyph);
                glyph.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // With Stretch.Uniform set below, the chevron geometry is scaled to fit this 12 by
                // 7 box while keeping its aspect ratio.
                glyph.SetValue(Layoutable.WidthProperty, 12d, BindingPriority.Template);
                glyph.SetValue(Layoutable.HeightProperty, 7d, BindingPriority.Template);
                glyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                glyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // The static resource lookup runs against the context's current parent and target
                // property, so the glyph is pushed and Path.DataProperty is set only for this
                // call, then both are restored before the next sibling is built.
                context.PushParent(glyph);
                context.ProvideTargetProperty = Path.DataProperty;
                var chevron = new StaticResourceExtension("BelrirelComboBoxChevron").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                // The `as` cast yields null if the resource is not a Geometry, and then Data is
                // null and no chevron is drawn.
                glyph.SetValue(Path.DataProperty, chevron as Geometry, BindingPriority.Template);
                // The glyph ignores hit testing, so clicks on the chevron reach the ComboBox
                // instead of the path.
                glyph.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                // A centred origin makes any render transform applied to the glyph pivot about its
                // middle.
                glyph.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
                glyph.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
                // A dynamic resource reference updates the stroke whenever the resource value
                // changes, unlike the one-time static lookup above.
                glyph[!Shape.StrokeProperty] = new DynamicResourceExtension("BrushGreyscale400");
                glyph.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
                glyph.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
                glyph.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);

                var popup = new Popup { Name = "PART_Popup" };
                grid.Children.Add(popup);
                nameScope.Register("PART_Popup", popup);
                popup[!Layoutable.MaxHeightProperty] = new TemplateBinding(ComboBox.MaxDropDownHeightProperty);
                popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
                popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
                // TwoWay lets the two sides stay in step: setting IsDropDownOpen opens the popup,
                // and a light-dismiss close writes false back to the ComboBox.
                popup[!Popup.IsOpenProperty] = new TemplateBinding(ComboBox.IsDropDownOpenProperty) { Mode = BindingMode.TwoWay };
                // Anchoring on the background border places the popup relative to the full width
                // of the control, not just the text column.
                popup.SetValue(Popup.PlacementTargetProperty, background, BindingPriority.Template);
                popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);

                var popupBorder = new Border { Name = "PopupBorder" };
                popup.Child = popupBorder;
                nameScope.Register("PopupBorder", popupBorder);
                // MinWidth follows the templated ComboBox's actual width, so a 200-pixel ComboBox
                // gets a list at least 200 wide, plus the 12-pixel side margins below, for 224 in
                // total.
                popupBorder[!Layoutable.MinWidthProperty] = new Binding("Bounds.Width")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                };
                popupBorder.SetValue(Layoutable.MarginProperty, new Thickness(12, 4, 12, 12), BindingPriority.Template);
                popupBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                popupBorder[!Border.BackgroundProperty] = new DynamicResourceExtension("BrushGreyscale700");
                popupBorder[!Border.BorderBrushProperty] = new DynamicResourceExtension("BrushGreyscale600");
                popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
                // The shadow comes from the Elevation3 resource drawn by the border itself, since
                // the window manager shadow hint is turned off on the popup.
                popupBorder[!Border.BoxShadowProperty] = new DynamicResourceExtension("Elevation3");
                popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(16), BindingPriority.Template);
                popupBorder.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow), BindingPriority.Template);

                // The inner radius of 14 is the outer radius of 16 minus the 2-pixel border, and
                // ClipToBounds trims scrolled items to that rounded inner edge.
                var clipBorder = new Border();
                popupBorder.Child = clipBorder;
                clipBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
                clipBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(14), BindingPriority.Template);

                var scrollViewer = new ScrollViewer();
                clipBorder.Child = scrollViewer;
                // Binding the ScrollViewer attached properties from the ComboBox lets callers set
                // scroll bar visibility on the ComboBox itself.
                scrollViewer[!ScrollViewer.HorizontalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty);
                scrollViewer[!ScrollViewer.VerticalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty);

                var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
                scrollViewer.Content = itemsPresenter;
                nameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // The items panel comes from the ComboBox's ItemsPanel, so the layout of the list
                // can be changed without replacing this template.
                itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);

                // These two pops remove the grid and then the root, restoring the context's parent
                // stack before the tree is returned.
                context.PopParent();
                context.PopParent();
                return root;
            }
        }
    }
}
