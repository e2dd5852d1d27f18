/*
 * Builds the visual tree for a ComboBox control template: a DataValidationErrors wrapper around a
 * two-column grid that holds the background border, placeholder text, selected-item presenter,
 * chevron glyph and the drop-down popup. Most visual properties come from TemplateBindings to the
 * templated ComboBox, while colours and shadow come from dynamic resources. A shared context
 * tracks the current parent and target property so markup extensions resolve against the right
 * element. Every element is opened with BeginInit and closed with EndInit after its children, and
 * every PushParent is matched by a PopParent, so the parent stack is back at its starting depth
 * before the root is returned.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        #region CompiledAvaloniaXaml
        private partial class d
        {
            /// <summary>
            /// Returns the DataValidationErrors root; the named parts are registered in the
            /// context's name scope as they are created, so they can be looked up by name once the
            /// template is applied.
            /// </summary>
            public static object Build_190(IServiceProvider provider)
            {
                var context = CreateContext(provider);

                // Wraps a markup extension's ProvideValue so the extension can see which property
                // it is resolving for.
                T Provide<T>(Func<IServiceProvider, T> provideValue, AvaloniaProperty target)
                {
                    context.ProvideTargetProperty = target;
                    var value = provideValue(context);
                    // Clearing the target afterwards stops it from leaking into a later resolution
                    // that does not set one.
                    context.ProvideTargetProperty = null;
                    return value;
                }

                // The root is stored as IntermediateRoot and pushed first, which keeps it at the
                // bottom of the parent stack for the whole build.
                var errors = new DataValidationErrors();
                context.IntermediateRoot = errors;
                errors.BeginInit();
                context.PushParent(errors);

                // Layout grid: content column and chevron column
                var grid = new Grid();
                grid.BeginInit();
                errors.Content = grid;
                context.PushParent(grid);
                // Column 0 takes all remaining width and column 1 is a fixed 40 pixels; in a
                // 200-pixel-wide box the content gets 160 and the chevron 40.
                grid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(40, GridUnitType.Pixel))
                };

                // Background
                var background = new Border();
                background.BeginInit();
                grid.Children.Add(background);
                background.Name = "PART_Background";
                // Registering the name in the template's name scope is what lets it be found later
                // as "PART_Background", which also serves as the popup's placement target.
                context.AvaloniaNameScope.Register("PART_Background", background);
                // Spanning both columns puts the background behind the text and the chevron alike.
                background.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                background.Bind(Layoutable.MinHeightProperty, new TemplateBinding(Layoutable.MinHeightProperty).ProvideValue());
                background.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                background.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                background.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                background.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                background.EndInit();

                // Placeholder text, visible while nothing is selected
                var placeholder = new TextBlock();
                placeholder.BeginInit();
                grid.Children.Add(placeholder);
                placeholder.Name = "PlaceholderTextBlock";
                context.AvaloniaNameScope.Register("PlaceholderTextBlock", placeholder);
                placeholder.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                // Padding is used as a margin here, and again for the presenter below, so the
                // placeholder and the selected item line up at the same inset.
                placeholder.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                placeholder.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty).ProvideValue());
                placeholder.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(ComboBox.VerticalContentAlignmentProperty).ProvideValue());
                placeholder.Bind(TextBlock.ForegroundProperty, new TemplateBinding(ComboBox.PlaceholderForegroundProperty).ProvideValue());
                placeholder.Bind(TextBlock.TextProperty, new TemplateBinding(ComboBox.PlaceholderTextProperty).ProvideValue());
                // Long placeholder text is cut with an ellipsis instead of overflowing into the
                // chevron column.
                placeholder.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
                // The single inner binding yields true when SelectionBoxItem is null, and And over
                // that one value passes it through, so the placeholder shows only while nothing is
                // selected.
                placeholder.Bind(Visual.IsVisibleProperty, new MultiBinding
                {
                    Converter = BoolConverters.And,
                    Bindings =
                    {
                        new TemplateBinding { Converter = ObjectConverters.IsNull, Property = ComboBox.SelectionBoxItemProperty }.ProvideValue()
                    }
                });
                placeholder.EndInit();

                // Selected item
                var contentPresenter = new ContentControl();
                contentPresenter.BeginInit();
                grid.Children.Add(contentPresenter);
                contentPresenter.Name = "ContentPresenter";
                context.AvaloniaNameScope.Register("ContentPresenter", contentPresenter);
                contentPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                contentPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                // Vertical alignment is fixed to Center here, unlike the placeholder, which takes
                // its vertical alignment from the templated control.
                contentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                contentPresenter.Bind(ContentControl.HorizontalContentAlignmentProperty, new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty).ProvideValue());
                contentPresenter.Bind(ContentControl.VerticalContentAlignmentProperty, new TemplateBinding(ComboBox.VerticalContentAlignmentProperty).ProvideValue());
                // Content and its template both follow the selection box item, so the selected
                // item is drawn with the ComboBox's chosen template.
                contentPresenter.Bind(ContentControl.ContentProperty, new TemplateBinding(ComboBox.SelectionBoxItemProperty).ProvideValue());
                contentPresenter.Bind(ContentControl.ContentTemplateProperty, new TemplateBinding(ComboBox.SelectionBoxItemTemplateProperty).ProvideValue());
                contentPresenter.EndInit();

                // Drop-down chevron
                var glyph = new Path();
                glyph.BeginInit();
                grid.Children.Add(glyph);
                // The glyph is pushed so the static and dynamic resource lookups below resolve
                // with the glyph as their parent.
                context.PushParent(glyph);
                glyph.Name = "DropDownGlyph";
                context.AvaloniaNameScope.Register("DropDownGlyph", glyph);
                glyph.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // With Stretch Uniform set below, the chevron geometry is scaled to fit a 12 by 7
                // box while keeping its aspect ratio.
                glyph.SetValue(Layoutable.WidthProperty, 12d, BindingPriority.Template);
                glyph.SetValue(Layoutable.HeightProperty, 7d, BindingPriority.Template);
                glyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                glyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // A StaticResource is resolved once at build time, whereas the DynamicResource
                // brushes used below follow later changes to their resources.
                glyph.SetValue(Path.DataProperty, Provide(new StaticResourceExtension("BelrirelComboBoxChevron").ProvideValue, Path.DataProperty), BindingPriority.Template);
                // Not hit-testable, so clicks on the chevron fall through to the elements beneath
                // it.
                glyph.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                // A relative origin of 0.5, 0.5 makes any render transform applied to the glyph
                // pivot about its centre.
                glyph.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
                glyph.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
                glyph.Bind(Shape.StrokeProperty, Provide(new DynamicResourceExtension("BrushGreyscale400").ProvideValue, Shape.StrokeProperty));
                glyph.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
                glyph.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
                glyph.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);
                // Pops the glyph before EndInit; the popup section below pushes its own parent.
                context.PopParent();
                glyph.EndInit();

                // Drop-down popup
                var popup = new Popup();
                popup.BeginInit();
                // A Popup in the grid does not draw in a cell; its child is shown in a separate
                // overlay when it opens.
                grid.Children.Add(popup);
                context.PushParent(popup);
                popup.Name = "PART_Popup";
                context.AvaloniaNameScope.Register("PART_Popup", popup);
                popup.Bind(Layoutable.MaxHeightProperty, new TemplateBinding(ComboBox.MaxDropDownHeightProperty).ProvideValue());
                popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
                popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
                // TwoWay lets a light-dismiss click close the popup and write false back to
                // IsDropDownOpen, keeping the control and the popup in sync.
                popup.Bind(Popup.IsOpenProperty, new TemplateBinding(ComboBox.IsDropDownOpenProperty) { Mode = BindingMode.TwoWay }.ProvideValue());
                // The popup is positioned relative to the background border instead of the whole
                // grid.
                popup.SetValue(Popup.PlacementTargetProperty, background, BindingPriority.Template);
                popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);

                var popupBorder = new Border();
                popupBorder.BeginInit();
                popup.Child = popupBorder;
                context.PushParent(popupBorder);
                popupBorder.Name = "PopupBorder";
                context.AvaloniaNameScope.Register("PopupBorder", popupBorder);
                // The path reads the templated parent's Bounds and then its Width, so the value
                // changes whenever the ComboBox is resized.
                var minWidthPath = new CompiledBindingPathBuilder()
                    .TemplatedParent()
                    .Property(Visual.BoundsProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Property(new ClrPropertyInfo("Width", o => ((Rect)o).Width, null, typeof(double)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build();
                // Binding MinWidth to that width keeps the drop-down at least as wide as the box;
                // with the 12-pixel side margins a 200-pixel box yields a popup of at least 224
                // pixels.
                popupBorder.Bind(Layoutable.MinWidthProperty, Provide(new CompiledBindingExtension(minWidthPath).ProvideValue, Layoutable.MinWidthProperty));
                // The margins leave room inside the popup for the box shadow, with only 4 pixels
                // at the top so the list sits close under the box.
                popupBorder.SetValue(Layoutable.MarginProperty, new Thickness(12, 4, 12, 12), BindingPriority.Template);
                popupBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                popupBorder.Bind(Border.BackgroundProperty, Provide(new DynamicResourceExtension("BrushGreyscale700").ProvideValue, Border.BackgroundProperty));
                popupBorder.Bind(Border.BorderBrushProperty, Provide(new DynamicResourceExtension("BrushGreyscale600").ProvideValue, Border.BorderBrushProperty));
                popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
                popupBorder.Bind(Border.BoxShadowProperty, Provide(new DynamicResourceExtension("Elevation3").ProvideValue, Border.BoxShadowProperty));
                // The inner clip radius below is 14, which is this 16 minus the 2-pixel border, so
                // the clipped content follows the inside edge of the border.
                popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(16), BindingPriority.Template);
                // An explicit arrow cursor on the popup border replaces any cursor inherited from
                // the templated control.
                popupBorder.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow), BindingPriority.Template);

                var clipBorder = new Border();
                clipBorder.BeginInit();
                popupBorder.Child = clipBorder;
                // Clipping to bounds with the rounded radius keeps scrolled items from painting
                // over the rounded corners.
                clipBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
                clipBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(14), BindingPriority.Template);

                var scrollViewer = new ScrollViewer();
                scrollViewer.BeginInit();
                clipBorder.Child = scrollViewer;
                // Both scroll bar visibilities are read from the templated control, so setting
                // them on the ComboBox controls the list's scroll bars.
                scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var itemsPresenter = new ItemsPresenter();
                itemsPresenter.BeginInit();
                scrollViewer.Content = itemsPresenter;
                itemsPresenter.Name = "PART_ItemsPresenter";
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // The items panel comes from the ItemsControl, so a custom panel set on the
                // ComboBox is used inside the popup.
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                itemsPresenter.EndInit();

                // EndInit runs from the innermost element outwards, so each child finishes
                // initialising before its parent.
                scrollViewer.EndInit();
                clipBorder.EndInit();
                // These four pops undo the pushes for the popup border, the popup, the grid and
                // the root, in reverse order.
                context.PopParent();
                popupBorder.EndInit();
                context.PopParent();
                popup.EndInit();
                context.PopParent();
                grid.EndInit();
                context.PopParent();
                errors.EndInit();

                // The returned root holds the whole tree through its Content.
                return errors;
            }
        }
        #endregion
    }
}
