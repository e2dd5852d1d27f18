/*
 * Builds a checkbox control template in code as a two-column grid: a fixed-size rounded box
 * holding a tick glyph on the left, and the control's content on the right. Each part is
 * registered by name in the given name scope. Fixed sizes and shapes are set at template priority,
 * and brushes and other colours come from the control through template bindings. The tick geometry
 * and stroke brush are looked up as theme resources by key, and a missing key leaves that value
 * null.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private Control BuildCheckBoxTemplate(INameScope nameScope)
    {
        var root = new Grid();
        // The grid takes the control's own Background, so the box and the label share one
        // backdrop.
        root.Bind(Panel.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
        // The Auto column is sized to the 22-unit box, and the star column gives the label all
        // remaining width.
        root.ColumnDefinitions = new ColumnDefinitions
        {
            new ColumnDefinition(GridLength.Auto),
            new ColumnDefinition(GridLength.Star)
        };

        var checkBorder = new Border { Name = "PART_CheckBorder" };
        root.Children.Add(checkBorder);
        // Registering the part lets the templated control and styles find it by its PART_ name.
        nameScope.Register("PART_CheckBorder", checkBorder);
        checkBorder.SetValue(Layoutable.WidthProperty, 22d, BindingPriority.Template);
        checkBorder.SetValue(Layoutable.HeightProperty, 22d, BindingPriority.Template);
        checkBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        checkBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(4, 4, 4, 4), BindingPriority.Template);

        var checkGlyph = new Path { Name = "PART_CheckGlyph" };
        checkBorder.Child = checkGlyph;
        nameScope.Register("PART_CheckGlyph", checkGlyph);
        checkGlyph.SetValue(Layoutable.WidthProperty, 10d, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.HeightProperty, 10d, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // A 1.5 stroke is centred on the path's outline, so half of it falls outside the 10x10
        // bounds; turning clipping off keeps those edges visible.
        checkGlyph.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
        // If the key is missing or is not a Geometry, this sets null and no tick is drawn.
        checkGlyph.SetValue(Path.DataProperty, FindStaticResource("BelrirelCheckboxTick") as Geometry, BindingPriority.Template);
        checkGlyph.Bind(Visual.IsVisibleProperty, new TemplateBinding(ToggleButton.IsCheckedProperty));
        // Uniform scaling fits the tick into the 10x10 area whatever the resource's own
        // coordinates, keeping its aspect ratio.
        checkGlyph.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeProperty, FindStaticResource("BrushPurple050") as IBrush, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeThicknessProperty, 1.5d, BindingPriority.Template);

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        root.Children.Add(contentPresenter);
        nameScope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        contentPresenter.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
        contentPresenter.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
        contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
        contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
        // With null Content the presenter is hidden, so a checkbox with no label shows only the
        // box.
        contentPresenter.Bind(
            Visual.IsVisibleProperty,
            new TemplateBinding(ContentControl.ContentProperty)
            {
                Converter = ObjectConverters.IsNotNull
            });
        contentPresenter.Bind(TextElement.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
        // Wrapping lets long labels break across lines within the star column instead of running
        // past it.
        contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        return root;
    }

    /// <summary>
    /// Makes an open V stroke from (2,2) down to (8,8) and back up to (14,2): 12 units wide, 6
    /// deep, with no closing segment.
    /// </summary>
    private static Geometry CreateChevronGeometry()
    {
        return StreamGeometry.Parse("M2,2 L8,8 L14,2");
    }

    /// <summary>
    /// Looks the key up without a theme variant and returns null when TryGetResource finds nothing.
    /// </summary>
    private object FindStaticResource(object key)
    {
        return TryGetResource(key, null, out var value) ? value : null;
    }
}
