/*
 * Builds resources for a Styles theme: control themes for BusyIndicator, Spinner and
 * ContentPresenter, an SVG image and two solid brushes. Each Build_ method that takes a service
 * provider returns a new object on every call. The template factories call a companion builder
 * with the template's name scope, which builds the named part. The BusyIndicator template is an
 * arc named PART_Arc; nested styles resize it by class and spin it while IsBusy is true.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        private partial class bt
        {
            /// <summary>
            /// The theme sets IsBusy to true by default, so the busy style below matches and the
            /// arc spins unless IsBusy is set to false.
            /// </summary>
            public static object Build_135(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(BusyIndicator) };
                theme.Setters.Add(new Setter(BusyIndicator.IsBusyProperty, true));
                theme.Setters.Add(new Setter(
                    TemplatedControl.TemplateProperty,
                    new FuncControlTemplate<BusyIndicator>((_, scope) => Build_136(scope))));

                // The selector reaches into the template for the arc named PART_Arc. With class
                // small it becomes 14 by 14 with stroke 2, instead of the template's 20 by 20 and
                // 3.
                var smallArc = new Style(x => x.Nesting().Class("small").Template().OfType<Arc>().Name("PART_Arc"));
                smallArc.Setters.Add(new Setter(Layoutable.WidthProperty, 14d));
                smallArc.Setters.Add(new Setter(Layoutable.HeightProperty, 14d));
                smallArc.Setters.Add(new Setter(Shape.StrokeThicknessProperty, 2d));
                theme.Children.Add(smallArc);

                var largeArc = new Style(x => x.Nesting().Class("large").Template().OfType<Arc>().Name("PART_Arc"));
                largeArc.Setters.Add(new Setter(Layoutable.WidthProperty, 32d));
                largeArc.Setters.Add(new Setter(Layoutable.HeightProperty, 32d));
                largeArc.Setters.Add(new Setter(Shape.StrokeThicknessProperty, 5d));
                theme.Children.Add(largeArc);

                // The animation only runs while IsBusy is true. It repeats forever and turns the
                // angle from 0 to 360 degrees every 600 ms.
                var busyArc = new Style(x => x.Nesting().PropertyEquals(BusyIndicator.IsBusyProperty, true).Template().OfType<Arc>().Name("PART_Arc"));
                var spin = new Avalonia.Animation.Animation
                {
                    IterationCount = IterationCount.Infinite,
                    Duration = TimeSpan.FromMilliseconds(600),
                };
                spin.Children.Add(new KeyFrame
                {
                    Cue = new Cue(0d),
                    Setters = { new Setter(RotateTransform.AngleProperty, 0d) },
                });
                spin.Children.Add(new KeyFrame
                {
                    Cue = new Cue(1d),
                    Setters = { new Setter(RotateTransform.AngleProperty, 360d) },
                });
                busyArc.Animations.Add(spin);
                theme.Children.Add(busyArc);

                return theme;
            }

            public static Control Build_136(INameScope scope)
            {
                // Registering the arc under PART_Arc lets the styles above and other code find it
                // by name.
                var arc = new Arc { Name = "PART_Arc" };
                scope.Register("PART_Arc", arc);
                arc.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
                arc.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
                // The arc's visibility follows the templated BusyIndicator's IsVisible.
                arc.Bind(Visual.IsVisibleProperty, new TemplateBinding(Visual.IsVisibleProperty).ProvideValue());
                arc.SetValue(Arc.StartAngleProperty, 0d, BindingPriority.Template);
                // Bound through a resource observable, so the stroke follows later changes to
                // BelrirelBusyBrush.
                arc.Bind(Shape.StrokeProperty, arc.GetResourceObservable("BelrirelBusyBrush"));
                // Round joins and caps give the open ends of the arc rounded tips.
                arc.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
                arc.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
                arc.SetValue(Shape.StrokeThicknessProperty, 3d, BindingPriority.Template);
                // A 300 degree sweep leaves a 60 degree gap (360 minus 300), which is what makes
                // the rotation visible.
                arc.SetValue(Arc.SweepAngleProperty, 300d, BindingPriority.Template);
                return arc;
            }

            public static object Build_137(IServiceProvider serviceProvider)
            {
                // Loads the SVG from the assembly's avares asset path and builds a new SvgImage on
                // each call.
                return new SvgImage
                {
                    Source = SvgSource.Load("avares://Belrirel.AvaloniaControls/Assets/Icons/spinner.svg", null),
                };
            }

            public static object Build_138(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(Spinner) };
                // The spinner is centred in its layout slot on both axes.
                theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
                theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                theme.Setters.Add(new Setter(
                    TemplatedControl.TemplateProperty,
                    new FuncControlTemplate((parent, scope) => Build_139(parent, scope))));
                return theme;
            }

            public static Control Build_139(TemplatedControl parent, INameScope scope)
            {
                var image = new Image { Name = "PART_Child" };
                scope.Register("PART_Child", image);
                // The resource is looked up only once, when the template is built, so later
                // changes to SpinnerSvg do not reach the image. The as cast yields a null source
                // when the resource is missing or is not an IImage.
                image.SetValue(Image.SourceProperty, parent.FindResource("SpinnerSvg") as IImage, BindingPriority.Template);
                return image;
            }

            public static object Build_140(IServiceProvider serviceProvider)
            {
                // Each call returns a new mutable brush from a packed ARGB value.
                return new SolidColorBrush() { Color = Color.FromUInt32(1505062081) };
            }

            public static object Build_141(IServiceProvider serviceProvider)
            {
                // Like the brush above, but with a different packed ARGB value.
                return new SolidColorBrush() { Color = Color.FromUInt32(948518037) };
            }

            public static object Build_142(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(ContentPresenter) };
                theme.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
                // Padding is 8 on the left and right and 5 on the top and bottom.
                theme.Setters.Add(new Setter(ContentPresenter.PaddingProperty, new Thickness(8, 5, 8, 5)));
                theme.Setters.Add(new Setter(ContentPresenter.CornerRadiusProperty, new CornerRadius(5, 5, 5, 5)));
                theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));

                var active = new Style(x => x.Nesting().Class("active"));
                // With the active class, the background comes from BrushSizeMarkActive through a
                // dynamic resource, so it follows later changes to that resource.
                active.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("BrushSizeMarkActive")));
                theme.Children.Add(active);

                return theme;
            }
        }
    }
}
