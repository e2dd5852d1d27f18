/*
 * Builds in code the visual tree of a control template: a Panel that holds a bordered chip row and
 * a light-dismiss popup that lists items. Each named element is registered in the INameScope taken
 * from the service provider, so the templated control can find parts such as PART_Popup and
 * PART_ItemsPresenter by name. The chip's look comes from the templated control through
 * TemplateBindings, while theme brushes, the chevron geometry and the shadow come from resource
 * lookups through BindResource. Fixed values are set at Template priority, so local values and
 * pseudo-class style triggers can override them but plain style setters cannot.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Path = Avalonia.Controls.Shapes.Path;
using Shape = Avalonia.Controls.Shapes.Shape;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    private partial class d
    {
        public static object Build_16(IServiceProvider c)
        {
            // The direct cast means a provider that returns no INameScope makes the first Register
            // call throw a NullReferenceException.
            INameScope nameScope = (INameScope)c.GetService(typeof(INameScope));
            // A Panel stacks its children on the same area, so the background Border alone decides
            // the chip's visible size and the popup sits beside it in the tree.
            Panel root = new Panel();

            Border background = new Border();
            root.Children.Add(background);
            background.Name = "PART_Background";
            nameScope.Register("PART_Background", background);
            // MinHeight, padding, brushes, thickness and corner radius all come from the templated
            // control, so styles that target the control restyle the chip without touching this
            // tree.
            background[!Layoutable.MinHeightProperty] = new TemplateBinding(Layoutable.MinHeightProperty);
            background[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            background[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            background[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            background[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            background[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            StackPanel stackPanel = new StackPanel();
            background.Child = stackPanel;
            stackPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.SpacingProperty, 8.0, BindingPriority.Template);

            TextBlock prefixTextBlock = new TextBlock();
            stackPanel.Children.Add(prefixTextBlock);
            prefixTextBlock.Name = "PrefixTextBlock";
            nameScope.Register("PrefixTextBlock", prefixTextBlock);
            prefixTextBlock.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            prefixTextBlock.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
            BindResource(prefixTextBlock, TextBlock.ForegroundProperty, "BrushGreyscale400");
            // IsNotNull only hides the prefix when Prefix is null; a Prefix of "" still counts as
            // visible and keeps its slot in the row.
            prefixTextBlock.Bind(Visual.IsVisibleProperty, new TemplateBinding(SelectChip.PrefixProperty)
            {
                Converter = ObjectConverters.IsNotNull
            }.ProvideValue());
            prefixTextBlock[!TextBlock.TextProperty] = new TemplateBinding(SelectChip.PrefixProperty);

            TextBlock placeholderTextBlock = new TextBlock();
            stackPanel.Children.Add(placeholderTextBlock);
            placeholderTextBlock.Name = "PlaceholderTextBlock";
            nameScope.Register("PlaceholderTextBlock", placeholderTextBlock);
            placeholderTextBlock.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            placeholderTextBlock[!TextBlock.ForegroundProperty] = new TemplateBinding(ComboBox.PlaceholderForegroundProperty);
            // The placeholder shows only while SelectionBoxItem is null. Once an item is selected,
            // the placeholder hides and the ContentControl below renders that item, so the two
            // never show text at the same time.
            placeholderTextBlock.Bind(Visual.IsVisibleProperty, new TemplateBinding(ComboBox.SelectionBoxItemProperty)
            {
                Converter = ObjectConverters.IsNull
            }.ProvideValue());
            placeholderTextBlock[!TextBlock.TextProperty] = new TemplateBinding(ComboBox.PlaceholderTextProperty);

            ContentControl contentPresenter = new ContentControl();
            stackPanel.Children.Add(contentPresenter);
            contentPresenter.Name = "ContentPresenter";
            nameScope.Register("ContentPresenter", contentPresenter);
            contentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // SelectionBoxItem is shown through SelectionBoxItemTemplate. When nothing is
            // selected, the content is null and the control renders nothing.
            contentPresenter[!ContentControl.ContentProperty] = new TemplateBinding(ComboBox.SelectionBoxItemProperty);
            contentPresenter[!ContentControl.ContentTemplateProperty] = new TemplateBinding(ComboBox.SelectionBoxItemTemplateProperty);

            Path dropDownGlyph = new Path();
            stackPanel.Children.Add(dropDownGlyph);
            dropDownGlyph.Name = "DropDownGlyph";
            nameScope.Register("DropDownGlyph", dropDownGlyph);
            // With Stretch.Uniform, the chevron geometry is scaled to fit the 12 by 7 box and
            // keeps its aspect ratio.
            dropDownGlyph.SetValue(Layoutable.WidthProperty, 12.0, BindingPriority.Template);
            dropDownGlyph.SetValue(Layoutable.HeightProperty, 7.0, BindingPriority.Template);
            dropDownGlyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            BindResource(dropDownGlyph, Path.DataProperty, "BelrirelComboBoxChevron");
            // Hit testing is off so that pointer presses on the glyph fall through to the chip.
            // The centred RenderTransformOrigin makes any rotation applied by styles turn the
            // glyph about its middle.
            dropDownGlyph.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
            dropDownGlyph.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
            dropDownGlyph.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
            BindResource(dropDownGlyph, Shape.StrokeProperty, "BrushGreyscale400");
            dropDownGlyph.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
            dropDownGlyph.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
            dropDownGlyph.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);

            Popup popup = new Popup();
            root.Children.Add(popup);
            popup.Name = "PART_Popup";
            nameScope.Register("PART_Popup", popup);
            // MaxDropDownHeight caps the popup's height, and the ScrollViewer inside takes up any
            // list that is taller.
            popup[!Layoutable.MaxHeightProperty] = new TemplateBinding(ComboBox.MaxDropDownHeightProperty);
            popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
            popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
            // TwoWay is needed so that a light dismiss, which closes the popup on an outside
            // click, writes false back to IsDropDownOpen and keeps the control's state in step.
            popup.Bind(Popup.IsOpenProperty, new TemplateBinding(ComboBox.IsDropDownOpenProperty)
            {
                Mode = BindingMode.TwoWay
            }.ProvideValue());
            // Anchoring to the background Border places the popup relative to the chip's drawn
            // edge.
            popup.SetValue(Popup.PlacementTargetProperty, background, BindingPriority.Template);
            popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);

            Border popupBorder = new Border();
            popup.Child = popupBorder;
            popupBorder.Name = "PopupBorder";
            nameScope.Register("PopupBorder", popupBorder);
            // Bounds of the templated control feeds MinWidth, so the list is at least as wide as
            // the chip. For example, a chip 180 wide gives a list at least 180 wide, up to the 360
            // cap set next.
            popupBorder.Bind(Layoutable.MinWidthProperty, new TemplateBinding(Visual.BoundsProperty)
            {
                Converter = new FuncValueConverter<Rect, double>(bounds => bounds.Width)
            }.ProvideValue());
            popupBorder.SetValue(Layoutable.MaxWidthProperty, 360.0, BindingPriority.Template);
            // With the OS shadow hint turned off, this margin leaves empty space around the border
            // inside the popup, where the Elevation3 box shadow can draw.
            popupBorder.SetValue(Layoutable.MarginProperty, new Thickness(12.0, 4.0, 12.0, 12.0), BindingPriority.Template);
            popupBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
            BindResource(popupBorder, Border.BackgroundProperty, "BrushGreyscale700");
            BindResource(popupBorder, Border.BorderBrushProperty, "BrushGreyscale600");
            popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2.0, 2.0, 2.0, 2.0), BindingPriority.Template);
            BindResource(popupBorder, Border.BoxShadowProperty, "Elevation3");
            popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(16.0, 16.0, 16.0, 16.0), BindingPriority.Template);
            // The arrow cursor is set explicitly on the list surface.
            popupBorder.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow), BindingPriority.Template);

            Border clipBorder = new Border();
            popupBorder.Child = clipBorder;
            // The radius of 14 is the outer 16 minus the border thickness of 2, so clipping
            // follows the border's inner edge and scrolled items are cut off at the rounded
            // corners.
            clipBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
            clipBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(14.0, 14.0, 14.0, 14.0), BindingPriority.Template);

            ScrollViewer scrollViewer = new ScrollViewer();
            clipBorder.Child = scrollViewer;
            // Scrollbar visibility comes from the ScrollViewer attached properties set on the
            // templated control, so a user of the control can switch the scrollbars without
            // restyling.
            scrollViewer[!ScrollViewer.HorizontalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty);
            scrollViewer[!ScrollViewer.VerticalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty);

            ItemsPresenter itemsPresenter = new ItemsPresenter();
            scrollViewer.Content = itemsPresenter;
            itemsPresenter.Name = "PART_ItemsPresenter";
            nameScope.Register("PART_ItemsPresenter", itemsPresenter);
            // The panel that lays out the items comes from the control's ItemsPanel.
            itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);

            return root;
        }

        /// <summary>
        /// GetResourceObservable resolves the key from the target's place in the tree and emits
        /// again whenever that resource changes, such as on a theme variant switch. Binding it at
        /// Template priority keeps resource-driven values at the same priority as the SetValue
        /// calls in Build_16.
        /// </summary>
        private static void BindResource(StyledElement target, AvaloniaProperty property, string key)
        {
            target.Bind(property, target.GetResourceObservable(key), BindingPriority.Template);
        }
    }
}
