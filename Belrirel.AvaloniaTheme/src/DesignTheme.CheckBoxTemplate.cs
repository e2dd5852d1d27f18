/*
 * Builds the check box control template in code instead of XAML and registers the tick geometries
 * it draws. The template is a two-column Grid: a 22×22 rounded Border holding a stroked Path
 * glyph, then a ContentPresenter for the label. Each named part is registered in the supplied name
 * scope. The glyph's geometry and stroke brush come from ResolveStaticResource, which searches
 * this theme's resources and then the application's. The tick therefore only appears once
 * "BelrirelCheckboxTick" is reachable by one of those lookups.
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
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private static void AddCheckBoxGeometry(ResourceDictionary resources)
    {
        // Chevron through (2,2), (8,8) and (14,2), stored under the key exactly as spelled.
        resources["CheckDataGeoemtry"] = Avalonia.Media.StreamGeometry.Parse("M2,2 L8,8 L14,2");
        // The tick the checkbox template draws in PART_CheckGlyph.
        resources["BelrirelCheckboxTick"] = Avalonia.Media.StreamGeometry.Parse("M1,5 L4,8 L9,1");
    }

    private Control BuildCheckBoxTemplate(TemplatedControl owner, INameScope scope)
    {
        var root = new Grid();
        // Binding the check box's Background to the Grid lets one brush fill both the box column
        // and the label column.
        root[!Panel.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        // The Auto column sizes to the 22-pixel box, and the star column gives the label all
        // remaining width.
        root.ColumnDefinitions = new ColumnDefinitions
        {
            new ColumnDefinition(GridLength.Auto),
            new ColumnDefinition(new GridLength(1, GridUnitType.Star))
        };

        var checkBorder = new Border { Name = "PART_CheckBorder" };
        root.Children.Add(checkBorder);
        // Registering the part under its name lets template-part lookups by name find this Border.
        scope.Register("PART_CheckBorder", checkBorder);
        // Template priority matches XAML template setters, so a local value set on the part later
        // still takes precedence.
        checkBorder.SetValue(Layoutable.WidthProperty, 22d, BindingPriority.Template);
        checkBorder.SetValue(Layoutable.HeightProperty, 22d, BindingPriority.Template);
        checkBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        checkBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(4), BindingPriority.Template);

        var checkGlyph = new Path { Name = "PART_CheckGlyph" };
        checkBorder.Child = checkGlyph;
        scope.Register("PART_CheckGlyph", checkGlyph);
        checkGlyph.SetValue(Layoutable.WidthProperty, 10d, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.HeightProperty, 10d, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
        checkGlyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // The round caps and the 1.5 stroke can reach past the 10×10 layout box, so clipping is
        // turned off to keep them whole.
        checkGlyph.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
        // The tick spans x 1–9 and y 1–8, so with uniform stretch the scale is min(10/8, 10/7) =
        // 1.25, giving about 10×8.75. A missing key or a non-Geometry value yields null, and no
        // tick is drawn.
        checkGlyph.SetValue(Path.DataProperty, ResolveStaticResource("BelrirelCheckboxTick") as Geometry, BindingPriority.Template);
        // The glyph is shown while IsChecked is true and hidden when it is false.
        checkGlyph[!Visual.IsVisibleProperty] = new TemplateBinding(ToggleButton.IsCheckedProperty);
        checkGlyph.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeProperty, ResolveStaticResource("BrushPurple050") as IBrush, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
        checkGlyph.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        root.Children.Add(contentPresenter);
        scope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        contentPresenter[!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        contentPresenter[!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        // Null content hides the presenter, so a check box without a label shows just the box.
        contentPresenter[!Visual.IsVisibleProperty] = new TemplateBinding(ContentControl.ContentProperty) { Converter = ObjectConverters.IsNotNull };
        contentPresenter[!TextElement.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        return root;
    }

    private object? ResolveStaticResource(string key)
    {
        // Passing no theme variant, the theme's own dictionary is searched first, so its entries
        // win over the application's entries with the same key.
        if (this.TryGetResource(key, null, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.TryGetResource(key, null, out var appValue))
        {
            return appValue;
        }

        // A missing key returns null, and callers' "as" casts turn that into a null geometry or
        // brush.
        return null;
    }
}
