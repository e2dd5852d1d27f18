/*
 * Builds the control theme for SolidButton in code, layered on the theme registered for
 * BelrirelButton. Base setters give a purple background and foreground, no border and a template
 * from Build.Build_176. Nested styles keyed by class name then add sizes (s, m, l) and colour
 * variants (primary, secondary, destructive). Each variant also restyles named template parts on
 * focus, pointer-over, press and disabled. Every brush is attached by resource key as a dynamic
 * resource, so it follows resource changes at runtime.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        /// <summary>
        /// The base theme is looked up as a static resource keyed by the BelrirelButton type, so
        /// serviceProvider must reach the resources where that theme is registered; the cast throws
        /// if the value found is not a ControlTheme.
        /// </summary>
        private static ControlTheme BuildSolidButtonTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme(typeof(SolidButton))
            {
                BasedOn = (ControlTheme)new StaticResourceExtension(typeof(BelrirelButton)).ProvideValue(serviceProvider)
            };

            theme.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, "BrushPurple500"));
            theme.Setters.Add(DynamicSetter(TemplatedControl.ForegroundProperty, "BrushPurple050"));
            theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<SolidButton>((_, scope) => Build.Build_176(scope))));

            // Sizes set only a minimum height and horizontal padding, with zero vertical padding:
            // class "m" gives at least 40 high with 24 on the left and right.
            theme.Children.Add(SizeStyle("s", 32, new Thickness(20, 0, 20, 0)));
            theme.Children.Add(SizeStyle("m", 40, new Thickness(24, 0, 24, 0)));
            theme.Children.Add(SizeStyle("l", 48, new Thickness(24, 0, 24, 0)));

            // Primary passes null background and foreground, so it keeps the base Purple500 and
            // Purple050 and adds only its own state brushes.
            theme.Children.Add(VariantStyle("primary", null, null,
                "BrushPurple400", "BrushPurple600", "BrushPurple700"));
            theme.Children.Add(VariantStyle("secondary", "BrushGreyscale600", "BrushGreyscale050",
                "BrushGreyscale400", "BrushGreyscale700", "BrushGreyscale800"));
            theme.Children.Add(VariantStyle("destructive", "BrushError500", "BrushGreyscale050",
                "BrushError400", "BrushError600", "BrushError700"));

            return theme;
        }

        private static Style SizeStyle(string sizeClass, double minHeight, Thickness padding)
        {
            // Nesting() refers to the control the theme is applied to, so this matches a
            // SolidButton that carries the class.
            var style = new Style(x => x.Nesting().Class(sizeClass));
            style.Setters.Add(new Setter(Layoutable.MinHeightProperty, minHeight));
            style.Setters.Add(new Setter(TemplatedControl.PaddingProperty, padding));
            return style;
        }

        private static Style VariantStyle(string variant, string background, string foreground,
            string focusRing, string pointerOver, string pressed)
        {
            var style = new Style(x => x.Nesting().Class(variant));

            // A null key adds no setter, so the inherited value is left in place.
            if (background != null)
            {
                style.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, background));
            }

            if (foreground != null)
            {
                style.Setters.Add(DynamicSetter(TextElement.ForegroundProperty, foreground));
            }

            style.Children.Add(PartStyle(":focus-visible", typeof(Border), "PART_FocusRing",
                DynamicSetter(Border.BorderBrushProperty, focusRing)));
            style.Children.Add(PartStyle(":pointerover", typeof(ContentPresenter), "PART_ContentPresenter",
                DynamicSetter(ContentPresenter.BackgroundProperty, pointerOver)));
            style.Children.Add(PartStyle(":pressed", typeof(ContentPresenter), "PART_ContentPresenter",
                DynamicSetter(ContentPresenter.BackgroundProperty, pressed)));
            // The disabled brushes are the same for every variant.
            style.Children.Add(PartStyle(":disabled", typeof(ContentPresenter), "PART_ContentPresenter",
                DynamicSetter(ContentPresenter.BackgroundProperty, "BrushGreyscale700"),
                DynamicSetter(TextElement.ForegroundProperty, "BrushGreyscale600")));

            return style;
        }

        private static Style PartStyle(string pseudoClass, Type partType, string partName, params Setter[] setters)
        {
            // A class name starting with a colon matches a pseudoclass. The selector then goes
            // into the template to the part with that type and name, for example a pressed primary
            // button's ContentPresenter named PART_ContentPresenter.
            var style = new Style(x => x.Nesting().Class(pseudoClass).Template().OfType(partType).Name(partName));
            foreach (var setter in setters)
            {
                style.Setters.Add(setter);
            }
            return style;
        }

        private static Setter DynamicSetter(AvaloniaProperty property, string resourceKey)
        {
            return new Setter(property, new DynamicResourceExtension(resourceKey));
        }
    }
}
