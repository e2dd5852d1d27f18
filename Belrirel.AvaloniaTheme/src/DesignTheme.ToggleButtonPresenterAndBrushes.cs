/*
 * Builds objects for a templated control's look: a content presenter whose padding, alignment,
 * border, content and text settings follow the templated parent, a solid brush with a fixed color,
 * and two top-to-bottom gradient brushes. Each method takes a service provider and returns a new
 * object. Only the gradient builders use the provider, to resolve their stop colors as dynamic
 * resources.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class d
    {
        public static object Build_213(IServiceProvider serviceProvider)
        {
            var presenter = new ContentPresenter();
            // Setting the name and bindings between BeginInit and EndInit lets the presenter
            // finish initializing once, with all values in place.
            presenter.BeginInit();
            // Code that looks up the presenter by this name will not find it if the name changes.
            presenter.Name = "PART_ContentPresenter";
            // The `!` indexer turns the property into a binding target, so each TemplateBinding
            // makes the presenter track the parent's value, such as Padding, whenever it changes.
            presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            presenter[!ContentPresenter.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            presenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
            presenter[!ContentPresenter.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
            // These TextElement properties are inherited, so text inside the presented content
            // picks up the parent's font and foreground unless it sets its own.
            presenter[!TextElement.FontFamilyProperty] = new TemplateBinding(TemplatedControl.FontFamilyProperty);
            presenter[!TextElement.FontSizeProperty] = new TemplateBinding(TemplatedControl.FontSizeProperty);
            presenter[!TextElement.FontWeightProperty] = new TemplateBinding(TemplatedControl.FontWeightProperty);
            presenter[!TextElement.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            presenter.EndInit();
            return presenter;
        }
        public static object Build_214(IServiceProvider serviceProvider)
        {
            var brush = new SolidColorBrush();
            // FromUInt32 reads the number as a packed ARGB value, with alpha in the highest byte.
            brush.Color = Color.FromUInt32(4280624433);
            return brush;
        }
        public static object Build_215(IServiceProvider serviceProvider)
        {
            var brush = new LinearGradientBrush();
            // Relative points scale with the brush's bounds: from (0,0) to (0,1) runs top to
            // bottom, so on a 40-pixel-tall area offset 0.5 falls at 20 pixels.
            brush.StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative);
            brush.EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative);
            var topStop = new GradientStop();
            topStop.Offset = 0;
            // A dynamic resource binding recolors the stop when the named resource changes, and
            // the service provider supplies the context for the lookup.
            topStop.Bind(GradientStop.ColorProperty, new DynamicResourceExtension("ColorGreyscale600").ProvideValue(serviceProvider));
            brush.GradientStops.Add(topStop);
            var bottomStop = new GradientStop();
            bottomStop.Offset = 1;
            bottomStop.Bind(GradientStop.ColorProperty, new DynamicResourceExtension("ColorGreyscale900").ProvideValue(serviceProvider));
            brush.GradientStops.Add(bottomStop);
            return brush;
        }
        public static object Build_216(IServiceProvider serviceProvider)
        {
            var brush = new LinearGradientBrush();
            brush.StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative);
            brush.EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative);
            var topStop = new GradientStop();
            topStop.Offset = 0;
            // Uses the same two-stop pattern as Build_215, with other greyscale resources.
            topStop.Bind(GradientStop.ColorProperty, new DynamicResourceExtension("ColorGreyscale300").ProvideValue(serviceProvider));
            brush.GradientStops.Add(topStop);
            var bottomStop = new GradientStop();
            bottomStop.Offset = 1;
            bottomStop.Bind(GradientStop.ColorProperty, new DynamicResourceExtension("ColorGreyscale700").ProvideValue(serviceProvider));
            brush.GradientStops.Add(bottomStop);
            return brush;
        }
    }
}
