/*
 * Builds the Avalonia control theme for IconButton in code rather than XAML, from a service
 * provider that resolves the theme's brush resources. Small local helpers build the selectors and
 * styles: a nesting selector for the styled control, a selector for the templated icon part, and
 * styles for icon size, icon stroke and fixed size classes. The root theme holds the base setters
 * and template. Its child styles add a default icon size, five size classes, and three visual
 * variants ("primary" together with BackButton and CloseButton, "secondary" and "secondary-fill"),
 * each with pointer-over, pressed, disabled and keyboard-focus states.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme
{
    /// <summary>
    /// Returns a complete ControlTheme. Static resources are resolved once against serviceProvider
    /// while this runs, so each brush key must already be reachable from that provider.
    /// </summary>
    private static ControlTheme BuildIconButtonTheme(IServiceProvider serviceProvider)
    {
        // Resolves a resource key once, as StaticResource would in XAML. Later resource changes do
        // not reach these setters, unlike the DynamicResource used for Foreground.
        object? Resource(string key) => new StaticResourceExtension(key).ProvideValue(serviceProvider);

        // A null selector with Nesting() gives the "^" nesting selector. Inside a child style it
        // stands for the enclosing selector, so each nested Self() extends the parent's match
        // instead of starting fresh.
        static Selector Self() => ((Selector?)null).Nesting();

        // Matches the SingleToneSvg named PART_Icon inside the owner's template. These icon styles
        // only take effect if the template content provides such a part.
        static Selector Icon(Selector owner) =>
            owner.Template().OfType(typeof(SingleToneSvg)).Name("PART_Icon");

        // Sets the icon to a square of the given size, for any owner selector such as a size class
        // or a variant combined with a size class.
        static Style IconSize(Selector owner, double size) => new Style
        {
            Selector = Icon(owner),
            Setters =
            {
                new Setter(Layoutable.WidthProperty, size),
                new Setter(Layoutable.HeightProperty, size),
            },
        };

        // Sets the icon's stroke brush when the owner selector matches. A null stroke is passed
        // through as a plain setter value.
        static Style IconStroke(Selector owner, object? stroke) => new Style
        {
            Selector = Icon(owner),
            Setters =
            {
                new Setter(SingleToneSvg.StrokeProperty, stroke),
            },
        };

        // Builds a style for a size class such as "xs". It pins the button to a square of size and
        // can also size the icon inside it.
        static Style SizeClass(string sizeClass, double size, double? iconSize)
        {
            // Width, Height and their Min and Max are all set to size, so neither stretching nor
            // the base MinWidth and MinHeight of 0 can change the square. For example, "touch"
            // gives exactly 44 by 44.
            var style = new Style
            {
                Selector = Self().Class(sizeClass),
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, size),
                    new Setter(Layoutable.HeightProperty, size),
                    new Setter(Layoutable.MinWidthProperty, size),
                    new Setter(Layoutable.MinHeightProperty, size),
                    new Setter(Layoutable.MaxWidthProperty, size),
                    new Setter(Layoutable.MaxHeightProperty, size),
                },
            };

            // A null iconSize adds no icon style, so the icon keeps the default 32 set by the base
            // icon style. "l" relies on this: a 40 button with padding 2 on each side leaves 36,
            // which fits the 32 icon.
            if (iconSize is double icon)
            {
                // The icon style is nested under the class style, so its selector matches only
                // inside buttons with that class. For "xs", 16 minus padding 2 on each side leaves
                // 12, which matches the 12 icon.
                style.Children.Add(IconSize(Self(), icon));
            }

            // The caller places this style among the theme's children, where the nesting selector
            // gets its meaning.
            return style;
        }

        // An ARGB colour whose alpha byte is zero, so it draws nothing. Unlike a null brush, a
        // transparent background still takes part in hit testing, so clicks on empty parts of the
        // button still land on it.
        var transparent = new ImmutableSolidColorBrush(0x00FFFFFFu);

        // FocusAdorner is cleared, so keyboard focus shows only through the border setters of the
        // :focus-visible styles. Foreground uses a dynamic resource so it follows resource changes
        // at run time. The template content comes from BuildIconButtonTemplateContent.
        return new ControlTheme(typeof(IconButton))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, transparent),
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ButtonForeground").ProvideValue(serviceProvider)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(2)),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
                new Setter(Layoutable.MinWidthProperty, 0d),
                new Setter(Layoutable.MinHeightProperty, 0d),
                new Setter(TemplatedControl.BorderBrushProperty, transparent),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                new Setter(Control.FocusAdornerProperty, null),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = BuildIconButtonTemplateContent(serviceProvider),
                }),
            },
            Children =
            {
                new Style
                {
                    // Default icon size and stroke for every IconButton. Size classes, variants
                    // and their states set the same properties through more specific nested
                    // selectors.
                    Selector = Icon(Self()),
                    Setters =
                    {
                        new Setter(Layoutable.WidthProperty, 32d),
                        new Setter(Layoutable.HeightProperty, 32d),
                        new Setter(SingleToneSvg.StrokeProperty, Resource("BrushGreyscale200")),
                    },
                },
                SizeClass("xs", 16d, 12d),
                SizeClass("s", 24d, 20d),
                SizeClass("m", 32d, 24d),
                SizeClass("l", 40d, null),
                SizeClass("touch", 44d, 16d),
                new Style
                {
                    Selector = Selectors.Or(
                        Self().Class("primary"),
                        Self().Is(typeof(BackButton)),
                        Self().Is(typeof(CloseButton))),
                    Children =
                    {
                        IconStroke(Self().Class(":pointerover"), Resource("BrushPurple500")),
                        IconStroke(Self().Class(":pressed"), Resource("BrushPurple700")),
                        IconStroke(Self().Class(":disabled"), Resource("BrushGreyscale700")),
                        new Style
                        {
                            Selector = Self().Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BorderBrushProperty, Resource("BrushGreyscale600")),
                                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class("xs").Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                            },
                        },
                    },
                },
                new Style
                {
                    Selector = Self().Class("secondary"),
                    Children =
                    {
                        new Style
                        {
                            // Nested under the "secondary" style, so this matches a secondary
                            // button under the pointer. Secondary changes the background on hover
                            // and press and leaves the icon stroke as it is, except when disabled.
                            // Its "xs" rules below shrink the corner radius to 4, which suits the
                            // smaller 16 square. On focus, "xs" uses a 1.5 border and zero
                            // padding: 16 minus 1.5 on each side leaves 13, enough for the 12
                            // icon. The "secondary-fill" variant that follows fills the background
                            // with a brush and sets its own icon sizes per size class: 24 for "l",
                            // 20 for "m" and 16 for "s". Its focus state resets the background to
                            // transparent and draws a border instead.
                            Selector = Self().Class(":pointerover"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, Resource("BrushGreyscale700")),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class(":pressed"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, Resource("BrushGreyscale800")),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BorderBrushProperty, Resource("BrushGreyscale600")),
                                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            },
                        },
                        IconStroke(Self().Class(":disabled"), Resource("BrushGreyscale700")),
                        new Style
                        {
                            Selector = Self().Class("xs").Class(":pointerover"),
                            Setters =
                            {
                                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class("xs").Class(":pressed"),
                            Setters =
                            {
                                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class("xs").Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1.5)),
                                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)),
                                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                            },
                        },
                    },
                },
                new Style
                {
                    Selector = Self().Class("secondary-fill"),
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, Resource("BrushPurple500")),
                    },
                    Children =
                    {
                        IconStroke(Self(), Resource("BrushGreyscale050")),
                        new Style
                        {
                            Selector = Self().Class("xs"),
                            Setters =
                            {
                                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)),
                            },
                        },
                        IconSize(Self().Class("l"), 24d),
                        IconSize(Self().Class("m"), 20d),
                        IconSize(Self().Class("s"), 16d),
                        new Style
                        {
                            Selector = Self().Class(":pointerover"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, Resource("BrushGreyscale600")),
                            },
                        },
                        IconStroke(Self().Class(":pointerover"), Resource("BrushGreyscale050")),
                        new Style
                        {
                            Selector = Self().Class(":pressed"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, Resource("BrushGreyscale800")),
                            },
                        },
                        IconStroke(Self().Class(":pressed"), Resource("BrushGreyscale200")),
                        new Style
                        {
                            Selector = Self().Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, transparent),
                                new Setter(TemplatedControl.BorderBrushProperty, Resource("BrushGreyscale600")),
                                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            },
                        },
                        IconStroke(Self().Class(":focus-visible"), Resource("BrushGreyscale200")),
                        new Style
                        {
                            Selector = Self().Class("xs").Class(":focus-visible"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1.5)),
                                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                            },
                        },
                        new Style
                        {
                            Selector = Self().Class(":disabled"),
                            Setters =
                            {
                                new Setter(TemplatedControl.BackgroundProperty, Resource("BrushGreyscale800")),
                            },
                        },
                        IconStroke(Self().Class(":disabled"), Resource("BrushGreyscale600")),
                    },
                },
            },
        };
    }
}
