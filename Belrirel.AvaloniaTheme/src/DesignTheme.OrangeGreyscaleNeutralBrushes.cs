/*
 * Creates solid-color brushes from named color resources for the design theme's resource builders.
 * Each public Build method passes one fixed color key to CreateBrush, which resolves that key
 * through the supplied service provider and wraps the resulting Color in a new SolidColorBrush.
 * The methods share no state, so every call builds a separate brush. The provider must be able to
 * reach a resource with the requested key for the brush to get its intended color.
 */
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    private partial class ResourceBuilders
    {
        /// <summary>
        /// The result is typed object so these builders can be used wherever an untyped resource
        /// value is expected; the value is always a SolidColorBrush.
        /// </summary>
        private static object CreateBrush(System.IServiceProvider services, string colorKey)
        {
            // The brush is created before the lookup so that a brush is returned even when the key
            // does not resolve to a Color.
            var brush = new SolidColorBrush();
            // A StaticResourceExtension built from the key resolves it once, here, against the
            // resources reachable through services; ProvideValue returns object, so the type has
            // to be checked before use.
            var color = new StaticResourceExtension(colorKey).ProvideValue(services);
            // Any result that is not a Color is ignored, and the brush keeps its default color
            // rather than failing.
            if (color is Color value)
            {
                brush.Color = value;
            }
            // The same brush instance is returned whether or not the color was assigned.
            return brush;
        }

        /// <summary>
        /// Each builder maps to exactly one key; for example, BuildGreen050Brush looks up
        /// "ColorGreen050" and returns a brush painted with that color.
        /// </summary>
        public static object BuildGreen050Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreen050");

        /// <summary>
        /// The orange builders follow the same pattern, running from step 900 down to 050, each
        /// shade needing its own color resource.
        /// </summary>
        public static object BuildOrange900Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange900");

        public static object BuildOrange800Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange800");

        public static object BuildOrange700Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange700");

        public static object BuildOrange600Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange600");

        public static object BuildOrange500Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange500");

        public static object BuildOrange400Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange400");

        public static object BuildOrange300Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange300");

        public static object BuildOrange200Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange200");

        public static object BuildOrange100Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange100");

        public static object BuildOrange050Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorOrange050");

        /// <summary>
        /// The greyscale builders repeat the same ten steps, each reading the matching
        /// "ColorGreyscale" key.
        /// </summary>
        public static object BuildGreyscale900Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale900");

        public static object BuildGreyscale800Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale800");

        public static object BuildGreyscale700Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale700");

        public static object BuildGreyscale600Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale600");

        public static object BuildGreyscale500Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale500");

        public static object BuildGreyscale400Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale400");

        public static object BuildGreyscale300Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale300");

        public static object BuildGreyscale200Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale200");

        public static object BuildGreyscale100Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale100");

        public static object BuildGreyscale050Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorGreyscale050");

        /// <summary>
        /// The neutral builders repeat the same ten steps with "ColorNeutral" keys.
        /// </summary>
        public static object BuildNeutral900Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral900");

        public static object BuildNeutral800Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral800");

        public static object BuildNeutral700Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral700");

        public static object BuildNeutral600Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral600");

        public static object BuildNeutral500Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral500");

        public static object BuildNeutral400Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral400");

        public static object BuildNeutral300Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral300");

        public static object BuildNeutral200Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral200");

        public static object BuildNeutral100Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral100");

        /// <summary>
        /// The last neutral step behaves like the others: a missing or non-Color "ColorNeutral050"
        /// still yields a brush, only without that color.
        /// </summary>
        public static object BuildNeutral050Brush(System.IServiceProvider services) => CreateBrush(services, @"ColorNeutral050");
    }
}
