/*
 * Turns palette color resources into solid brushes: each public Build…Brush method passes one
 * fixed key to CreateBrush, which resolves that key as a static resource through the supplied
 * service provider and puts the resulting Color into a new SolidColorBrush. The keys follow the
 * pattern Color, then a status family (Error, Success, Warning or Info), then a shade number. No
 * state is shared between calls, and each call returns a separate brush instance, so changing one
 * returned brush does not affect the others.
 */
using System;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class PaletteBrushes
    {
        /// <summary>
        /// The serviceProvider must be able to resolve colorKey as a static resource, because the
        /// lookup goes through StaticResourceExtension rather than a direct dictionary read.
        /// </summary>
        private static SolidColorBrush CreateBrush(IServiceProvider serviceProvider, string colorKey)
        {
            // A fresh brush is created before the lookup, so a brush is still returned when the
            // resource is not a Color.
            var brush = new SolidColorBrush();
            // ProvideValue gives back a plain object, and its type depends on what was stored
            // under colorKey.
            object value = new StaticResourceExtension(colorKey).ProvideValue(serviceProvider);
            // The Color is copied only on an exact type match. A brush, string or other value
            // stored under the key leaves the brush at its default color without raising an error.
            if (value is Color color)
                brush.Color = color;
            // The brush is returned even when no color was applied, so callers cannot tell a
            // matched key from a mismatched one by the result alone.
            return brush;
        }

        /// <summary>
        /// For example, BuildError700Brush looks up "ColorError700". If that resource holds a
        /// Color, the returned brush paints with it; otherwise the brush keeps its default color.
        /// The return type is object rather than SolidColorBrush.
        /// </summary>
        public static object BuildError700Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError700");

        public static object BuildError600Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError600");

        public static object BuildError500Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError500");

        public static object BuildError400Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError400");

        public static object BuildError300Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError300");

        public static object BuildError200Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError200");

        public static object BuildError100Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError100");

        public static object BuildError050Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorError050");

        public static object BuildSuccess900Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess900");

        public static object BuildSuccess800Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess800");

        public static object BuildSuccess700Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess700");

        public static object BuildSuccess600Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess600");

        public static object BuildSuccess500Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess500");

        public static object BuildSuccess400Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess400");

        public static object BuildSuccess300Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess300");

        public static object BuildSuccess200Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess200");

        public static object BuildSuccess100Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess100");

        public static object BuildSuccess050Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorSuccess050");

        /// <summary>
        /// The Warning factories use the same lookup as the Error and Success ones, with keys from
        /// ColorWarning900 down to ColorWarning050.
        /// </summary>
        public static object BuildWarning900Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning900");

        public static object BuildWarning800Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning800");

        public static object BuildWarning700Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning700");

        public static object BuildWarning600Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning600");

        public static object BuildWarning500Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning500");

        public static object BuildWarning400Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning400");

        public static object BuildWarning300Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning300");

        public static object BuildWarning200Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning200");

        public static object BuildWarning100Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning100");

        public static object BuildWarning050Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorWarning050");

        /// <summary>
        /// The Info family here covers only the shades 900, 800 and 700.
        /// </summary>
        public static object BuildInfo900Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorInfo900");

        public static object BuildInfo800Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorInfo800");

        public static object BuildInfo700Brush(IServiceProvider serviceProvider) => CreateBrush(serviceProvider, "ColorInfo700");
    }
}
