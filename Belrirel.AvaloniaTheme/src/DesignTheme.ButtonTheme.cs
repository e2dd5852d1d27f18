/*
 * Builds the Avalonia control theme that styles every Button using this design theme. One builder
 * method puts it together as a single tree: base setters on the Button, size classes ("l", "m",
 * "s", "xs") that change height, corner radius and padding, and state styles keyed to
 * pseudo-classes that restyle the Border named PART_Border inside the template. Colours come from
 * dynamic resource keys, so they follow resource changes at runtime. The one exception is the glow
 * for the checked/selected state, which is read once from a static resource while the theme is
 * built. State styles are listed so that later, narrower entries override earlier ones for the
 * same property.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class Builders
    {
        /// <summary>
        /// Builds a fresh ControlTheme on each call and returns it as object. The serviceProvider
        /// is used twice: once to build the template content, and once to resolve the "GlowMedium"
        /// static resource at build time, so that resource must be reachable from this provider
        /// when the method runs.
        /// </summary>
        public static object BuildButtonTheme(IServiceProvider serviceProvider)
        {
            // The base setters apply to every Button with no size class: 14pt medium Montserrat, a
            // 2px border, 12px radius and padding, and a 48px minimum height. The button is
            // left-aligned in its slot with its content centred inside it. The focus adorner is
            // set to null, so keyboard focus is shown only by the ":focus-visible" border style
            // further down. The hand cursor is swapped for an arrow when the button is disabled.
            var theme = new ControlTheme
            {
                TargetType = typeof(Button),
                Setters =
                {
                    new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TemplatedControl.FontSizeProperty, 14.0),
                    new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium),

                    new Setter(
                        TemplatedControl.ForegroundProperty,
                        new DynamicResourceExtension("BrushGreyscale050")),

                    new Setter(
                        TemplatedControl.BackgroundProperty,
                        new DynamicResourceExtension("BrushGreyscale700")),

                    new Setter(
                        TemplatedControl.BorderBrushProperty,
                        new DynamicResourceExtension("BrushGreyscale600")),

                    new Setter(
                        TemplatedControl.BorderThicknessProperty,
                        new Thickness(2.0)),

                    new Setter(
                        TemplatedControl.CornerRadiusProperty,
                        new CornerRadius(12.0)),

                    new Setter(
                        TemplatedControl.PaddingProperty,
                        new Thickness(12)),

                    new Setter(
                        Layoutable.MinHeightProperty,
                        48.0),

                    new Setter(
                        Layoutable.HorizontalAlignmentProperty,
                        HorizontalAlignment.Left),

                    new Setter(
                        ContentControl.HorizontalContentAlignmentProperty,
                        HorizontalAlignment.Center),

                    new Setter(
                        ContentControl.VerticalContentAlignmentProperty,
                        VerticalAlignment.Center),

                    new Setter(
                        InputElement.CursorProperty,
                        new Cursor(StandardCursorType.Hand)),

                    new Setter(
                        Control.FocusAdornerProperty,
                        null),

                    new Setter(
                        TemplatedControl.TemplateProperty,
                        new ControlTemplate
                        {
                            Content = CreateButtonTemplateContent(serviceProvider)
                        }),
                },

                Children =
                {
                    new Style(x => x.Nesting().Class("l"))
                    {
                        // "l" repeats the base values exactly. Adding the class changes nothing on
                        // a default button, but it lets a caller state the large size explicitly.
                        // The four size classes set the same three properties, and Thickness here
                        // is (left, top, right, bottom). For example, "s" gives a 32px minimum
                        // height, an 8px radius and 10px horizontal with 7px vertical padding.
                        Setters =
                        {
                            new Setter(Layoutable.MinHeightProperty, 48.0),
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(12.0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 12.0, 12.0, 12.0)),
                        }
                    },

                    new Style(x => x.Nesting().Class("m"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.MinHeightProperty, 40.0),
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10.0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 10.0, 12.0, 10.0)),
                        }
                    },

                    new Style(x => x.Nesting().Class("s"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.MinHeightProperty, 32.0),
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8.0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(10.0, 7.0, 10.0, 7.0)),
                        }
                    },

                    new Style(x => x.Nesting().Class("xs"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.MinHeightProperty, 0.0),
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8.0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(8.0, 4.0, 8.0, 4.0)),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class(":pointerover")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // Hover applies only while the button is neither checked nor selected, so
                        // the highlight of the checked state below stays in place under the
                        // pointer. 0x00FFFFFF is an ARGB value with zero alpha, so the border
                        // keeps its width but is drawn transparent. These styles target
                        // PART_Border, so they match nothing unless the template built by
                        // CreateButtonTemplateContent has a Border with that name.
                        Setters =
                        {
                            new Setter(
                                Border.BackgroundProperty,
                                new DynamicResourceExtension("BrushGreyscale600")),

                            new Setter(
                                Border.BorderBrushProperty,
                                new ImmutableSolidColorBrush(0x00FFFFFF)),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class("xs").Class(":pointerover")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // This comes after the general hover style and matches the same elements
                        // plus the "xs" class, so its border brush wins. An xs button therefore
                        // keeps a visible Greyscale500 border on hover, while its background still
                        // comes from the general hover style.
                        Setters =
                        {
                            new Setter(
                                Border.BorderBrushProperty,
                                new DynamicResourceExtension("BrushGreyscale500")),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class(":pressed")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // Declared after the hover style, so while a button is both hovered and
                        // pressed, the pressed background (Greyscale500) wins over the hover
                        // background (Greyscale600).
                        Setters =
                        {
                            new Setter(
                                Border.BackgroundProperty,
                                new DynamicResourceExtension("BrushGreyscale500")),

                            new Setter(
                                Border.BorderBrushProperty,
                                new ImmutableSolidColorBrush(0x00FFFFFF)),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class("xs").Class(":pressed")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // Same pattern as the xs hover override: a pressed xs button keeps a
                        // Greyscale500 border instead of the transparent one set by the general
                        // pressed style.
                        Setters =
                        {
                            new Setter(
                                Border.BorderBrushProperty,
                                new DynamicResourceExtension("BrushGreyscale500")),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class(":focus-visible")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // Keyboard focus thickens the border to 4px with a lighter brush. Checked
                        // and selected buttons are excluded, so their purple 2px border is not
                        // replaced while focused.
                        Setters =
                        {
                            new Setter(
                                Border.BorderBrushProperty,
                                new DynamicResourceExtension("BrushGreyscale400")),

                            new Setter(Border.BorderThicknessProperty, new Thickness(4.0)),
                        }
                    },

                    new Style(x => x
                        .Nesting().Class("xs").Class(":focus-visible")
                        .Not(y => y.Class(":checked"))
                        .Not(y => y.Class("selected"))
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        // Only the thickness is overridden for xs. The Greyscale400 brush still
                        // comes from the general focus style, because both styles match, so an xs
                        // button shows focus by colour alone at its normal 2px width.
                        Setters =
                        {
                            new Setter(Border.BorderThicknessProperty, new Thickness(2.0)),
                        }
                    },

                    new Style(x => Selectors.Or(
                        x.Nesting().Class(":checked")
                            .Not(y => y.Class(":disabled"))
                            .Template().OfType<Border>().Name("PART_Border"),
                        x.Nesting().Class("selected")
                            .Not(y => y.Class(":disabled"))
                            .Template().OfType<Border>().Name("PART_Border")))
                    {
                        // Selectors.Or lets the ":checked" pseudo-class and the "selected" style
                        // class share one look, and both branches exclude ":disabled". The hover,
                        // pressed and focus styles all exclude these two states, so while a button
                        // is enabled and checked or selected, these setters are the only state
                        // styling on PART_Border. The box shadow is a value resolved once here
                        // rather than a dynamic reference, so later changes to "GlowMedium" do not
                        // reach themes that are already built.
                        Setters =
                        {
                            new Setter(
                                Border.BackgroundProperty,
                                new DynamicResourceExtension("BrushGreyscale700")),

                            new Setter(
                                Border.BorderBrushProperty,
                                new DynamicResourceExtension("BrushPurple500")),

                            new Setter(Border.BorderThicknessProperty, new Thickness(2.0)),

                            new Setter(
                                Border.BoxShadowProperty,
                                new StaticResourceExtension("GlowMedium").ProvideValue(serviceProvider)),
                        }
                    },

                    new Style(x => x.Nesting().Class(":disabled"))
                    {
                        Setters =
                        {
                            new Setter(
                                TemplatedControl.ForegroundProperty,
                                new DynamicResourceExtension("BrushGreyscale500")),

                            new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                        },

                        Children =
                        {
                            new Style(x => x
                                .Nesting()
                                .Template().OfType<Border>().Name("PART_Border"))
                            {
                                // The nested style resolves to the disabled button's PART_Border.
                                // It resets the background to Greyscale700 and makes the border
                                // transparent, so a disabled button looks flat. The foreground set
                                // above turns its text Greyscale500.
                                Setters =
                                {
                                    new Setter(
                                        Border.BackgroundProperty,
                                        new DynamicResourceExtension("BrushGreyscale700")),

                                    new Setter(
                                        Border.BorderBrushProperty,
                                        new ImmutableSolidColorBrush(0x00FFFFFF)),
                                }
                            }
                        }
                    },

                    new Style(x => x
                        .Nesting().Class("xs").Class(":disabled")
                        .Template().OfType<Border>().Name("PART_Border"))
                    {
                        Setters =
                        {
                            new Setter(
                                Border.BorderBrushProperty,
                                new DynamicResourceExtension("BrushGreyscale600")),
                        }
                    },
                }
            };

            // The theme is handed back as object, and the caller decides where to register it.
            // Nothing here caches it, so every call allocates a new tree of styles, setters and
            // template.
            return theme;
        }
    }
}
