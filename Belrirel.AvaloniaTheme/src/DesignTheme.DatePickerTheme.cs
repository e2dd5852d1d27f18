/*
 * Builds the control theme for BelrirelDatePicker: a minimum width, a template and nested styles
 * that restyle named template parts by pseudo-class. The template parts FieldText, FieldBorder and
 * ChevronGlyph must exist under those names, or the matching styles apply to nothing.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;
public partial class DesignTheme  : Avalonia.Styling.Styles

{ 
    private ControlTheme BuildDatePickerTheme()
    {
        var theme = new ControlTheme { TargetType = typeof(BelrirelDatePicker) };

        theme.Add(new Setter(Layoutable.MinWidthProperty, 160d));

        // The template is produced by calling BuildDatePickerTemplate when the template is
        // applied.
        theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<BelrirelDatePicker>(BuildDatePickerTemplate)));

        // Dims the field text while the :placeholder pseudo-class is set.
        var placeholderText = new Style(s => s.Nesting().Class(":placeholder").Template().OfType<TextBlock>().Name("FieldText"));
        // Dynamic resources are looked up at runtime, so a brush redefined under the same key is
        // picked up.
        placeholderText.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400")));
        theme.Add(placeholderText);

        var hoverBorder = new Style(s => s.Nesting().Class(":pointerover").Template().OfType<Border>().Name("FieldBorder"));
        hoverBorder.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
        theme.Add(hoverBorder);

        // Uses the same brush as hover, so the border stays highlighted while :open is set, even
        // after the pointer leaves.
        var openBorder = new Style(s => s.Nesting().Class(":open").Template().OfType<Border>().Name("FieldBorder"));
        openBorder.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
        theme.Add(openBorder);

        var openChevron = new Style(s => s.Nesting().Class(":open").Template().OfType<Avalonia.Controls.Shapes.Path>().Name("ChevronGlyph"));
        var rotation = new RotateTransform();
        // Rotating 180 degrees flips the chevron.
        rotation.SetValue(RotateTransform.AngleProperty, 180d, BindingPriority.Template);
        openChevron.Add(new Setter(Visual.RenderTransformProperty, rotation));
        theme.Add(openChevron);

        var disabledBorder = new Style(s => s.Nesting().Class(":disabled").Template().OfType<Border>().Name("FieldBorder"));
        // Only FieldBorder is faded, not the whole control.
        disabledBorder.Add(new Setter(Visual.OpacityProperty, 0.5));
        theme.Add(disabledBorder);

        return theme;
    }
}
