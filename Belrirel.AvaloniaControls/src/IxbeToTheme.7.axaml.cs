/*
 * Builds pieces of a style set in code: a progress track template, a badge control theme with its
 * image template, two font families, and solid brushes made from theme color resources. Each
 * Build_ method takes an optional service provider and returns a new object typed as object.
 * Name-scope registration happens only when the provider supplies an INameScope, and font base
 * URIs come from an IUriContext when one is present. Build_32 builds its template image through
 * Build_33, and the badge styles target that image by its PART_Image name.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Avalonia.Styling.Styles
    {
        private partial class bt
        {
            /// <summary>
            /// Returns a rounded track Border holding a PART_Fill Border, whose width on screen is
            /// set by a horizontal scale transform rather than by layout.
            /// </summary>
            public static object Build_31(IServiceProvider serviceProvider)
            {
                var track = new Border();
                track.Bind(Layoutable.HeightProperty, new TemplateBinding(Layoutable.HeightProperty));
                track.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                track.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                // Clipping keeps the scaled fill inside the track's rounded corners.
                track.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);

                var fill = new Border { Name = "PART_Fill" };
                track.Child = fill;
                (serviceProvider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Fill", fill);
                // The fill color comes from the templated control's ProgressTracker.ProgressBrush,
                // separate from the track background.
                fill.Bind(Border.BackgroundProperty, new TemplateBinding(ProgressTracker.ProgressBrushProperty));
                fill.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                // Relative origin (0, 0.5) anchors scaling at the left edge, so ScaleX 0.25 on a
                // 200px-wide fill shows only its left 50px.
                fill.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0, 0.5, RelativeUnit.Relative), BindingPriority.Template);

                var scale = new ScaleTransform();
                // ScaleX starts at 0, so the fill is invisible until some other value replaces
                // this Template-priority one.
                scale.SetValue(ScaleTransform.ScaleXProperty, 0d, BindingPriority.Template);
                // Each later change to ScaleX is animated over 200 ms instead of jumping.
                scale.SetValue(Animatable.TransitionsProperty, new Transitions
                {
                    new DoubleTransition
                    {
                        Property = ScaleTransform.ScaleXProperty,
                        Duration = TimeSpan.FromMilliseconds(200)
                    }
                }, BindingPriority.Template);
                fill.SetValue(Visual.RenderTransformProperty, scale, BindingPriority.Template);

                return track;
            }

            public static object Build_32(IServiceProvider serviceProvider)
            {
                // Control theme for AccessBadge: a fixed-height, templated image whose source
                // depends on pseudoclasses.
                var theme = new ControlTheme(typeof(AccessBadge));
                theme.Setters.Add(new Setter(Layoutable.HeightProperty, 18d));
                // The badge ignores pointer hit testing, so input passes to whatever lies beneath
                // it.
                theme.Setters.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, nameScope) =>
                {
                    // Build_33 gets a null provider, so its own registration is skipped and the
                    // image is registered here in the template's name scope instead.
                    var image = (Image)Build_33(null);
                    image.RegisterInNameScope(nameScope);
                    return image;
                })));

                // The "m" style class raises the height from 18 to 24.
                var medium = new Style(x => x.Nesting().Class("m"));
                medium.Setters.Add(new Setter(Layoutable.HeightProperty, 24d));
                theme.Children.Add(medium);

                // When the :pro pseudoclass is set, the templated PART_Image shows
                // SvgCache.ProChip.
                var pro = new Style(x => x.Nesting().Class(":pro").Template().OfType(typeof(Image)).Name("PART_Image"));
                pro.Setters.Add(new Setter(Image.SourceProperty, SvgCache.ProChip));
                theme.Children.Add(pro);

                // The :max pseudoclass selects SvgCache.MaxChip the same way.
                var max = new Style(x => x.Nesting().Class(":max").Template().OfType(typeof(Image)).Name("PART_Image"));
                max.Setters.Add(new Setter(Image.SourceProperty, SvgCache.MaxChip));
                theme.Children.Add(max);

                return theme;
            }

            public static object Build_33(IServiceProvider serviceProvider)
            {
                // The PART_Image name must match the name used by the :pro and :max selectors in
                // Build_32, or their sources will not apply.
                var image = new Image { Name = "PART_Image" };
                (serviceProvider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Image", image);
                // Uniform stretch keeps the chip's aspect ratio while it fits the badge height.
                image.SetValue(Image.StretchProperty, Stretch.Uniform, BindingPriority.Template);
                return image;
            }

            public static object Build_34(IServiceProvider serviceProvider)
            {
                // BaseUri is null when there is no provider or IUriContext; the font URI below is
                // absolute either way.
                var baseUri = (serviceProvider?.GetService(typeof(IUriContext)) as IUriContext)?.BaseUri;
                // The fragment after # names the family to find among the fonts under that folder.
                return new FontFamily(baseUri, "avares://Belrirel.AvaloniaTheme/Assets/Fonts#Montserrat");
            }

            public static object Build_35(IServiceProvider serviceProvider)
            {
                var baseUri = (serviceProvider?.GetService(typeof(IUriContext)) as IUriContext)?.BaseUri;
                // Here the URI points at one font file, and the fragment picks the Space Mono
                // family inside it.
                return new FontFamily(baseUri, "avares://Belrirel.AvaloniaTheme/Assets/Fonts/SpaceMono-Bold.ttf#Space Mono");
            }

            /// <summary>
            /// Build_36 through Build_55 each return a new brush for one color resource key, all
            /// through CreateResourceBrush.
            /// </summary>
            public static object Build_36(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "ForegroundColor");

            public static object Build_37(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "PrimaryColor");

            public static object Build_38(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnPrimaryColor");

            public static object Build_39(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "PrimaryContainerColor");

            public static object Build_40(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnPrimaryContainerColor");

            public static object Build_41(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "SecondaryColor");

            public static object Build_42(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnSecondaryColor");

            public static object Build_43(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "SecondaryContainerColor");

            public static object Build_44(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnSecondaryContainerColor");

            public static object Build_45(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "TertiaryColor");

            public static object Build_46(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnTertiaryColor");

            public static object Build_47(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "TertiaryContainerColor");

            public static object Build_48(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnTertiaryContainerColor");

            public static object Build_49(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "ErrorColor");

            public static object Build_50(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnErrorColor");

            public static object Build_51(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "ErrorContainerColor");

            public static object Build_52(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "OnErrorContainerColor");

            public static object Build_53(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "SurfaceDimColor");

            public static object Build_54(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "SurfaceColor");

            public static object Build_55(IServiceProvider serviceProvider) => CreateResourceBrush(serviceProvider, "SurfaceBrightColor");

            /// <summary>
            /// Resolves colorKey as a static resource and copies it into a fresh SolidColorBrush,
            /// so every call yields a separate brush.
            /// </summary>
            private static SolidColorBrush CreateResourceBrush(IServiceProvider serviceProvider, string colorKey)
            {
                var brush = new SolidColorBrush();
                // If the resource does not resolve to a Color, the brush is returned with its
                // default color.
                if (new StaticResourceExtension(colorKey).ProvideValue(serviceProvider) is Color color)
                {
                    brush.Color = color;
                }
                return brush;
            }
        }
    }
}
