/*
 * Builds the control theme that styles every MenuItem: base setters for colours, spacing, font and
 * cursor, a template delegated to the owning DesignTheme, and nested styles keyed on the "m" class
 * and on pseudo-classes such as :checked, :selected, :disabled, :header and :separator. Later
 * styles in the theme win over earlier ones when both match and set the same property, so the
 * order of the theme.Add calls matters.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class d
    {
        public static object Build_200(IServiceProvider c)
        {
            // The context is needed twice: to find the owning DesignTheme in the parent stack, and
            // again, captured, inside the separator template.
            var context = CreateContext(c);
            var theme = new ControlTheme(typeof(MenuItem));

            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16.0, 4.0, 16.0, 4.0)));
            // Default minimum height; the "m" class raises it to 40 and the :header style drops it
            // to 0.
            theme.Add(new Setter(Layoutable.MinHeightProperty, 32.0));
            theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
            theme.Add(new Setter(TemplatedControl.FontSizeProperty, 16.0));
            theme.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium));
            theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            // The template is built lazily for each item through the theme's BuildMenuItemTemplate,
            // not once when the theme is created.
            var owner = ((IAvaloniaXamlIlParentStackProvider)context).Parents.OfType<DesignTheme>().First();
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<MenuItem>(owner.BuildMenuItemTemplate)));

            // Opt-in larger size: an item with class "m" gets 8 vertical padding instead of 4 and
            // a minimum height of 40 instead of 32.
            var mediumStyle = new Style(s => s.Nesting().Class("m"));
            mediumStyle.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16.0, 8.0, 16.0, 8.0)));
            mediumStyle.Add(new Setter(Layoutable.MinHeightProperty, 40.0));
            theme.Add(mediumStyle);

            // Makes the template's icon presenter visible only while the item has the :icon
            // pseudo-class.
            var iconStyle = new Style(s => s.Nesting().Class(":icon").Template().OfType<Viewbox>().Name("PART_IconPresenter"));
            iconStyle.Add(new Setter(Visual.IsVisibleProperty, true));
            theme.Add(iconStyle);

            // Selectors.Or lets one setter cover both :toggle and :radio items, showing the same
            // toggle path for either.
            var toggleStyle = new Style(s => Selectors.Or(
                s.Nesting().Class(":toggle").Template().OfType<Path>().Name("PART_ToggleIcon"),
                s.Nesting().Class(":radio").Template().OfType<Path>().Name("PART_ToggleIcon")));
            toggleStyle.Add(new Setter(Visual.IsVisibleProperty, true));
            theme.Add(toggleStyle);

            // Only opacity changes here, so the toggle path stays visible but takes full opacity
            // while the item is checked.
            var checkedStyle = new Style(s => s.Nesting().Class(":checked").Template().OfType<Path>().Name("PART_ToggleIcon"));
            checkedStyle.Add(new Setter(Visual.OpacityProperty, 1.0));
            theme.Add(checkedStyle);

            // Items with no sub-items hide their chevron.
            var emptyStyle = new Style(s => s.Nesting().Class(":empty").Template().OfType<Path>().Name("PART_ChevronPath"));
            emptyStyle.Add(new Setter(Visual.IsVisibleProperty, false));
            theme.Add(emptyStyle);

            var selectedStyle = new Style(s => s.Nesting().Class(":selected").Template().OfType<Border>().Name("PART_LayoutRoot"));
            selectedStyle.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
            theme.Add(selectedStyle);

            // The nested styles use Nesting(), so they apply only to parts of an item that is
            // disabled.
            var disabledStyle = new Style(s => s.Nesting().Class(":disabled"));
            disabledStyle.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)));
            var disabledHeaderStyle = new Style(s => s.Nesting().Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
            disabledHeaderStyle.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabledStyle.Add(disabledHeaderStyle);
            var disabledChevronStyle = new Style(s => s.Nesting().Template().OfType<Path>().Name("PART_ChevronPath"));
            disabledChevronStyle.Add(new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabledStyle.Add(disabledChevronStyle);
            theme.Add(disabledStyle);

            // Added after the selected and "m" styles, so for an item with class "m" that is also
            // a header, padding becomes 16,12,16,4 and the minimum height 0. The root background
            // set here also replaces the selected highlight.
            var headerStyle = new Style(s => s.Nesting().Class(":header"));
            headerStyle.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16.0, 12.0, 16.0, 4.0)));
            headerStyle.Add(new Setter(Layoutable.MinHeightProperty, 0.0));
            headerStyle.Add(new Setter(TemplatedControl.FontSizeProperty, 12.0));
            headerStyle.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
            var headerRootStyle = new Style(s => s.Nesting().Template().OfType<Border>().Name("PART_LayoutRoot"));
            headerRootStyle.Add(new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            headerStyle.Add(headerRootStyle);
            var headerPresenterStyle = new Style(s => s.Nesting().Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
            headerPresenterStyle.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400")));
            headerStyle.Add(headerPresenterStyle);
            theme.Add(headerStyle);

            var separatorStyle = new Style(s => s.Nesting().Class(":separator"));
            // Replaces the whole template rather than adjusting parts of it. The delegate ignores
            // its arguments and calls Build_202 again for each item, reusing the captured context.
            separatorStyle.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<MenuItem>((_, _) => (Control)Build_202(context))));
            theme.Add(separatorStyle);

            // The theme is returned as object, and every nested style is attached only through the
            // theme.Add calls above.
            return theme;
        }
    }
}
