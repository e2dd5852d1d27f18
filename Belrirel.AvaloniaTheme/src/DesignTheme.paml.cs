/*
 * Builds theme content in code: a breadcrumb item view and a series of solid brushes made from
 * named color resources. Build_28 returns a new visual tree whose text, content and visibility
 * bind to properties named after IBreadcrumbSource members, so it needs a data context that
 * exposes Context and Name. Build_29 through Build_47 each pass one color key to CreateBrush:
 * purple shades from 900 down to 050, then green shades from 900 down to 100. Every builder takes
 * the caller's service provider, which CreateBrush uses for the resource lookup, and no state is
 * shared between calls.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class Builders
        {
            /// <summary>
            /// Returns the view for one breadcrumb entry: a leading slash, an optional context
            /// prefix with its own slash, and the entry name shown as a link.
            /// </summary>
            public static object Build_28(System.IServiceProvider serviceProvider)
            {
                // The outer and inner panels both use 8.0 spacing, so the gaps stay the same
                // whether or not the context part is shown.
                var root = new StackPanel()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Orientation = Orientation.Horizontal,
                    Spacing = 8.0,
                    Children =
                    {
                        new TextBlock()
                        {
                            // The leading slash has no binding and is always shown. Its foreground
                            // comes from a dynamic resource, so it changes when BrushGreyscale400
                            // is replaced at runtime.
                            VerticalAlignment = VerticalAlignment.Center,
                            Classes =
                            {
                                "breadcrumb-separator"
                            },
                            FontFamily = GlobalFonts.Montserrat,
                            FontWeight = FontWeight.Medium,
                            [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BrushGreyscale400"),
                            Text = "/"
                        },
                        new StackPanel()
                        {
                            VerticalAlignment = VerticalAlignment.Center,
                            [!Avalonia.Visual.IsVisibleProperty] = new Binding(nameof(IBreadcrumbSource.Context)) { Converter = StringConverters.IsNotNullOrEmpty },
                            Orientation = Orientation.Horizontal,
                            Spacing = 8.0,
                            Children =
                            {
                                new TextBlock()
                                {
                                    // This text and the slash after it sit in a panel that is
                                    // visible only while Context is not null or empty. Both
                                    // disappear together, so an empty context leaves just the
                                    // leading slash and the name.
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Classes =
                                    {
                                        "breadcrumb-context"
                                    },
                                    FontFamily = GlobalFonts.Montserrat,
                                    FontWeight = FontWeight.Medium,
                                    [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BrushGreyscale300"),
                                    [!TextBlock.TextProperty] = new Binding(nameof(IBreadcrumbSource.Context))
                                },
                                new TextBlock()
                                {
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Classes =
                                    {
                                        "breadcrumb-context-separator"
                                    },
                                    FontFamily = GlobalFonts.Montserrat,
                                    FontWeight = FontWeight.Medium,
                                    [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BrushGreyscale400"),
                                    Text = "/"
                                }
                            }
                        },
                        new Link()
                        {
                            Classes =
                            {
                                "primary",
                                "breadcrumb-crumb"
                            },
                            [!ContentControl.ContentProperty] = new Binding(nameof(IBreadcrumbSource.Name)),
                            IsUnderlined = false
                        }
                    }
                };
                // A new tree is built on each call. This is needed because an Avalonia control can
                // have only one parent, so one instance cannot be reused across entries.
                return root;
            }

            /// <summary>
            /// Makes a fresh SolidColorBrush from the color stored under colorKey, resolved with
            /// the caller's service provider.
            /// </summary>
            private static object CreateBrush(System.IServiceProvider serviceProvider, string colorKey)
            {
                var brush = new SolidColorBrush();
                // A static resource is resolved once, here, so the returned brush does not follow
                // later changes to that color key.
                var value = new StaticResourceExtension(colorKey).ProvideValue(serviceProvider);
                // Only a Color result is applied. Any other value leaves the brush at its default
                // color instead of failing.
                if (value is Color color)
                {
                    brush.Color = color;
                }
                // The brush is returned even when no color was assigned.
                return brush;
            }

            /// <summary>
            /// The purple series runs from Build_29 to Build_38. Build_29 gives ColorPurple900, and
            /// each following number steps one shade lighter, ending with Build_38 at
            /// ColorPurple050.
            /// </summary>
            public static object Build_29(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple900");
            }

            public static object Build_30(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple800");
            }

            public static object Build_31(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple700");
            }

            public static object Build_32(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple600");
            }

            public static object Build_33(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple500");
            }

            public static object Build_34(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple400");
            }

            public static object Build_35(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple300");
            }

            public static object Build_36(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple200");
            }

            public static object Build_37(System.IServiceProvider serviceProvider)
            {
                // ColorPurple100 is followed by ColorPurple050 in the next builder, so shade names
                // are not always multiples of 100.
                return CreateBrush(serviceProvider, "ColorPurple100");
            }

            public static object Build_38(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorPurple050");
            }

            /// <summary>
            /// The green series follows the same pattern. Build_39 gives ColorGreen900, and each
            /// following number steps one shade lighter.
            /// </summary>
            public static object Build_39(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen900");
            }

            public static object Build_40(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen800");
            }

            public static object Build_41(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen700");
            }

            public static object Build_42(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen600");
            }

            public static object Build_43(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen500");
            }

            public static object Build_44(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen400");
            }

            public static object Build_45(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen300");
            }

            public static object Build_46(System.IServiceProvider serviceProvider)
            {
                return CreateBrush(serviceProvider, "ColorGreen200");
            }

            public static object Build_47(System.IServiceProvider serviceProvider)
            {
                // This is the last builder here, at ColorGreen100. Each call returns a new brush
                // object.
                return CreateBrush(serviceProvider, "ColorGreen100");
            }
        }
    }
}
