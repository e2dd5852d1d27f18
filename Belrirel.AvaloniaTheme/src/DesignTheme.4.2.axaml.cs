/*
 * Builds solid-colour brushes whose colour is looked up as a static resource by key. Each public
 * Build method passes one fixed palette key to a single shared helper and returns its result as an
 * object. The helper makes a context from the given provider and pushes the new brush onto it as
 * the current parent. It names the Color property as the lookup target, resolves the key, then
 * clears that target and pops the brush, so the context is left as it was found.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        #pragma warning disable CS1591

        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns a new brush on every call, so callers never share an instance. Because a
            /// static resource is resolved once, the brush keeps the colour found at build time
            /// even if the resource changes later.
            /// </summary>
            private static object BuildColorBrush(IServiceProvider provider, string colorKey)
            {
                var context = CreateContext(provider);
                var brush = new SolidColorBrush();
                // The brush is pushed before the lookup so that resolution runs with the brush as
                // the object being built; the matching pop comes only after its colour is set.
                context.PushParent(brush);
                var colorResource = new StaticResourceExtension(colorKey);
                // The target property is set just for the lookup below so it resolves against the
                // brush's Color property; it is reset to null straight afterwards so the next
                // resolution on this context does not inherit it.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                // Resolves the key given by the caller, for example "ColorOrange800" when called
                // from Build_29.
                var color = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The resolved value goes through the generic property setter as an object.
                brush.SetValue(SolidColorBrush.ColorProperty, color);
                // Restores the parent stack to its state before this call, keeping pushes and pops
                // paired across repeated builds.
                context.PopParent();
                return brush;
            }

            /// <summary>
            /// From here on each method differs only in the key it passes; the orange keys run from
            /// 800 down to 050.
            /// </summary>
            public static object Build_29(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange800");
            }

            public static object Build_30(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange700");
            }

            public static object Build_31(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange600");
            }

            public static object Build_32(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange500");
            }

            public static object Build_33(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange400");
            }

            public static object Build_34(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange300");
            }

            public static object Build_35(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange200");
            }

            public static object Build_36(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange100");
            }

            public static object Build_37(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorOrange050");
            }

            /// <summary>
            /// Greyscale keys follow the same descending order, from 900 down to 050.
            /// </summary>
            public static object Build_38(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale900");
            }

            public static object Build_39(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale800");
            }

            public static object Build_40(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale700");
            }

            public static object Build_41(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale600");
            }

            public static object Build_42(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale500");
            }

            public static object Build_43(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale400");
            }

            public static object Build_44(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale300");
            }

            public static object Build_45(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale200");
            }

            public static object Build_46(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale100");
            }

            public static object Build_47(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorGreyscale050");
            }

            /// <summary>
            /// Neutral keys, again from 900 down to 050.
            /// </summary>
            public static object Build_48(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral900");
            }

            public static object Build_49(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral800");
            }

            public static object Build_50(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral700");
            }

            public static object Build_51(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral600");
            }

            public static object Build_52(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral500");
            }

            public static object Build_53(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral400");
            }

            public static object Build_54(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral300");
            }

            public static object Build_55(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral200");
            }

            public static object Build_56(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral100");
            }

            public static object Build_57(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorNeutral050");
            }

            /// <summary>
            /// The error keys in this set start at 900.
            /// </summary>
            public static object Build_58(IServiceProvider provider)
            {
                return BuildColorBrush(provider, "ColorError900");
            }

            public static object Build_59(IServiceProvider provider)
            {
                // Last of the methods here; it passes "ColorError800", one step below Build_58.
                return BuildColorBrush(provider, "ColorError800");
            }
        }
    }
}
