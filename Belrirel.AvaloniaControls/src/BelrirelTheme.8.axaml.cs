/*
 * Builds the brushes and one control theme that a styles class hands out as resources, with each
 * public Build_ method returning one new object for the service provider it is given. Build_75
 * through Build_93 make fixed-colour brushes: most are pairs of a solid brush and a two-stop
 * gradient that starts on that same colour, built through CreateGradient. Build_94 through
 * Build_103 each pass a different key to BuildResourceBrush, which resolves the colour from
 * resources once, at build time. Build_104 builds a ControlTheme for PageHeader. It uses a context
 * stack whose PushParent and PopParent calls must nest in the same order as the objects being
 * built.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls
{
    public partial class BelrirelTheme : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_17
        {
            /// <summary>
            /// Five stops at uneven offsets (0, 0.18, 0.42, 0.69, 1) with no StartPoint or EndPoint
            /// set, so the brush runs along the library's default gradient direction.
            /// </summary>
            public static object Build_75(global::System.IServiceProvider p)
            {
                return new LinearGradientBrush
                {
                    GradientStops =
                    {
                        new GradientStop(Color.FromUInt32(0xFF8E24AA), 0),
                        new GradientStop(Color.FromUInt32(0xFF9424A5), 0.18),
                        new GradientStop(Color.FromUInt32(0xFFA62298), 0.42),
                        new GradientStop(Color.FromUInt32(0xFFC22181), 0.69),
                        new GradientStop(Color.FromUInt32(0xFFE91E63), 1)
                    }
                };
            }

            /// <summary>
            /// StartPoint (0.5, 0) and EndPoint (0.5, 1) in relative units run the gradient
            /// straight down the middle of whatever it paints, from the top edge to the bottom
            /// edge, whatever its size.
            /// </summary>
            public static object Build_76(global::System.IServiceProvider p)
            {
                return new LinearGradientBrush
                {
                    StartPoint = new RelativePoint(0.5, 0.0, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(0.5, 1.0, RelativeUnit.Relative),
                    GradientStops =
                    {
                        new GradientStop(Color.FromUInt32(0xFF1F1F1F), 0),
                        new GradientStop(Color.FromUInt32(0xFF0D0C0C), 1)
                    }
                };
            }

            /// <summary>
            /// Same vertical top-to-bottom layout as Build_76, with a different pair of stops.
            /// </summary>
            public static object Build_77(global::System.IServiceProvider p)
            {
                return new LinearGradientBrush
                {
                    StartPoint = new RelativePoint(0.5, 0.0, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(0.5, 1.0, RelativeUnit.Relative),
                    GradientStops =
                    {
                        new GradientStop(Color.FromUInt32(0xFF726E8C), 0),
                        new GradientStop(Color.FromUInt32(0xFF363442), 1)
                    }
                };
            }

            /// <summary>
            /// The solid brush from each pair in Build_78 through Build_93 uses the same colour
            /// value as the first stop of the gradient in the method right after it.
            /// </summary>
            public static object Build_78(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF858484) };
            }

            /// <summary>
            /// Paired with Build_78: the gradient starts at the solid brush's colour, so both stay
            /// in step if one value is changed without the other.
            /// </summary>
            public static object Build_79(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF858484, 0xFF3B3B3B);
            }

            public static object Build_80(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF484747) };
            }

            public static object Build_81(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF484747, 0xFF171517);
            }

            public static object Build_82(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF9C3F3C) };
            }

            public static object Build_83(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF9C3F3C, 0xFF630702);
            }

            public static object Build_84(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFFE30F09) };
            }

            public static object Build_85(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFFE30F09, 0xFF7D0805);
            }

            public static object Build_86(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF52834E) };
            }

            public static object Build_87(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF52834E, 0xFF0E3A0C);
            }

            public static object Build_88(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF58FF87) };
            }

            public static object Build_89(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF58FF87, 0xFF228B40);
            }

            public static object Build_90(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF527885) };
            }

            public static object Build_91(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF527885, 0xFF0F303D);
            }

            public static object Build_92(global::System.IServiceProvider p)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF58D7FF) };
            }

            public static object Build_93(global::System.IServiceProvider p)
            {
                return CreateGradient(0xFF58D7FF, 0xFF007498);
            }

            /// <summary>
            /// Build_94 through Build_103 differ only in the resource key. Each call builds a new
            /// brush whose colour is fixed when it is built and does not follow later resource
            /// changes.
            /// </summary>
            public static object Build_94(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "SpadeColor");
            }

            public static object Build_95(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "HeartColor");
            }

            public static object Build_96(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "DiamondColor");
            }

            public static object Build_97(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "ClubColor");
            }

            public static object Build_98(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "ActionColor");
            }

            public static object Build_99(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "ActivePlayer");
            }

            public static object Build_100(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "CashGameColor");
            }

            public static object Build_101(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "MttColor");
            }

            public static object Build_102(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "SpinColor");
            }

            public static object Build_103(global::System.IServiceProvider p)
            {
                return BuildResourceBrush(p, "SngColor");
            }

            /// <summary>
            /// The push and pop calls bracket the theme, then each setter, then the template. While
            /// a value is built, the context's current parent is the object that will hold it.
            /// </summary>
            public static object Build_104(global::System.IServiceProvider p)
            {
                var context = CreateContext(p);
                var theme = new ControlTheme { TargetType = typeof(PageHeader) };
                context.PushParent(theme);

                var background = new Setter { Property = TemplatedControl.BackgroundProperty };
                context.PushParent(background);
                // A dynamic resource rather than a static one, so the header background follows
                // later changes to the SurfaceBrush resource.
                background.Value = new DynamicResourceExtension("SurfaceBrush").ProvideValue(context);
                context.PopParent();
                theme.Setters.Add(background);

                // The value is written as a double literal (40d) because MinHeight is a double
                // property. A boxed int stored in the setter would not be the type the property
                // expects.
                theme.Setters.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 40d });

                var template = new Setter { Property = TemplatedControl.TemplateProperty };
                context.PushParent(template);
                var controlTemplate = new ControlTemplate();
                context.PushParent(controlTemplate);
                // The template content is not built here: Build_105 runs later through the
                // deferred factory, with the captured context, so templated controls get their own
                // content trees.
                controlTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_105, context);
                context.PopParent();
                template.Value = controlTemplate;
                // This pop closes the template setter's push from earlier. It must run before the
                // setter is added and before the final pop of the theme, or later lookups would
                // see the wrong parent.
                context.PopParent();
                theme.Setters.Add(template);

                context.PopParent();
                return theme;
            }

            /// <summary>
            /// Two stops at offsets 0 and 1, for example startColor 0xFF858484 to endColor
            /// 0xFF3B3B3B in Build_79. Like Build_75, it sets no StartPoint or EndPoint, so it uses
            /// the default direction.
            /// </summary>
            private static LinearGradientBrush CreateGradient(uint startColor, uint endColor)
            {
                return new LinearGradientBrush
                {
                    GradientStops =
                    {
                        new GradientStop(Color.FromUInt32(startColor), 0),
                        new GradientStop(Color.FromUInt32(endColor), 1)
                    }
                };
            }

            /// <summary>
            /// Resolves colorKey with a static resource lookup against the provider's context, then
            /// writes the result into a new SolidColorBrush's Color property.
            /// </summary>
            private static SolidColorBrush BuildResourceBrush(global::System.IServiceProvider p, string colorKey)
            {
                var context = CreateContext(p);
                var brush = new SolidColorBrush();
                // Pushing the brush as parent gives the lookup the brush as its target object.
                // PopParent below must balance this call.
                context.PushParent(brush);
                // The target property is set only for the lookup, so the extension knows the value
                // is meant for ColorProperty. It is cleared straight afterwards so the shared
                // context does not carry it into later calls.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                var color = new StaticResourceExtension(colorKey).ProvideValue(context);
                context.ProvideTargetProperty = null;
                // SetValue is given the object returned by the extension as-is; the brush's Color
                // property receives whatever the resource lookup produced.
                brush.SetValue(SolidColorBrush.ColorProperty, color);
                context.PopParent();
                return brush;
            }
        }
    }
}
