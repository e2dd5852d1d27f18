/*
 * Turns named status colors into SolidColorBrush resources for the theme. Each Build_ method
 * passes one color key to BuildBrush. BuildBrush resolves that key as a static resource through
 * the caller's service provider, then copies or binds the result into a new brush. The keys run
 * from the 900 step to the 050 step of the error, success and warning ramps, then the 900 step of
 * the info ramp. Each lookup therefore depends on the matching color resource being reachable
 * through the provider passed in as sp.
 */
namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class ResourceBuilders
        {
            /// <summary>
            /// Creates a fresh brush on every call, so no two calls return the same brush instance.
            /// The color lookup happens through sp each time the method runs; nothing is cached
            /// here.
            /// </summary>
            private static object BuildBrush(global::System.IServiceProvider sp, string colorKey)
            {
                var brush = new Avalonia.Media.SolidColorBrush();
                // StaticResourceExtension looks up the key in the context that sp describes. The
                // switch below handles the result according to its runtime type.
                var value = new Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(colorKey).ProvideValue(sp);
                switch (value)
                {
                    // A plain Color is copied once, so the brush keeps that value even if the
                    // resource changes later.
                    case Avalonia.Media.Color color:
                        brush.Color = color;
                        break;
                    // When the lookup yields a binding instead of a color, the brush's Color
                    // property is bound to it, so the brush follows the bound value.
                    case Avalonia.Data.IBinding binding:
                        brush.Bind(Avalonia.Media.SolidColorBrush.ColorProperty, binding);
                        break;
                }
                // A result that is neither a Color nor a binding matches no case, so the brush
                // comes back with its default color and no error is raised.
                return brush;
            }

            /// <summary>
            /// Error ramp, from step 900 down to 050. For example, Build_79 returns a brush whose
            /// Color comes from "ColorError900".
            /// </summary>
            public static object Build_79(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError900");
            public static object Build_80(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError800");
            public static object Build_81(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError700");
            public static object Build_82(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError600");
            public static object Build_83(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError500");
            public static object Build_84(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError400");
            public static object Build_85(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError300");
            public static object Build_86(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError200");
            public static object Build_87(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError100");
            public static object Build_88(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorError050");
            /// <summary>
            /// Success ramp, in the same 900-to-050 order, with numbering continuing at Build_89.
            /// </summary>
            public static object Build_89(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess900");
            public static object Build_90(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess800");
            public static object Build_91(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess700");
            public static object Build_92(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess600");
            public static object Build_93(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess500");
            public static object Build_94(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess400");
            public static object Build_95(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess300");
            public static object Build_96(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess200");
            public static object Build_97(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess100");
            public static object Build_98(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorSuccess050");
            /// <summary>
            /// Warning ramp follows in the same order, from Build_99 through Build_108.
            /// </summary>
            public static object Build_99(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning900");
            public static object Build_100(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning800");
            public static object Build_101(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning700");
            public static object Build_102(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning600");
            public static object Build_103(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning500");
            public static object Build_104(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning400");
            public static object Build_105(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning300");
            public static object Build_106(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning200");
            public static object Build_107(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning100");
            public static object Build_108(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorWarning050");
            /// <summary>
            /// Builds the info ramp's 900 step, resolved the same way as every brush above.
            /// </summary>
            public static object Build_109(global::System.IServiceProvider sp)
            => BuildBrush(sp, "ColorInfo900");
        }
    }
}
